/*
 * Serialized placement of one prefab copy; StateName holds '|'-separated state names.
 */
using System;
using UnityEngine;

[Serializable]
public class NameAndTransformPair 
{
	public string Name;

	public string StateName;
		
	public Vector3 LocalPosition;
	
	public Vector3 LocalEulerAngles;
		

	public Vector3 LocalScale;
}
