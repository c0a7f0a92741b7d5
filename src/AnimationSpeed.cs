using UnityEngine;

public class AnimationSpeed : MonoBehaviour {
	public float speed = 0.5f;

	// Update is called once per frame
	void Update () {
		if (animation != null) {
			// Reapplied every frame, so clips added later also take this speed.
			foreach (AnimationState animationState in animation) {
				animationState.speed = speed;
			}
		}
	}
}
