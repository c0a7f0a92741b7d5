/*
 * Runs the AvA march dialog. Three notifications open the dialog preset to attack, spy or
 * reinforce at the given terrain. doMarch gathers the troops and general, either from a saved
 * custom troop or from the dialog lists, and Back sends the matching AvA battle command through
 * the AvAProxy battle delegate. Troop counts shown to the dialog come from that delegate's troop
 * pool, and troop saving uses the AvA saving proxy.
 */
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PrivetorUtilities;

public class AvAMarchMediator : MarchMediator
{
	/// <summary>
	/// new hides the base NAME, so this mediator has its own name. The base constructor also
	/// receives the AvA dialog name.
	/// </summary>
	public new const string NAME = "avaMarchMediator";
	public AvAMarchMediator () : base(NAME, "avaMarchDialog")
	{
	}

	override protected void OpenTroopDialog ()
	{
		dialogProxy.CloseAllDialogs ();
    	dialogProxy.OpenDialog ("AvA_troops");
	}

	override protected TroopSavingProxy TroopSavingProxyFactoryMethod ()
	{
		return Facade.RetrieveProxy ("AvATroopSavingProxy") as AvATroopSavingProxy;
	}

    override protected int GetTroopNum(string type)
    {
        AvAProxy proxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
        // A troop type missing from the pool counts as 0.
        return proxy.BattleDelegate.TroopPool.ContainsKey(type) ? proxy.BattleDelegate.TroopPool[type] : 0;
    }

	override public IList<string> ListNotificationInterests ()
	{
		// The base call fills baseInterests, which is then extended and returned, so it must run
		// first.
		base.ListNotificationInterests ();
		IList<string> list = baseInterests;
		list.Add ("openAvAAttackDialog");
		list.Add ("openAvASpyDialog");
		list.Add ("openAvAReinforceDialog");
		return list;
	}

	override public void HandleNotification (INotification notification)
	{
		base.HandleNotification (notification);
		switch (notification.Name) {
		case "openAvAAttackDialog":
			// Each opener clears campaign and requestVO, so values from an earlier opening do not
			// carry over.
			mapSelectedTerrain = notification.Body as MapTerrainVO;
			campaign = null;
			requestVO = null;
			SelectMarchTypeContent.selected = MarchType.ATTACK;
			dialogProxy.OpenDialog ("avaMarchDialog", notification.Body);
			DialogContentComponent.selectMarchType.setTargetPosition (notification.Body as MapTerrainVO);
			break;
		case "openAvASpyDialog":
			mapSelectedTerrain = notification.Body as MapTerrainVO;
			campaign = null;
			requestVO = null;
			SelectMarchTypeContent.selected = MarchType.SPY;
			dialogProxy.OpenDialog ("avaMarchDialog", notification.Body);
			DialogContentComponent.selectMarchType.setTargetPosition (notification.Body as MapTerrainVO);
			break;

		case "openAvAReinforceDialog":
			// The body is either a bare terrain or a dictionary with "terrain" and "request" keys.
			// If it is neither, the dialog opens on whatever mapSelectedTerrain already held.
			if (notification.Body is MapTerrainVO) {
				mapSelectedTerrain = notification.Body as MapTerrainVO;
				campaign = null;
				requestVO = null;
			}
			if (notification.Body is Dictionary<string, object>) {
				Dictionary<string, object> body = notification.Body as Dictionary<string, object>;
				mapSelectedTerrain = body ["terrain"] as MapTerrainVO;
				requestVO = body ["request"] as AllianceRequestVO;
				campaign = null;
			}
			SelectMarchTypeContent.selected = MarchType.REINFORCE;
			dialogProxy.OpenDialog ("avaMarchDialog", mapSelectedTerrain);
			DialogContentComponent.selectMarchType.setTargetPosition (mapSelectedTerrain);
			break;
		}
	}

	override protected void doMarch (object sender, EventArgs e)
	{
		int generalId = 0;
		Dictionary<string, int> troops;
		if (DialogContentComponent.UsingCustomTroop) {
			// A saved troop supplies both general and units. On the other path the general id
			// stays 0 when no general is chosen.
			generalId = tsProxy.Troops [tsProxy.CurrentSelectedTroopIndex].general;
			troops = tsProxy.Troops [tsProxy.CurrentSelectedTroopIndex].units;
		} else {
			if (DialogContentComponent.selectGeneralList.General != null) {
				generalId = DialogContentComponent.selectGeneralList.General.id;
			}
			troops = DialogContentComponent.selectTroopsList.Troops;
		}
		// Back reads coordinates, dragon and button label from the dialog content, so it runs
		// while the dialog is still open.
		Back (troops, generalId);
		dialogProxy.CloseCurrentDialog ();
	}
	public void Back (Dictionary<string, int> troops, int generalId)
	{
		int xCoord = DialogContentComponent.selectMarchType.xCoord;
		int yCoord = DialogContentComponent.selectMarchType.yCoord;

		if (DialogContentComponent.UsingCustomTroop) {
			cityDragon = cityProxy.City.GetDragonByType (tsProxy.Troops [tsProxy.CurrentSelectedTroopIndex].dragon);
		} else {
			cityDragon = DialogContentComponent.selectDragonList.CityDragon;
		}

		AvAProxy proxy = ApplicationFacade.Instance.RetrieveProxy ("AvAProxy") as AvAProxy; 
        // The command is chosen by comparing the march button's label with the localized name of
        // each march type. A label that matches none sends nothing.
        if (DialogContentComponent.marchButton.transform.Find("Label").GetComponent<UILabel>().text == DI18n.T("common." + MarchType.ATTACK))
        {
			// The dragon id is looked up by dragon type, or 0 when no dragon is chosen.
			proxy.BattleDelegate.Attack (xCoord, yCoord, troops, generalId, cityDragon != null ? DragonConstants.DRAGON_IDS[cityDragon.type] : 0);
		}
		else if (DialogContentComponent.marchButton.transform.Find("Label").GetComponent<UILabel>().text == DI18n.T("common." + MarchType.SPY))
		{
			proxy.BattleDelegate.Spy (xCoord, yCoord, troops);
		}
        else if (DialogContentComponent.marchButton.transform.Find("Label").GetComponent<UILabel>().text == DI18n.T("common." + MarchType.REINFORCE))
		{
			proxy.BattleDelegate.Reinforce (xCoord, yCoord, troops, generalId);
		}

		// Only for attacks with troop saving visible: the selected troops are stored as last used
		// when the save toggle is on, and cleared otherwise.
		if(DialogContentComponent.marchButton.transform.Find("Label").GetComponent<UILabel>().text == DI18n.T("common." + MarchType.ATTACK) && DialogContentComponent.selectTroopsList.troopSavingVisible)
		{
			if(DialogContentComponent.selectTroopsList.SaveTroopToggled)
			{
				tsProxy.TroopsUsedLastTime = DialogContentComponent.selectTroopsList.Troops;
			}
			else
			{
				tsProxy.TroopsUsedLastTime = null;
			}
		}
	}
}
