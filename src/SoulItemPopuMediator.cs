/*
 * Mediates soul_item_popu. A request slot of -1 opens the warehouse view and any other slot opens
 * the equipped view; each view enables its buttons from SoulProxy checks before the five actions
 * are wired. Upgrade and composite both show a refusal when the soul is at the maximum level or
 * the current ceiling. Otherwise they close this popup and open soul_upgrade_popu, passing the
 * real slot for upgrade and -1 for composite. Exchange reopens the picker in exchange mode, and
 * drop removes the soul and broadcasts the change.
 */
using System.Collections.Generic;
using PrivetorUtilities;
using PureMVC.Interfaces;

public class SoulItemPopuMediator : DialogMediator<SoulItemPopu>
{
	public new const string NAME = "soulitempopumediator";
	
	public SoulItemPopuMediator() : base(NAME, "soul_item_popu") { }
	
	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		
		SoulProxy.RequestVO requeset = request.Data as SoulProxy.RequestVO;
		
		if (requeset.slot == -1) // In Ware
		{
			DialogContentComponent.SetDataInWare (requeset.soul);

			long num = SoulProxy.Instance.GetSoulCountInWare(requeset.soul);
			// Compositing needs at least three warehouse copies: owning 3 enables the button,
			// owning 2 does not.
			DialogContentComponent.btnComposite.isEnabled = 3 <= num ? true : false;
		}
		else // Equip
		{
			DialogContentComponent.SetDataInEquip (requeset.slot, requeset.soul);

			uint nextLvSoul = SoulProxy.GetNextLvSoul (requeset.soul);
			// Upgrade is enabled from the next-level soul id, not the current one.
			DialogContentComponent.btnUpgrade.isEnabled   = SoulProxy.Instance.IsEnableAutoUpgrade (nextLvSoul);
			
			Dictionary<uint, long> soulList = SoulProxy.Instance.GetSoulsFromWareByType (requeset.slot % 6);
		    // Exchange needs at least one warehouse soul of this slot's type.
		    DialogContentComponent.btnExchange.isEnabled  = (soulList.Count > 0);
		}
		
		DialogContentComponent.onUpgrade   = OnUpgrade;
		DialogContentComponent.onExchange  = OnExchange;
		DialogContentComponent.onDrop      = OnDrop;
		DialogContentComponent.onComposite = OnComposite;
		DialogContentComponent.onCancel    = OnCancel;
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
	
	void OnUpgrade(int slot, uint soul)
	{
		int lv      = (int)SoulProxy.GetSoulLevel(soul);
		int ceilLv  = SoulProxy.Instance.GetCurrentSoulCeilLv ();
		string tip  = string.Empty;
		
		// The max-level check comes first, so a soul at MAXLEVEL gets that message even when it
		// also reaches the ceiling.
		if (lv == SoulProxy.MAXLEVEL)
		{
			tip     = DI18n.T ("dragonessence.combine_get_max");
		}
		else if (lv >= ceilLv)
		{
			tip     = DI18n.T ("dragonessence.combine_get_limit");
		}
		
		if (!string.IsNullOrEmpty (tip))
		{
			ConfirmationVO confirmationVO = new ConfirmationVO(tip,
			                                                   string.Empty, true, 2u);
			SendNotification("showConfirmation", confirmationVO);
		}
		else
		{
			// This popup is closed before the upgrade popup opens.
			OnCancel();
			//Upgrade
			SoulProxy.RequestVO requeset = new SoulProxy.RequestVO();
			requeset.soul                = soul;
			requeset.slot                = slot;
			DialogsProxy.OpenDialog("soul_upgrade_popu", requeset);
		}
	}
	
	void OnExchange(int slot, uint soul)
	{
		OnCancel ();
		//Exchange
		SoulProxy.RequestExVO requestEx = new SoulProxy.RequestExVO();
		requestEx.slot                  = slot;
		requestEx.soul                  = soul;
		// Passing the current soul rather than 0 makes SoulEquipExPopuMediator open in exchange
		// mode.
		requestEx.soulList              = SoulProxy.Instance.GetSoulsFromWareByType(slot % 6);
		DialogsProxy.OpenDialog ("soul_equip_ex_popu", requestEx);
	}
	
	void OnDrop(int slot, uint soul)
	{
		// The old state is captured before the removal so HandleToast can compare it with the
		// state read inside the callback.
		SoulProxy.SoulState oldState = new SoulProxy.SoulState(slot, SoulProxy.Instance.GetSoul(slot), false);

		SoulProxy.Instance.RemoveSlotSoul(slot, (data)=>{
			OnCancel ();
			// The notification makes SoulEquipMediator redraw the circles and the red point.
			SendNotification("soul_update_slot_soul", (int)data);

			SoulProxy.SoulState newState = new SoulProxy.SoulState(slot, SoulProxy.Instance.GetSoul(slot), false);

			SoulProxy.Instance.HandleToast (oldState, newState);
		});
	}
		
	void OnComposite(int slot, uint soul)
	{
		int lv      = (int)SoulProxy.GetSoulLevel(soul);
		int ceilLv  = SoulProxy.Instance.GetCurrentSoulCeilLv ();
		string tip  = string.Empty;
		if (lv == SoulProxy.MAXLEVEL)
		{
			tip     = DI18n.T ("dragonessence.combine_get_max");
		}
		else if (lv >= ceilLv)
		{
			tip     = DI18n.T ("dragonessence.combine_get_limit");
		}
		
		if (!string.IsNullOrEmpty (tip))
		{
			ConfirmationVO confirmationVO = new ConfirmationVO(tip,
			                                                   string.Empty, true, 2u);
			SendNotification("showConfirmation", confirmationVO);
		}
		else
		{
			OnCancel();

			SoulProxy.RequestVO requeset = new SoulProxy.RequestVO();
			requeset.soul                = soul;
			// The -1 slot, the same warehouse marker used elsewhere, distinguishes this request
			// from an upgrade of an equipped soul.
			requeset.slot                = -1;
			
			//Upgrade
			DialogsProxy.OpenDialog("soul_upgrade_popu", requeset);
		}
	}
	
	void OnCancel()
	{
		DialogsProxy.CloseDialogByID("soul_item_popu");
	}
}
