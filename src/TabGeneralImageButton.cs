/*
 * Tab button that, after the base data is applied, picks its icon sprite from the tab id and shows
 * a count badge.
 */
using UnityEngine;

public class TabGeneralImageButton : TabImageButton {

	public UISprite icon;
	public GameObject numberObj;
	public UILabel numberLabel;

	public override void SetData(TabButtonVO vo)
	{
		base.SetData(vo);
		// An id not listed here keeps whatever sprite the icon already has.
		if(vo.id == "recruitGeneralId"){
			icon.spriteName = "btn_gacha";
		} else if(vo.id == "generalListId"){
			icon.spriteName = "btn_generals";
		} else if(vo.id == "upgradeAndMergeId"){
			icon.spriteName = "btn_upgrade";
		} else if(vo.id == "assignGeneralId"){
			icon.spriteName = "btn_assign";
		} else if(vo.id == "buildingDetailId"){
			icon.spriteName = "btn_quarters";
		}
	}
	
	public void UpdateNumber(int num)
	{
		// A count of 0 hides the badge; any other value, negative included, is shown as text.
		if(num == 0)
		{
			numberObj.SetActive(false);
		}
		else
		{
			numberObj.SetActive(true);
			numberLabel.text = num + string.Empty;
		}
	}
}
