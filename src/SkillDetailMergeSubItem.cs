/*
 * Merge sub-item that shows a skill's current max level beside the max level it would reach, with
 * the upLevelImg sprite between them, all right-aligned through UIAnchorAdjustor.
 */
using System.Collections.Generic;


public class SkillDetailMergeSubItem : SkillDetailSubItem {
	public UILabel maxLevel;
	public UILabel maxLevelTo;
	public UISprite upLevelImg;

	public override void UpdateContent (GeneralProxy.UpgradeExpect.SkillExpect skill)
	{
		maxLevel.text = PrivetorUtilities.DI18n.T ("skilldetails.maxlevelwithoutcolon") + " " + skill.maxlevel;
		int maxLevelTo = skill.maxlevelTo;
		// The local shadows the label field, so the label needs "this." here.
		this.maxLevelTo.text = "" + maxLevelTo;

		AdjustUIToRightAnchor();
	}

	private void AdjustUIToRightAnchor() {
		List<UIWidget> allWds = new List<UIWidget>();
		List<float> rightOffSets = new List<float> ();

		allWds.Add (maxLevelTo);
		allWds.Add (upLevelImg);
		allWds.Add (maxLevel);

		// Offsets pair with widgets by index: maxLevelTo gets 512, upLevelImg gets 0, and maxLevel
		// gets 5.
		rightOffSets.Add (512);
		rightOffSets.Add (0);
		rightOffSets.Add (5);

		UIAnchorAdjustor.AdjustUIToAnchor (true, allWds, rightOffSets);
	}
}
