/*
 * Shows a loading overlay. Awake moves it to z -1200. Update spins the yellow sprite every frame.
 * The Visible setter switches the object, its black backdrop and this component's Update on or off
 * together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AvAScreenLoading : MonoBehaviour {
	List<string> imgs;

	public UISprite alphaYellow;
	public UISlicedSprite alphaBlack;

	void Awake() {
		var pos = transform.localPosition;
		pos.z = -1200;
		transform.localPosition = pos;
	}

	void Update() {
		// The turn is a fixed 10 degrees per frame, so the spin speed follows the frame rate.
		alphaYellow.transform.Rotate (Vector3.back * 10);
	}

	public bool Visible {
		get{ return gameObject.activeSelf;}
		set{
			gameObject.SetActive (value);
			alphaBlack.gameObject.SetActive (value);
			this.enabled = value;
			if (value) { 
				StartCoroutine (AutoHideAfterSeconds (15)); 
			}
            
		}
	}
	
	IEnumerator AutoHideAfterSeconds(float seconds) {
		while (gameObject.activeSelf && seconds > 0) {
			seconds -= Time.deltaTime;
			yield return null;
		}
	}
}
