/*
 * Styles a UICheckbox as a switch: it assigns fixed sprite names, centers the sibling lblOn and
 * lblOff labels and places them relative to the switch. It then shows either the background or the
 * checkmark according to the checked state.
 */
using UnityEngine;

public class CheckBoxUtils : MonoBehaviour
{
	public UICheckbox cbxbox;

	public UISlicedSprite bg;

	public UISprite checkmark;

	private void Start()
	{
		this.bg.spriteName = "button_switch_small_R_android";
		this.checkmark.spriteName = "button_switch_small_L_android";
		Transform onLabelTransform = base.transform.parent.FindChild("lblOn");
		Transform offLabelTransform = base.transform.parent.FindChild("lblOff");
		if (onLabelTransform != null && offLabelTransform != null)
		{
			UILabel onLabel = onLabelTransform.GetComponent<UILabel>();
			UILabel offLabel = offLabelTransform.GetComponent<UILabel>();
			onLabel.pivot = UIWidget.Pivot.Center;
			offLabel.pivot = UIWidget.Pivot.Center;
			Vector3 switchPosition = base.transform.localPosition;
			Vector3 onLabelPosition = onLabelTransform.localPosition;
			Vector3 offLabelPosition = offLabelTransform.localPosition;
			// The labels keep their y and z. With the switch at x 20, the on label moves to x 129
			// and the off label to x 70.
			onLabelTransform.localPosition = new Vector3(switchPosition.x + 109f, onLabelPosition.y, onLabelPosition.z);
			offLabelTransform.localPosition = new Vector3(switchPosition.x + 50f, offLabelPosition.y, offLabelPosition.z);
		}
		this.UpdateState();
		this.cbxbox.onStateChange += delegate(bool state)
		{
			this.UpdateState();
		};
	}

	private void UpdateState()
	{
		// Exactly one sprite is active: the background when unchecked, the checkmark when checked.
		this.bg.gameObject.SetActive(!this.cbxbox.isChecked);
		this.checkmark.gameObject.SetActive(this.cbxbox.isChecked);
	}
}
