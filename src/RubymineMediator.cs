/*
 * Drives a dialog with three ruby mine slots, numbered 0 to 2. The proxy is fetched in OnRegister,
 * and dialog creation, the button handlers and the redraw all read it, so registration has to come
 * first. When the dialog is created, each slot's press handler is attached, slots whose proxy flag
 * is off are disabled, every enabled slot is drawn and the popup is resized. A press buys or
 * claims through the proxy. After a claim, if the proxy reports a rebuy is needed,
 * "rubymine_dialogpopup" is opened once. An "update_rubymine_status" notification redraws the
 * slots.
 */
using System;
using System.Collections.Generic;

public class RubymineMediator : DialogMediator<RubymineDialog>
{
	public const string NAME = "RubymineMediator";
	private RubymineProxy rubymineProxy;
	public RubymineMediator() : base(NAME, "rubymine_dialog")
	{ }
	
	public override void OnRegister()
	{
		base.OnRegister();
		rubymineProxy = Facade.RetrieveProxy("RubymineProxy") as RubymineProxy;
	}
	public override IList<string> ListNotificationInterests()
	{
		IList<string> result = base.ListNotificationInterests();
		// The status update is added on top of the base interests, and HandleNotification answers
		// it by calling UpdateRubyMineDialog.
		result.Add("update_rubymine_status");
		return result;
	}
	
	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);		
		GuidanceTaskMeditor.Instance.clearState();
		// Each slot gets its own handler. The three differ only in the mine index they pass,
		// except that mine 0 has an extra timer check before a rebuy prompt.
		DialogContentComponent.Mine0Handler += OnPressMine0;
		DialogContentComponent.Mine1Handler += OnPressMine1;
		DialogContentComponent.Mine2Handler += OnPressMine2;
		// A slot whose proxy flag is off is disabled here, but UpdateRubyMineDialog still fills
		// slots according to the separate manifest switches.
		if (!rubymineProxy.IsRubyMine0On) {
			DialogContentComponent.Disalbemine0 ();
		}
		if (!rubymineProxy.IsRubyMine1On) {
			DialogContentComponent.Disalbemine1 ();
		}
		if (!rubymineProxy.IsRubyMine2On) {
			DialogContentComponent.Disalbemine2 ();
		}
		UpdateRubyMineDialog();
		((PopupDialog)Dialog).UpdateSize();
	}
	
	public void OnPressMine0(object sender,EventArgs e)
	{
		// The slot's button state picks the action: a buy button purchases mine 0, otherwise its
		// rubies are claimed.
		if(DialogContentComponent.mine0.IsButtongBuy)
		{
			rubymineProxy.BuyRubyMine(0);
		}
		else
		{
			rubymineProxy.ClaimRuby(0);
			// For mine 0 the rebuy prompt is considered only after NewbieEnd is no longer positive
			// and RubyEnd is not -1, so a NewbieEnd of 120 skips it entirely.
			if(rubymineProxy.NewbieEnd(0)<=0&&rubymineProxy.RubyEnd(0)!=-1L)
			{
				DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
				if(rubymineProxy.NeedRebuy(0))
				{
					// An already open popup ends the handler, so a second press opens no
					// duplicate. OpeningMine is set just before opening so the popup can read
					// which mine it serves.
					if (dialogsProxy.OpenedDialogIdentifiers.Contains("rubymine_dialogpopup"))
					{
						return;
					}	
					else
					{
						rubymineProxy.OpeningMine = 0;
						dialogsProxy.OpenDialog("rubymine_dialogpopup");
					}
				}
			}
		}
	}
	
	public void OnPressMine1(object sender,EventArgs e)
	{
		if(DialogContentComponent.mine1.IsButtongBuy)
		{
			rubymineProxy.BuyRubyMine(1);
		}
		else
		{
			rubymineProxy.ClaimRuby(1);
			DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
			// Mines 1 and 2 check NeedRebuy right after every claim, with no timer condition.
			if(rubymineProxy.NeedRebuy(1))
			{
				if (dialogsProxy.OpenedDialogIdentifiers.Contains("rubymine_dialogpopup"))
				{
					return;
				}	
				else
				{
					rubymineProxy.OpeningMine = 1;
					dialogsProxy.OpenDialog("rubymine_dialogpopup");
				}					
			}
		}
	}
	
	public void OnPressMine2(object sender,EventArgs e)
	{
		if(DialogContentComponent.mine2.IsButtongBuy)
		{
			rubymineProxy.BuyRubyMine(2);
		}
		else
		{
			rubymineProxy.ClaimRuby(2);
			DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
			if(rubymineProxy.NeedRebuy(2))
			{
				if (dialogsProxy.OpenedDialogIdentifiers.Contains("rubymine_dialogpopup"))
				{
					return;
				}	
				else
				{
					rubymineProxy.OpeningMine = 2;
					dialogsProxy.OpenDialog("rubymine_dialogpopup");
				}					
			}
		}
	}
	
	public void UpdateRubyMineDialog()
	{
		// HandleNotification calls this whether or not the dialog is open, so it returns quietly
		// when there is no content.
		if (DialogContentComponent == null)
			return;
		bool needToBuy;
		bool isClaimed;
		string description = string.Empty;
		DialogContentComponent.waitLabel.text = PrivetorUtilities.DI18n.T("dialogs.rubymine.later");
		// Each mine is drawn only when its manifest switch is on, and a switched-off slot is left
		// untouched.
		if(ManifestProxy.manifestVO.rubymineSwitch0)
		{
			needToBuy=rubymineProxy.NeedBuy(0);
			isClaimed= rubymineProxy.IsClaimed(0);
			long newbieEnd=rubymineProxy.NewbieEnd(0);
			int timeleft;
			// A positive NewbieEnd is used directly as the countdown, otherwise TimeLeft is used.
			// For example, NewbieEnd 300 gives 300, while NewbieEnd 0 falls back to TimeLeft(0).
			// The cast truncates the long.
			if(newbieEnd>0)
			{
				timeleft= (int)newbieEnd;
			}
			else
			{
				timeleft= rubymineProxy.TimeLeft(0);
			}
			// A mine that must be bought shows a zero countdown, and the "getmore" text replaces
			// the ruby count.
			if(needToBuy)
			{
				timeleft=0;
			}
			if(needToBuy)
			{
				description=PrivetorUtilities.DI18n.T("dialogs.rubymine.getmore");
			}
			else
			{
				int rubynum=rubymineProxy.rubys[0];
				// A count of exactly one uses the singular text. Any other count, 0 included, uses
				// "gets" with num1 set, so 3 gives num1 "3".
				if(rubynum==1)
				{
					description=PrivetorUtilities.DI18n.T("dialogs.rubymine.get");
				}
				else
				{
					Dictionary<string,object> dic=new Dictionary<string, object>();
					dic["num1"]=rubynum.ToString();
					description=PrivetorUtilities.DI18n.T("dialogs.rubymine.gets",dic);
				}
			}
			bool canGet = needToBuy;
			DialogContentComponent.mine0.roundinMin=ManifestProxy.manifestVO.rubymineProperty.round_in_minute;
			DialogContentComponent.mine0.SetState(0,rubymineProxy.rubys[0],needToBuy,isClaimed,(int)rubymineProxy.RubyCooldown(0),timeleft,canGet,description, false);
		}
		if(ManifestProxy.manifestVO.rubymineSwitch1)
		{
			needToBuy=rubymineProxy.NeedBuy(1);
			isClaimed= rubymineProxy.IsClaimed(1);
			description = string.Empty;
			// Mines 1 and 2 show the count only while unclaimed and not needing purchase,
			// otherwise the description is empty. They use the plural text even for one ruby.
			if(!isClaimed&&!needToBuy) 
			{
				int rubynum=rubymineProxy.rubys[1];
				Dictionary<string,object> dic=new Dictionary<string, object>();
				dic["num1"]=rubynum.ToString();
				description=PrivetorUtilities.DI18n.T("dialogs.rubymine.gets",dic);
			}
			int timeleft;
			timeleft= rubymineProxy.TimeLeft(1);
			bool canGet = false;
			if(needToBuy)
			{
				timeleft=0;
				description=PrivetorUtilities.DI18n.T("dialogs.rubymine.getmore");
				canGet = false;
			}
			DialogContentComponent.mine1.roundinMin=ManifestProxy.manifestVO.rubymineProperty.round_in_minute;
			// Mines 1 and 2 pass a fixed true in the seventh argument, where mine 0 passes
			// needToBuy, and pass canGet last, where mine 0 passes false.
			DialogContentComponent.mine1.SetState(1,rubymineProxy.rubys[1],needToBuy,isClaimed,(int)rubymineProxy.RubyCooldown(1),timeleft,true,description, canGet);
		}
		if(ManifestProxy.manifestVO.rubymineSwitch2)
		{
			needToBuy=rubymineProxy.NeedBuy(2);
			isClaimed= rubymineProxy.IsClaimed(2);
			description = string.Empty;
			if(!isClaimed&&!needToBuy) 
			{
				int rubynum=rubymineProxy.rubys[2];
				Dictionary<string,object> dic=new Dictionary<string, object>();
				dic["num1"]=rubynum.ToString();
				description=PrivetorUtilities.DI18n.T("dialogs.rubymine.gets",dic);
			}
			int timeleft;
			timeleft= rubymineProxy.TimeLeft(2);
			bool canGet = false;
			if(needToBuy)
			{
				timeleft=0;
				description=PrivetorUtilities.DI18n.T("dialogs.rubymine.getmore");
				canGet = false;
			}
			DialogContentComponent.mine2.roundinMin=ManifestProxy.manifestVO.rubymineProperty.round_in_minute;
			DialogContentComponent.mine2.SetState(2,rubymineProxy.rubys[2],needToBuy,isClaimed,(int)rubymineProxy.RubyCooldown(2),timeleft,true,description, canGet);
		}
	}
	public override void HandleNotification ( PureMVC.Interfaces.INotification notification )
	{
		base.HandleNotification(notification);
		// Base handling runs first, and only the status update is acted on here.
		switch(notification.Name)
		{
		case "update_rubymine_status":
			UpdateRubyMineDialog();
			break;
			
		}
	}
}
