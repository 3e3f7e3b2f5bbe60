/*
 * Relays a bug's spawn and damage events to a receiver object by name through SendMessage. On
 * enable it subscribes only to events whose message name is set. Either event sets bDone and
 * unsubscribes its own handler, so with DoItOnce a later enable subscribes nothing.
 */
using UnityEngine;

public class UITutorialBugEventHandler : MonoBehaviour
{
	public BugController Bug;
	public GameObject Receiver;
	public string MessageOnSpawn;
	public string MessageOnDamage;
	public bool DoItOnce = true;

	bool bDone;

	void OnEnable()
	{
		if (DoItOnce == false || bDone == false)
		{
			if (Bug != null && Receiver != null)
			{
				if ((string.IsNullOrEmpty(MessageOnDamage) == false) == true)
				{
					Bug.OnTakeDamage += this.OnTakeDamage;
				}
				if ((string.IsNullOrEmpty(MessageOnSpawn) == false) == true)
				{
					Bug.OnSpawn += this.OnSpawn;
				}
			}
		}
	}

	void OnDisable()
	{
		if (Bug != null)
		{
			Bug.OnTakeDamage -= this.OnTakeDamage;
			Bug.OnSpawn -= this.OnSpawn;
		}
	}

	public void OnTakeDamage()
	{
		bDone = true;
		Bug.OnTakeDamage -= this.OnTakeDamage;
		if (Receiver != null)
		{
			Receiver.SendMessage(MessageOnDamage);
		}
	}

	public void OnSpawn()
	{
		bDone = true;
		Bug.OnSpawn -= this.OnSpawn;
		if (Receiver != null)
		{
			Receiver.SendMessage(MessageOnSpawn);
		}
	}
}
