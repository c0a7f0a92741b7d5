/*
 * Publishes the transform of the most recently awakened instance as a static root.
 */
using UnityEngine;

public class DragDropRoot : MonoBehaviour
{
	public static Transform root;
	
	void Awake()
	{
		root = transform;
    }
}
