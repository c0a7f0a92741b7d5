/*
 * Fills one recommended-troop row whenever Troop is assigned: thumbnail, sufficiency icon,
 * localized name, recommended and owned counts, and level text, color and stars from the troop
 * upgrade proxy.
 */
using UnityEngine;
using System.Collections.Generic;

public class PVERecommendedTroopsListItem : MonoBehaviour
{
	public LoadTexture TroopThumbnail;
	public UISprite EnoughTroopIcon;
	public UILabel TroopNameLabel;
	public UILabel NumRecommendedLabel;
	public UILabel NumOwnedLabel;
	public UILabel levelLabel;
	public TroopLevelStar troopLevelStar;
	
	public PVERecommendedTroopVO Troop
	{
		set 
		{ 
			troop = value; 
			UpdateData(); 
		}
		get
		{
			return troop;
		}
	}
	
	private void UpdateData()
	{
		// The lowercased type serves both as the thumbnail sprite name and as part of the
		// localization key "troops.<type>.name".
		string troopType = Troop.Manifest.type.ToLower();
		int numRecommended = Troop.NumRecommended;
		int numOwned = Troop.NumOwned;
		
		TroopThumbnail.spriteName = troopType;
		// Owning at least the recommended number is satisfactory: with 5 recommended, 5 owned
		// passes and 4 owned does not.
		string enoughTroopSpriteName = numRecommended <= numOwned ? "icon_satisfactory" : "icon_unsatisfactory";
		EnoughTroopIcon.spriteName = enoughTroopSpriteName;
		TroopNameLabel.text = PrivetorUtilities.DI18n.T("troops." + troopType + ".name");
		NumRecommendedLabel.text = PrivetorUtilities.DI18n.T("common.recommended") + ": " + numRecommended;
		NumOwnedLabel.text = PrivetorUtilities.DI18n.T("common.owned") + ": " + numOwned;
		
		TroopUpgradeProxy troopUpgradeProxy = (TroopUpgradeProxy) ApplicationFacade.Instance.RetrieveProxy("TroopUpgradeProxy");
		int troopLevel = troopUpgradeProxy.GetTroopLevelInfoByTroopType (troopType);
		// Level 0 leaves the label empty; otherwise a leading space separates it from the name it
		// is aligned with.
		levelLabel.text = troopLevel == 0 ? string.Empty : " " + (PrivetorUtilities.DI18n.T("common.level-abbreviation") + troopLevel.ToString());
		levelLabel.color = NGUITools.ParseColor(TroopConstants.ColorByLv(troopLevel), 0);	
		TroopConstants.AlignText(new List<UILabel>(){TroopNameLabel, levelLabel}, 1, 0f, 0f);
		troopLevelStar.SetStarCount(TroopConstants.LevelToStar(troopLevel));
	}
	
	private PVERecommendedTroopVO troop;
}
