using UnityEngine;

public class BirdAnimation : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Empty, so nothing is drawn in the editor for this object.
	/// </summary>
	void OnDrawGizmos(){
	}
}
