/*
 * Row for one revivable troop. Setting TroopData fills the icon, name, description, owned count,
 * level text and stars from the troop manifest and TroopUpgradeProxy. The background button is
 * wired in Awake to send SanctuaryTroopsListItemClicked upwards with this troop. Awake also hides
 * the arrow.
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Patterns;
using PrivetorUtilities;

public class SanctuaryTroopsListItem : ListItem
{
	#region Field
	public UILabel TitleLabel;

	public UILabel levelLabel;

	public UILabel CountLabel;

	public UILabel desLbl;

	public LoadTexture Image;

	public UISprite arrow;

	public TroopLevelStar troopLevelStar;

	public GameObject BackgroundButton;
	#endregion
	#region Data

	private comm.TroopQty troopData;
	#endregion
	#region MonoBehaviour
	void Awake()
	{
		// Button wiring happens only in play mode.
		if (!Application.isPlaying) 
		{
			return;
		}
		InitBackgroundButton();
		if (arrow != null) 
		{
			arrow.gameObject.SetActive(false);
		}
	}
	#endregion
	#region Mobile Inits
	
	private void InitBackgroundButton()
	{
		UIButtonMessage buttonMessage = BackgroundButton.GetComponent<UIButtonMessage>();
		if (buttonMessage == null)
		{
			buttonMessage = BackgroundButton.AddComponent<UIButtonMessage>();
		}
		buttonMessage.target = gameObject;
		buttonMessage.functionName = "OnBackgroundButtonClicked";
	}
	
	#endregion
	
	#region Button Callbacks

	private void OnBackgroundButtonClicked()
	{
		// TroopData is sent to whichever ancestor handles this method name.
		SendMessageUpwards ("SanctuaryTroopsListItemClicked", TroopData);
	}



	
	#endregion
	#region Data Monitoring

	public comm.TroopQty	TroopData
	{
		get { return troopData; }
		set 
		{
			troopData = value;
			UpdateData ();
		}
	}
	
	private long NumTroopAvailable
	{
		get { return troopData.qty; }
	}

	
	private void UpdateData()
	{
		ManifestVO troopManifest = (PureMVC.Patterns.Facade.Instance.RetrieveProxy("ManifestProxy") as ManifestProxy).ManifestVO;
		TroopManifestVO troopManifestData = troopManifest.GetTroopManifestVO(troopData.troop);

		Image.spriteName = troopManifestData.type.ToLower();
		TitleLabel.text = DI18n.T ("troops." + troopManifestData.type.ToLower() + ".name");
		CountLabel.text = DI18n.T ("common.owned") + " : " + NumTroopAvailable;
		desLbl.text = DI18n.T ("troops." + troopManifestData.type.ToLower() + ".description");
		// The click target is shown only for troops with a quantity above zero, so rows with none
		// cannot open the detail page.
		BackgroundButton.SetActive(NumTroopAvailable > 0);

		TroopUpgradeProxy troopUpgradeProxy = ApplicationFacade.Instance.RetrieveProxy("TroopUpgradeProxy") as TroopUpgradeProxy;
		int troopLevel = troopUpgradeProxy.GetTroopLevelInfoByTroopType(troopManifestData.type);
		// Level 0 shows no level text; any other level shows a space, the abbreviation and the
		// number.
		levelLabel.text = troopLevel == 0 ? string.Empty : " " + DI18n.T("common.level-abbreviation") + troopLevel.ToString();
		levelLabel.color = NGUITools.ParseColor(TroopConstants.ColorByLv(troopLevel), 0);
		TroopConstants.AlignText(new List<UILabel>{TitleLabel, levelLabel}, 1, 0, 0);
		this.troopLevelStar.SetStarCount(TroopConstants.LevelToStar(troopLevel));
	}
	#endregion
	#region Event Dispatching
	#endregion
}
