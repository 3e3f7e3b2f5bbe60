/*
 * Exposes whether any camera currently sees this object's renderer, as reported by Unity's
 * visibility callbacks.
 */
using UnityEngine;
 
public class VisibilityHelper : MonoBehaviour
{
	public bool bIsVisible => _bIsVisible;
	
	void OnBecameVisible()
	{
		_bIsVisible = true;
	}
 
	void OnBecameInvisible()
	{
		_bIsVisible = false;
	}
	
	private bool _bIsVisible;
}
