/*
 * Shows a gate's battle rewards, one table row per round. The dialog's opening data is a gate id
 * string used to look up the round list in the AvA proxy. The alliance's current score is captured
 * once at creation and passed to every row. Row heights are not known in advance: each row records
 * its height when built, and the height callback reads it back.
 */
using System.Collections.Generic;
using System.Linq;
using PureMVC.Interfaces;
using UnityEngine;

public class AvABattleRewardMediator : DialogMediator<AvABattleRewardDialog>
{
	public new const string NAME = "AVA_battle_rewards";
	
	/// <summary>
	/// One per round, holding the height the row reported the last time it was built.
	/// </summary>
	private class GroupVO
	{
		public float item_height=0;
	}
	
	private List<AvAProxy.Status.RoundRewards> rewards;
	private List<GroupVO> groupVO;
	
	/// <summary>
	/// The score is read once in OnDialogCreated, so rows do not follow score changes while the
	/// dialog is open.
	/// </summary>
	private int cachedAllianceScore = 1;
	
	public AvABattleRewardMediator() : base(NAME, "AvA_battle_rewards") {
		
	}

	public override void OnRegister()
	{
		base.OnRegister();
	}
	
	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated (request);
		
		AvAProxy avaProxy = Facade.RetrieveProxy("AvAProxy") as AvAProxy;
		cachedAllianceScore = AvAProxy.Instance.ScoreDelegate.CurrentScoreOfMyAlliance.score;
		// int.Parse throws if the opening data is not a numeric string.
		int gateId = int.Parse(request.Data as string);
		rewards = avaProxy.BattleRewards[gateId];
		
		
		int round = rewards.Count;
		// Sized to the round count so that groupVO[index] lines up with rewards[index] in both
		// table callbacks.
		groupVO = new List<GroupVO>(round);
		for (int i=0;i<round;++i)
		{
			groupVO.Add(new GroupVO());
		}
		
		DialogContentComponent.tableView.itemForRowAtIndexPath = GetGroupItem;
		DialogContentComponent.tableView.numOfRows = GetGroupCount;
		DialogContentComponent.tableView.heightForRowAtIndexPath = (TableView tableView, int index) => { return GetGroupItemHeight(tableView, index); };
		DialogContentComponent.tableView.ReloadData();
		
		DialogContentComponent.InitPopupFrameBounds();
		
	}
	
	int GetGroupCount(TableView tableView)
	{
		return rewards != null ? rewards.Count : 0;
	}
	
	ListItem GetGroupItem(TableView tableView, int index)
	{
		AvABattleRewardGroup vo = tableView.DequeueReusableItem(AvABattleRewardGroup.TypeName) as AvABattleRewardGroup;
		if (vo == null)
		{
			vo = tableView.CreatNewItem(DialogContentComponent.itemTemplate) as AvABattleRewardGroup;
		}
		if (index < rewards.Count)
		{
			vo.UpdateContent(rewards[index], cachedAllianceScore);
			vo.ItemClickHandler = ClickItemTips;
			// The measured height is stored here for GetGroupItemHeight.
			groupVO[index].item_height = vo.item_height;
		}
		return vo;
	}
	
	float GetGroupItemHeight(TableView tableView, int index)
	{
		if (index >= 0 && index < rewards.Count)
		{
			// Returns the stored height plus 10 pixels of spacing. For example, a measured 120
			// gives 130, and a row whose item has not been built yet gives 10.
			return groupVO[index].item_height + 10;
		}
		return 0;
	}
	
	void ClickItemTips(AvARewardItemInfoPanel.ItemVO item, Transform trans)
	{
		DialogContentComponent.popupFrame.OpenReward(item, trans);
	}
	
}
