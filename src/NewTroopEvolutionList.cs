/*
 * Unity behaviour whose Start and Update methods are empty, so it does nothing.
 */
using UnityEngine;

public class NewTroopEvolutionList : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
