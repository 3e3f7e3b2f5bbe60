/*
 * Forwards appear and disappear animation events to the catcher's callbacks, finding the catcher
 * on the same object at Start if none is assigned.
 */
using UnityEngine;

public class CatcherProxyAnimationEventHandler : MonoBehaviour
{
	public CatcherBaseController Catcher;

	//////////////////////////////////////////////////////////////////////////

	void Start ()
	{
		if (Catcher == null)
		{
			Catcher = GetComponent<CatcherBaseController>();
		}
	}

	//////////////////////////////////////////////////////////////////////////

	void EventOnAppearStart ()
	{
		Catcher.OnAppearStart ();
	}

	void EventOnAppearEnd ()
	{
		Catcher.OnAppearEnd ();
	}

	void EventOnDisappearStart ()
	{
		Catcher.OnDisappearStart ();
	}

	void EventOnDisappearEnd ()
	{
		Catcher.OnDisappearEnd ();
	}
}
