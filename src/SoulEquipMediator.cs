/*
 * Mediates the main soul_dialog. On creation it wires the dialog's three click callbacks before
 * SetData, so the circles receive them, and then refreshes the navigation red point. It redraws
 * all circles and the red point on slot or red-point notifications. On a finished job or a city
 * update, it redraws only when the event concerns the Basilica, whose level decides which slots
 * are unlocked. Slot clicks lead to an empty-warehouse prompt, the equip picker, or the item
 * popup, and the help button sums slot and circle buffs into six stat totals.
 */
using System.Collections.Generic;
using PrivetorUtilities;
using PureMVC.Interfaces;

public class SoulEquipMediator : DialogMediator<SoulEquipDialog>
{
	public new const string NAME = "soulequipmediator";
	
	public SoulEquipMediator() : base(NAME, "soul_dialog") { }
	
	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		DialogContentComponent.onClickCircleCenter = OnClickCircleCenter;
		DialogContentComponent.onClickSlotItem     = OnClickSlotItem;
		DialogContentComponent.onClickHelpBtn      = OnClickHelpBtn;
		DialogContentComponent.SetData ();
		DialogContentComponent.UpdateNavigationRedPoint(SoulProxy.Instance.IsNavigationHasRedPoint());
	}
	
	public override IList<string> ListNotificationInterests()
	{
		IList<string> interests = base.ListNotificationInterests();
		interests.Add ("soul_update_slot_soul");
		interests.Add ("soul_update_redpoint");
		
		interests.Add ("JOB_COMPLETED");
		interests.Add ("CITY_UPDATED");
		
		return interests;
	}
	
	public override void HandleNotification( INotification notification ) 
	{
		base.HandleNotification( notification );
		switch(notification.Name)
		{
		case "soul_update_slot_soul":
		{
			DialogContentComponent.SetData ( );
			DialogContentComponent.UpdateNavigationRedPoint(SoulProxy.Instance.IsNavigationHasRedPoint());
			break;
		}
			
		case "soul_update_redpoint":
		{
			DialogContentComponent.SetData ( );
			DialogContentComponent.UpdateNavigationRedPoint(SoulProxy.Instance.IsNavigationHasRedPoint());
			break;
		}
			
			
		case "JOB_COMPLETED":
		{
			JobVO job = notification.Body as JobVO;
			// Only Basilica building jobs change unlock levels, so other jobs leave the dialog
			// unchanged.
			if (job.queue == "building" && job.building_type == "Basilica")
			{
				DialogContentComponent.SetData ( );
				DialogContentComponent.UpdateNavigationRedPoint(SoulProxy.Instance.IsNavigationHasRedPoint());
			}
			break;
		}
			
			
		case "CITY_UPDATED":
		{
			BuildingVO building = notification.Body as BuildingVO;
			if (building != null && building.type == "Basilica")
			{
				DialogContentComponent.SetData ( );
				DialogContentComponent.UpdateNavigationRedPoint(SoulProxy.Instance.IsNavigationHasRedPoint());
			}
			
			break;
		}
			
			
		}
	}
	
	void OnClickCircleCenter(int circleIndex)
	{
		// The buff popup receives the circle's minimum soul level rather than the circle index.
		int miniLv = SoulProxy.Instance.GetCircleSoulMiniLv (circleIndex);
		DialogsProxy.OpenDialog ("soul_buff_popu", miniLv);
	}

	void OnClickSlotItem(int slot)
	{
		// Clicks on locked slots are ignored.
		if (!SoulProxy.Instance.IsUnlocked (slot))
		{
			return;
		}
		bool isEmpty = SoulProxy.Instance.IsSlotEmpty (slot);
		if (isEmpty)
		{
			// slot % 6 is the slot's position within its circle and serves as the soul type for
			// the warehouse lookup: slot 20 asks for type 2.
			System.Collections.Generic.Dictionary<uint, long> soulList = SoulProxy.Instance.GetSoulsFromWareByType (slot % 6);
			if (soulList.Count == 0)
			{
				ConfirmationVO confirmVo = null;
				// Players whose alliance has a base get a Go button that closes this dialog and
				// jumps to the alliance grotto. Other players get a plain confirmation.
				if (PlayerProxy.Instance.PlayerVO.alliance != null
				    && PlayerProxy.Instance.PlayerVO.alliance.has_alliance_base)
				{
				    confirmVo = new ConfirmationVO(
						PrivetorUtilities.DI18n.T("dragonessence.inlaid_none.description"),
						string.Empty, false, ConfirmationVO.OPEN_QUEUE_BIT,
						DI18n.T("quest.goto"), delegate(){
							DialogsProxy.CloseDialogByID("soul_dialog");
							GrottoProxy.JumpToAllianceGrotto(1);
						});
				}
				else
				{
					confirmVo = new ConfirmationVO(
						PrivetorUtilities.DI18n.T("dragonessence.inlaid_none.description"),
						string.Empty, false, ConfirmationVO.CONFIRM_BIT);
				}
				
				ApplicationFacade.Instance.PopupConfirmDialog(confirmVo);
			}
			else
			{
				SoulProxy.RequestExVO requestEx = new SoulProxy.RequestExVO();
				requestEx.slot                  = slot;
				// A soul of 0 makes SoulEquipExPopuMediator open in equip mode.
				requestEx.soul                  = 0;
				requestEx.soulList              = soulList;
				DialogsProxy.OpenDialog ("soul_equip_ex_popu", requestEx);
			}
		}
		else
		{
			// A filled slot opens the item popup with the slot and its current soul.
			SoulProxy.RequestVO request = new SoulProxy.RequestVO();
			request.slot                = slot;
			request.soul                = SoulProxy.Instance.GetSoul(slot);
			DialogsProxy.OpenDialog ("soul_item_popu", request);
		}
	}
	
	void OnClickHelpBtn()
	{
		// Sums the set buff of all four circles. A circle whose minimum level is 0 adds nothing
		// and is not looked up.
		float buffcircle = 0;
		for (int i = 0; i < 4; i++)
		{
			int minLv        = SoulProxy.Instance.GetCircleSoulMiniLv (i);
			float bufftemp   = minLv == 0 ? 0 : SoulProxy.GetSoulSetItem (minLv).value;
			buffcircle      += bufftemp;
			
		}
		// buff[i] adds slot i of every circle (i, 6+i, 12+i, 18+i) plus the circle total: buff[2]
		// sums slots 2, 8, 14 and 20. SoulHelpPopu reads the six entries in a fixed stat order.
		float[] buff = new float[6];
		for (int i = 0; i < 6; i++)
		{
			buff[i] += SoulProxy.Instance.GetSlotBuff(i);
			buff[i] += SoulProxy.Instance.GetSlotBuff(6 + i);
			buff[i] += SoulProxy.Instance.GetSlotBuff(12 + i);
			buff[i] += SoulProxy.Instance.GetSlotBuff(18 + i);
			buff[i] += buffcircle;
		}
		
		DialogsProxy.OpenDialog ("soul_buff_help_popu", buff);
	}
}
