/*
 * Opens the dragon skill popup as a dialog and relays notifications to it. A skill upgrade info
 * change hands the new detail to the popup's RefreshData when the popup exists. On creation, slot
 * "2" gets a shorter click collider before the popup dialog resizes.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;

public class DragonBattleSkillItemPopMediator : DialogMediator<DragonBattleSkillItemPop>
{
	public const string NAME = "DragonBattleSkillItemPop";

	public DialogsProxy dialogProxy;

	/// <summary>
	/// Dialog ID "dragon_battle_skill_pop" is the ID the popup closes when opening the arena.
	/// </summary>
	public DragonBattleSkillItemPopMediator() : base("DragonBattleSkillItemPop", "dragon_battle_skill_pop")
	{
	}

	public override IList<string> ListNotificationInterests()
	{
		IList<string> list = base.ListNotificationInterests();
		list.Add("dialogSystem_closeCurrentDialog");
		list.Add("dragonbattleskillupgradeinfochange");
		return list;
	}

	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);
		string text = notification.Name;
		if (text != null)
		{
			if (text == "dialogSystem_closeCurrentDialog")
			{
				if (this.DialogContentComponent != null)
				{
				}
				return;
			}
			if (text == "dragonbattleskillupgradeinfochange")
			{
				if (this.DialogContentComponent != null)
				{
					this.DialogContentComponent.RefreshData((CurAndNextSkillLevelDetail)notification.Body);
				}
				return;
			}
		}
	}

	public override void OnRegister()
	{
		base.OnRegister();
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		this.dialogProxy = (Facade.RetrieveProxy("dialogs") as DialogsProxy);
		CurAndNextSkillLevelDetail curAndNextSkillLevelDetail = (CurAndNextSkillLevelDetail)request.Data;
		// Slot "2" shows one effect row, so the collider loses the same 180 units the popup
		// removes from its backgrounds, before the popup dialog recomputes its size.
		if (curAndNextSkillLevelDetail.position == "2")
		{
			DragonBattleSkillItemPop dialogContentComponent = this.DialogContentComponent;
			BoxCollider component = dialogContentComponent.GetComponent<BoxCollider>();
			component.size -= new Vector3(0f, 180f, 0f);
		}
		if (this.Dialog is PopupDialog)
		{
			(this.Dialog as PopupDialog).UpdateSize();
		}
	}
}
