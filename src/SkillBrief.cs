/*
 * Shows a skill's icon with an optional level label, placing them by one of two fixed layouts: the
 * detail page or the other view.
 */
using UnityEngine;

public class SkillBrief : MonoBehaviour {
	public UISprite icon;
	public UILabel level;

	public void UpdateContent(GeneralVO.GeneralSkill generalSkill, bool levelVisible, bool isDetail) {
		icon.spriteName = generalSkill.icon;

		if (isDetail) {
			icon.transform.localScale = new Vector3(40, 40, 1);
			icon.transform.localPosition = new Vector3(25, -18, -4);
		} else {
			icon.transform.localScale = new Vector3(40, 40, 1);
			icon.transform.localPosition = new Vector3(28, -7.6f, -4);
			// Only the non-detail layout moves the level label; in detail mode it keeps its prefab
			// transform.
			level.transform.localScale = new Vector3(18, 18, 1);
			level.transform.localPosition = new Vector3(62, -44, -4);
		}

		// Level 0 hides the label even when levelVisible is true, and the text is then left
		// unchanged.
		level.gameObject.SetActive(levelVisible && generalSkill.level > 0);
		if (generalSkill.level > 0) {
			level.text = "Lv. " + generalSkill.level;
		}
	}
}
