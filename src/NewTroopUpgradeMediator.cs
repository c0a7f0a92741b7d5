/*
 * Drives the troop evolution dialog. On creation it takes the upgrade proxy and wires the panel
 * callbacks to the handlers below. Opening the evolution page fills the advancement list, and
 * clicking an item opens the detail page. Refresh, save and upgrade each send a proxy request; in
 * its callback they read the troop back by name and re-initialise the detail panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using adv;

public class NewTroopUpgradeMediator
	: DialogMediator<NewTroopDialog>
{
	public new const string NAME = "NewTroopUpgradeMediator";

	private TroopUpgradeProxy tuProxy;

	public NewTroopUpgradeMediator()
		: base(NAME, "new_troop_dialog")
	{
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);

		// Every handler below uses this field without a null check, so it has to be set before any
		// panel callback can fire.
		tuProxy = ApplicationFacade.Instance.RetrieveProxy("TroopUpgradeProxy") as TroopUpgradeProxy;
		
		// Runs each time the evolution page opens, so the list is requested and rebuilt on every
		// visit, not only once.
		DialogContentComponent.onEvolutionPageOpened = () =>
		{
			tuProxy.RequestTroopAdvList(
				(obj) =>
				{
					List<TroopAdvVO> list = tuProxy.GetTroopAdvList();
					Dictionary<String, TroopAdv> dic = tuProxy.GetTroopAdvAttrList();

					DialogContentComponent.evolutionSwapPanel.troopAdvList.Init(list, dic);
				}, null, true);
		};

		DialogContentComponent.evolutionSwapPanel.onClickEvolutionItem = OnClickTroopAdvListItem;
		
		DialogContentComponent.evolutionSwapPanel.evolutionPanel.onRefresh = OnRefreshTroop;
		DialogContentComponent.evolutionSwapPanel.evolutionPanel.onSave = OnSave;
		DialogContentComponent.evolutionSwapPanel.evolutionPanel.onUpgrade = OnUpgrade;
	}
	
	private void OnClickTroopAdvListItem(TroopAdvVO troopAdv, TroopAdv attrAdv)
	{
		// Uses troop info the proxy already holds; only when this is null is a request sent. Both
		// paths switch to page 1 before calling Init.
		GetTroopAdvRes troopRes = tuProxy.GetTroopAdvInfo(troopAdv.troopType);
		
		if(troopRes != null)
		{
			DialogContentComponent.evolutionSwapPanel.OpenPageAt(1);
			DialogContentComponent.evolutionSwapPanel.evolutionPanel.Init(troopAdv, attrAdv, troopRes, true, true);
		}
		else
		{
			tuProxy.RequestTroopAdv(troopAdv.troopType, (obj) =>
			{
				GetTroopAdvRes requestedTroopRes = obj as GetTroopAdvRes;
				DialogContentComponent.evolutionSwapPanel.OpenPageAt(1);
				DialogContentComponent.evolutionSwapPanel.evolutionPanel.Init(troopAdv, attrAdv, requestedTroopRes, true, true);
			});
		}
	}

	private void OnRefreshTroop(String troop, bool bUseItem)
	{
		tuProxy.RefreshTroopAdv(troop, bUseItem, (param) =>
		{
			TroopAdvVO troopAdv = tuProxy.GetTroopAdvVoByTroopName(troop);
			TroopAdv attrAdv = tuProxy.GetTroopAdvAttr(troop);
			GetTroopAdvRes troopRes = tuProxy.GetTroopAdvInfo(troop);
			
			// The two false flags differ from the true, true passed when the panel is opened from
			// the list.
			DialogContentComponent.evolutionSwapPanel.evolutionPanel.Init(troopAdv, attrAdv, troopRes, false, false);
		});
	}
	
	private void OnSave(String troop)
	{
		tuProxy.SaveTroopAdv(troop, (param) =>
		{
			TroopAdvVO troopAdv = tuProxy.GetTroopAdvVoByTroopName(troop);
			TroopAdv attrAdv = tuProxy.GetTroopAdvAttr(troop);
			GetTroopAdvRes troopRes = tuProxy.GetTroopAdvInfo(troop);

			// Init runs before the effect, so the effect plays over the saved values.
			DialogContentComponent.evolutionSwapPanel.evolutionPanel.Init(troopAdv, attrAdv, troopRes, false, false);
			DialogContentComponent.evolutionSwapPanel.evolutionPanel.PlayProgressEffect();
		});
	}

	private void OnUpgrade(String troop)
	{
		tuProxy.UpgradeTroopAdv(troop, (param) =>
		{
			TroopAdvVO troopAdv = tuProxy.GetTroopAdvVoByTroopName(troop);
			TroopAdv attrAdv = tuProxy.GetTroopAdvAttr(troop);
			GetTroopAdvRes troopRes = tuProxy.GetTroopAdvInfo(troop);
			
			// Every fifth level plays the larger upgrade animation and defers Init until it ends.
			// For example, level 10 passes 10 / 5 + 1 = 3.
			if(attrAdv.adv_lv % 5 == 0)
			{
				DialogContentComponent.evolutionSwapPanel.evolutionPanel.troopLevelUpAnimation.PlayOverHandler = () =>
				{
					DialogContentComponent.evolutionSwapPanel.evolutionPanel.Init(troopAdv, attrAdv, troopRes, false, false);
				};

				DialogContentComponent.evolutionSwapPanel.evolutionPanel.PlayUpgradeAnimation(attrAdv.adv_lv / 5 + 1);
			}
			else
			{
				DialogContentComponent.evolutionSwapPanel.evolutionPanel.Init(troopAdv, attrAdv, troopRes, false, false);
				DialogContentComponent.evolutionSwapPanel.evolutionPanel.PlayLevelUpEffect();
			}
		});
	}
}
