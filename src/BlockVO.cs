/*
 * Holds one block list entry's data; title and desc have placeholder defaults.
 */
using UnityEngine;

public class BlockVO
{
	public int id;
	
	public string blockType;
	
	public bool Selected = false;
	
	public Vector3 GroupPos;
	
	public string title = "Bogger";
	
	public string desc = "Bocked:04/02/2013 11:13:02";
}
