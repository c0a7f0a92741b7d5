using UnityEngine;

/// <summary>
/// NGUI event listener. Sets the target active state when the event happens.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;
	/// <summary>
	/// Set this false to make the click hide the target instead.
	/// </summary>
	public bool state = true;

	void OnClick () { if (target != null) NGUITools.SetActive(target, state); }
}
