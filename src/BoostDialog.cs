/*
 * Holds a reference to the boost swap panel object; Start and Update do nothing.
 */
using UnityEngine;

public class BoostDialog : MonoBehaviour
{
	public GameObject boostSwapPanel;
	
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}
}
