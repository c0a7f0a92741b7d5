/*
 * Opens the soul_equip_ex_popu dialog and chooses its mode from the request: a soul id of 0 means
 * equip into an empty slot, and any other id means exchange. Its confirm handler swaps the slot's
 * soul through SoulProxy. When SoulProxy calls back, it closes the popup, shows a before-and-after
 * toast, and broadcasts soul_update_slot_soul.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using PureMVC.Interfaces;

public class SoulEquipExPopuMediator : DialogMediator<SoulEquipExPopu>
{
	public new const string NAME = "soulequipexpopumediator";

	public SoulEquipExPopuMediator() : base(NAME, "soul_equip_ex_popu") { }

	
	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		SoulProxy.RequestExVO requeset = request.Data as SoulProxy.RequestExVO;
		
		if (requeset.soul == 0) //Equip Type
		{
			DialogContentComponent.SetEquipData (requeset.slot, requeset.soulList);
		}
		else //Exchange Type
		{
			DialogContentComponent.SetExchangeData (requeset.slot, requeset.soul, requeset.soulList);
		}

		// Callbacks are wired after the content is filled, and the popup calls them only on a
		// button press.
		DialogContentComponent.onCloseAction     = OnClose;
		DialogContentComponent.onExchangedAction = OnEquipOrExchange;
	}

	public override IList<string> ListNotificationInterests()
	{
		IList<string> interests = base.ListNotificationInterests();
		
		return interests;
	}
	
	public override void HandleNotification( INotification notification ) 
	{
		base.HandleNotification(notification);
	}

	void OnClose()
	{
		DialogsProxy.CloseDialogByID("soul_equip_ex_popu");	
	}
	
	void OnEquipOrExchange(int slot, uint soul)
	{
		bool isEmpty = SoulProxy.Instance.IsSlotEmpty (slot);

		// The state is captured before the swap so the toast can compare old with new. isEmpty is
		// read here for the old state only.
		SoulProxy.SoulState oldState = new SoulProxy.SoulState (slot, SoulProxy.Instance.GetSoul (slot), isEmpty?false:true);

		// The callback reads the slot again after the swap, so newState reflects the result. data
		// becomes the notification body, which SoulEquipMediator answers by redrawing the circles.
		SoulProxy.Instance.SwapSlotSoul (slot, soul, (data)=>{
			OnClose ();

			SoulProxy.SoulState newState = new SoulProxy.SoulState (slot, SoulProxy.Instance.GetSoul (slot), SoulProxy.Instance.IsSlotEmpty (slot)?false:true);
			SoulProxy.Instance.HandleToast (oldState, newState);
			SendNotification("soul_update_slot_soul", (int)data);
		});
	}
}
