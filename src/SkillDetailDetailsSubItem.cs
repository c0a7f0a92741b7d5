/*
 * Shows a skill's current level over its max level, right-aligned through UIAnchorAdjustor. Its
 * expand and fold buttons toggle each other and pass every click on to the owning SkillDetailItem.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillDetailDetailsSubItem : SkillDetailSubItem {
	public UILabel currentLevel;
	public UILabel maxLevel;
	public GameObject expandButton;
	public GameObject foldButton;
	public SkillDetailItem parent;
	/// <summary>
	/// The two flags start opposite and each click flips both, so the two buttons are always in
	/// opposite states after a click.
	/// </summary>
	bool foldActive = false, expandActive = true;

	public override void UpdateDetails (GeneralVO.GeneralSkill skill)
	{
		currentLevel.text = "Lv. " + skill.level;
		maxLevel.text = "/" + skill.maxlevel;
		AdjustUIToRightAnchor();
	}

	public void OnBtnFoldClick() {
		expandActive = !expandActive;
		expandButton.SetActive(expandActive);
		foldActive = !foldActive;
		foldButton.SetActive(foldActive);
		if (parent != null) {
			parent.OnBtnFoldClick();
		}
	}
	
	private void AdjustUIToRightAnchor() {
		List<UIWidget> allWds = new List<UIWidget>();
		List<float> rightOffSets = new List<float> ();

		allWds.Add (maxLevel);
		allWds.Add (currentLevel);

		// Offsets pair with widgets by index: maxLevel gets 479 and currentLevel gets 0.
		rightOffSets.Add (479);
		rightOffSets.Add (0);

		UIAnchorAdjustor.AdjustUIToAnchor (true, allWds, rightOffSets);
	}
}
