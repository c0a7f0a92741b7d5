using UnityEngine;

public class Set60Fps : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// This is a global setting, so it holds for every scene after this runs.
		Application.targetFrameRate = 60;
	}
}
