/*
 * Fills a dragon-quest cave reward dialog from the DragonQuestCaveVO that arrives as request data.
 * On creation it shows the dragon's exp bar and exp gain, the resource bonus, and the quest reward
 * icons. A claim calls the proxy's Claim with a callback that animates the exp bar. When the
 * animation finishes, a second callback shows an exp toaster, closes the dialog and sends
 * "quest_reward_dialog_cloased". caveVO is the state shared between creation and claim.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DragonQuestRewardDialogMediator : DialogMediator<DragonQuestRewardDialog> {
	public new const string NAME = "dragonQuestRewardDialog";

	/// <summary>
	/// Set in OnDialogCreated and read again in HandleClameHandler, so a claim depends on creation
	/// having run first.
	/// </summary>
	private DragonQuestCaveVO caveVO;

	public DragonQuestRewardDialogMediator() : base(NAME, "dragon_quest_show_reward_dialog") { }
	/// <summary>
	/// Lets subclasses reuse this flow under another mediator name and dialog id.
	/// </summary>
	public DragonQuestRewardDialogMediator(string name, string dialogId) : base(name, dialogId) {}

	protected override void OnDialogCreated(DialogOpeningRequestVO request) {
		base.OnDialogCreated(request);
		DialogContentComponent.ClameHandler += HandleClameHandler;

		caveVO = request.Data as DragonQuestCaveVO;

		//dragonExpInfo
		DragonQuestProxy dragonQuestProxy = (DragonQuestProxy)ApplicationFacade.Instance.RetrieveProxy("DragonQuestProxy");
		int dragon_id = GetDragonId(caveVO.dragon);
		// A dragon with no exp entry starts its bar at 0, while its level is read straight from
		// dragon_level.
		int exp = dragonQuestProxy.dragon_exp.ContainsKey(dragon_id) ? dragonQuestProxy.dragon_exp[dragon_id] : 0;
		DialogContentComponent.dragonExpInfo.init(dragon_id, 
			exp, 
			dragonQuestProxy.dragon_level[dragon_id]);
		// The "+gain" text shows only while the dragon can still level; otherwise the exp title
		// and value are both hidden.
		if (GetProxyImp().CheckDragonLevelAvailable(dragon_id) == DragonQuestProxy.DragonLevelState.dragonLevelAvailable) {
			DialogContentComponent.lblExpValue.text = "+" + caveVO.gain_exp;
		} else {
			DialogContentComponent.lblExpTitle.gameObject.SetActive(false);
			DialogContentComponent.lblExpValue.gameObject.SetActive(false);
		}
		
		
		//bonus
		String rewardIconName;
		// "ruby" maps to the gems icon. Any other name gets its first letter capitalised, so
		// "wood" would become "resource_Wood_icon".
		if (caveVO.gain_res.name.Equals("ruby")) {
			rewardIconName = "resource_icon_gems";
		} else {
			String firstCharUppercaseResourceName = caveVO.gain_res.name.Substring(0, 1).ToUpper() + caveVO.gain_res.name.Substring(1);
    		rewardIconName = "resource_" + firstCharUppercaseResourceName + "_icon";
		}
		DialogContentComponent.bonusIcon.spriteName = rewardIconName;
		DialogContentComponent.lblBonusValue.text = "" + caveVO.gain_res.count;

		//rewards
		if (caveVO.completed_quest_rewards != null) {
			// Slots are filled in order, so reward i goes to bonus slot i+1.
			List<DailyActiveRewardIcon> rewardsList = new List<DailyActiveRewardIcon>();
			rewardsList.Add(DialogContentComponent.bonus1);
			rewardsList.Add(DialogContentComponent.bonus2);
			rewardsList.Add(DialogContentComponent.bonus3);

			for (int i = 0; i < caveVO.completed_quest_rewards.Count; i++) {
				DragonQuestCaveVO.ItemVO mVo = caveVO.completed_quest_rewards[i];
				rewardsList[i].SetData(mVo.name, mVo.count);
				rewardsList[i].transform.gameObject.SetActive(true);
			}
			// One reward is moved to x=277, and two are placed at x=206 and x=343. Both take y and
			// z from bonus1. Other counts keep their designed positions.
			switch(caveVO.completed_quest_rewards.Count) {
				case 1:
					Vector3 newPosFor1 = DialogContentComponent.bonus1.transform.localPosition;
					newPosFor1.x = 277;
					DialogContentComponent.bonus1.transform.localPosition = newPosFor1;
					break;
				case 2:
					Vector3 newPosFor2 = DialogContentComponent.bonus1.transform.localPosition;
					newPosFor2.x = 206;
					DialogContentComponent.bonus1.transform.localPosition = newPosFor2;

					newPosFor2 = DialogContentComponent.bonus1.transform.localPosition;
					newPosFor2.x = 343;
					DialogContentComponent.bonus2.transform.localPosition = newPosFor2;
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Looks the name up with the dictionary indexer of DRAGON_IDS.
	/// </summary>
	private int GetDragonId(String dragonName) {
		int mappedDragonId = DragonConstants.DRAGON_IDS[dragonName];
		return mappedDragonId;
	}
	
	private void HandleClameHandler(object sender, EventArgs e) {
		// Runs only after the exp bar animation ends. The level check is repeated here, at claim
		// time.
		Action setProgressComplete = () => {
				
				if (GetProxyImp().CheckDragonLevelAvailable(GetDragonId(caveVO.dragon)) == DragonQuestProxy.DragonLevelState.dragonLevelAvailable) {
					Dictionary<String, object> expObj = new Dictionary<string, object>();
					expObj["exp"] = "" + caveVO.gain_exp;
					string exp_toaster = PrivetorUtilities.DI18n.T("toaster.dragonfeedexp", expObj);
					ToasterProxy.Instance.ShowMessage(exp_toaster, "toaster_i", false);
				}
				
				CloseCurrentDialog();
				SendNotification("quest_reward_dialog_cloased");
		};
		
		// Given to Claim as its completion callback. It starts the exp animation with the gain and
		// passes setProgressComplete on.
		Action startProgress = () => {
				DialogContentComponent.dragonExpInfo.SetData(caveVO.gain_exp, GetDragonId(caveVO.dragon), setProgressComplete);
		};

		DragonQuestProxy dragonQuestProxy = (DragonQuestProxy)Facade.RetrieveProxy("DragonQuestProxy");
		// The chain runs Claim, then startProgress, then the exp animation, then
		// setProgressComplete, which closes the dialog and notifies.
		dragonQuestProxy.Claim(caveVO.cave_id, 
				               caveVO.dragon, 
				               startProgress);
	}

	/// <summary>
	/// Fetches the proxy from the facade on every call.
	/// </summary>
	public DragonQuestProxy GetProxyImp() {
		return (DragonQuestProxy)ApplicationFacade.Instance.RetrieveProxy("DragonQuestProxy");
	}
}
