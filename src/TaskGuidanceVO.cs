/*
 * Holds a target GameObject for task guidance together with the whetherNgui flag.
 */
using UnityEngine;
public class TaskGuidanceVO
{
	public bool whetherNgui;
	public GameObject goTarget;
}
