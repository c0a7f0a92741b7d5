/*
 * Shows a dragon's details dialog by reusing the building details flow. The dragon type is taken
 * from the request data when the dialog is created. UpdateDialog then adds stat lines for the
 * dragon's current level, and the gain to the next level unless the dragon is at max level. The
 * dialog manager's backdrop mask is dimmed when a dialog opens and cleared when closing leaves
 * fewer than two dialogs.
 */
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class DragonDetailsMediator : BuildingDetailsMediator
{
	public new const string NAME = "dragonDetails";
	
	string dragonType;
	
	public DragonDetailsMediator() : base(NAME, "dragonKeepDialogtemp")
	{
	}
	
	public override IList<string> ListNotificationInterests ()
	{
		IList<string> notificationInterests = base.ListNotificationInterests ();
		notificationInterests.Add(DialogConstants.DIALOG_CLOSING_COMPLETE);
		return notificationInterests;
	}

	public override void HandleDialogNotification (PureMVC.Interfaces.INotification notification)
	{
		base.HandleDialogNotification (notification);
		
		switch (notification.Name)
		{
		case "dialogSystem_openDialog":
			dialogManager.MaskAlpha = 0.5f;
			break;

		case DialogConstants.DIALOG_CLOSING_COMPLETE:
			// The mask is cleared only when fewer than two dialogs are counted, so a larger stack
			// keeps the dim backdrop.
			if(dialogManager.DialogCount < 2)
			{
				dialogManager.MaskAlpha = 0f;
			}
			break;
		}
	}
	
	protected override void UpdateDialog ()
	{
		base.UpdateDialog ();
		UpdateDragonProperties();
	}
	
	protected override void UpdateConstructionTime()
	{
		base.UpdateConstructionTime();
		
		if(!hasReachedMaxLevel)
		{
			// If the dragon is upgrading, the job's remaining time is shown. Otherwise the next
			// level's time is divided by the city's build speed multiplier and truncated, so 600
			// with 1.5 gives 400.
			DragonDetail.ConstructionTime = isCurrentBuildingUnderConstruction ? currentBuildingJob.RemainingTime() : (int)(nextLevelRequirements.time / city.building_speed_multiplier);
			// Progress is divided by 100 to fit the slider, so 40 gives 0.4.
			if(isCurrentBuildingUnderConstruction) DragonDetail.upgradeIndicator.sliderValue = currentBuildingJob.Progress () / 100f;
			else DragonDetail.upgradeIndicator.sliderValue = 0f;
		}
		else DragonDetail.upgradeIndicator.sliderValue = 0f;
	}
	
	protected override void UpdateBasicDetails()
	{
		base.UpdateBasicDetails();
		DragonDetail.maxLevelNode.SetActive(hasReachedMaxLevel);
	}
	
	void UpdateDragonProperties ()
	{		
		int curLvl = DragonVO.level;
		// Colour tag placed before each value in the label text.
		string nameColor = "[ffda90]";
		
		// Stats are looked up by city id, level and dragon type. DragonVO needs dragonType to have
		// been set by OnDialogCreated.
		DragonManifestVO manifest = CityProxy.GetDragonProperties(CityProxy.City.id, curLvl, dragonType);
	
		DragonDetail.lLife.text = DI18n.T("common.life") + ": " + nameColor + manifest.life.FormattedNumber();
		DragonDetail.lLoad.text = DI18n.T("common.load") + ": " + nameColor + manifest.load.NumSimlify();
		DragonDetail.lRange.text = DI18n.T("common.ranged") + ": " + nameColor + manifest.range.FormattedNumber();
		DragonDetail.lMeleeAttack.text = DI18n.T("common.melee-attack") + ": " + nameColor + manifest.melee.FormattedNumber();
		DragonDetail.lRangedAttack.text = DI18n.T("common.ranged-attack") + ": " + nameColor + manifest.ranged.FormattedNumber();
		DragonDetail.lSpeed.text = DI18n.T("common.speed") + ": " + nameColor + manifest.speed.FormattedNumber();
		DragonDetail.lDefense.text = DI18n.T("common.defense")+ ": " + nameColor + manifest.defense.FormattedNumber();
		
		if (!hasReachedMaxLevel) {
			// Each line gets the next level's value minus the current one. Life going from 1200 to
			// 1350 appends " + 150".
			DragonManifestVO nextmanifest = CityProxy.GetDragonProperties(CityProxy.City.id, curLvl + 1, dragonType);
			
			DragonDetail.lLife.text += " + " + (nextmanifest.life - manifest.life).FormattedNumber();
			DragonDetail.lLoad.text += " + " + (nextmanifest.load - manifest.load).NumSimlify();
			DragonDetail.lRange.text += " + " + (nextmanifest.range - manifest.range).FormattedNumber();
			DragonDetail.lMeleeAttack.text += " +" + (nextmanifest.melee - manifest.melee).FormattedNumber();
			DragonDetail.lRangedAttack.text += " +" + (nextmanifest.ranged - manifest.ranged).FormattedNumber();
			DragonDetail.lSpeed.text += " + " + (nextmanifest.speed - manifest.speed);
			DragonDetail.lDefense.text += " + " + (nextmanifest.defense - manifest.defense).FormattedNumber();
		}
	}
	
	/// <summary>
	/// Reads the dragon type from the request data, which is cast to DragonkeepVO.
	/// </summary>
	protected override void OnDialogCreated(DialogOpeningRequestVO dialogRequest)
	{
		dragonType = (dialogRequest.Data as DragonkeepVO).dragonType;
	}
	
	DragonDetail DragonDetail{
		get{ return DialogContentComponent as DragonDetail; }
	}

	protected override void CloseCurrentDialog ()
	{
		// Closes whichever dialog is current through the dialogs proxy.
		DialogsProxy.CloseCurrentDialog();
	}
	
	/// <summary>
	/// The empty body means no base sound setup runs for this dialog.
	/// </summary>
	protected override void InitSound ()
	{
		
	}
	
	DialogsManager dialogManager{
		// The manager is fetched through its mediator on every access.
		get{ return (ApplicationFacade.Instance.RetrieveMediator(DialogsManagerMediator.NAME) as DialogsManagerMediator).Manager; }
	}
	
	protected GreatDragon DragonVO{
		get {
			return city.GetDragonByType(dragonType);
		}
	}
	
	protected override void UpdateRequirementLablePosition()
	{
		// The label sits at y -5 when the instant panel is off and at -75 when it is on. Its x and
		// z are kept.
		if (!shouldInstantPanelEnable())
		{
			DialogContentComponent.ConstructionImpossibleLabel.transform.localPosition = new Vector3(DialogContentComponent.ConstructionImpossibleLabel.transform.localPosition.x, -5f,
			DialogContentComponent.ConstructionImpossibleLabel.transform.localPosition.z);
		}
		else
		{
			DialogContentComponent.ConstructionImpossibleLabel.transform.localPosition = new Vector3(DialogContentComponent.ConstructionImpossibleLabel.transform.localPosition.x, -75f,
			DialogContentComponent.ConstructionImpossibleLabel.transform.localPosition.z);
		}
	}
}
