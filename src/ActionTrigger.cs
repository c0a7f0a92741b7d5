using UnityEngine;

/// <summary>
/// A touch spot (a collider child) of a dragon model. SpinWithMouse sends it "OnPlay" when it is
/// tapped, and it sets its animation trigger on the model above it.
/// </summary>
public class ActionTrigger : MonoBehaviour
{
	public string trigger;

	void OnPlay()
	{
		DragonModel model = NGUITools.FindInParents<DragonModel>(gameObject);
		if (model != null && !string.IsNullOrEmpty(trigger))
			model.Act(trigger);
	}
}
