/*
 * Tracks whether any camera currently renders this object through Unity's visibility callbacks,
 * logging each change as an error.
 */
using UnityEngine;

public class ObserveVisible : MonoBehaviour 
{
	private bool visible = false;
	public bool Visible{get{return visible;}}
	
	void OnBecameVisible ()
	{
		visible = true;
		Debuger.LogError(gameObject.name+" : OnBecameVisible");
	}
	
	void OnBecameInvisible()
	{
    	visible = false;
       	Debuger.LogError(gameObject.name+" : OnBecameInvisible"); 
    }	
}
