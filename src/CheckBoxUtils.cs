using UnityEngine;

/// <summary>
/// Two-state switch. The background is shown when unchecked and the checkmark when checked, so
/// exactly one of them is visible.
/// </summary>
public class CheckBoxUtils : MonoBehaviour
{
	public UICheckbox cbxbox;

	public UISlicedSprite bg;

	public UISprite checkmark;

	private void Start()
	{
		this.bg.spriteName = "button_switch_small_R_android";
		this.checkmark.spriteName = "button_switch_small_L_android";
		// Assumes this object has a parent. The labels are moved only when both lblOn and lblOff
		// exist.
		Transform transform = base.transform.parent.FindChild("lblOn");
		Transform transform2 = base.transform.parent.FindChild("lblOff");
		if (transform != null && transform2 != null)
		{
			UILabel component = transform.GetComponent<UILabel>();
			UILabel component2 = transform2.GetComponent<UILabel>();
			component.pivot = UIWidget.Pivot.Center;
			component2.pivot = UIWidget.Pivot.Center;
			Vector3 localPosition = base.transform.localPosition;
			Vector3 localPosition2 = transform.localPosition;
			Vector3 localPosition3 = transform2.localPosition;
			// Label x is offset from the switch's own x. A switch at x=20 puts lblOn at 129 and
			// lblOff at 70.
			transform.localPosition = new Vector3(localPosition.x + 109f, localPosition2.y, localPosition2.z);
			transform2.localPosition = new Vector3(localPosition.x + 50f, localPosition3.y, localPosition3.z);
		}
		this.UpdateState();
		this.cbxbox.onStateChange += delegate(bool state)
		{
			this.UpdateState();
		};
	}

	private void UpdateState()
	{
		this.bg.gameObject.SetActive(!this.cbxbox.isChecked);
		this.checkmark.gameObject.SetActive(this.cbxbox.isChecked);
	}
}
