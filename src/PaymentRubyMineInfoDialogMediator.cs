/*
 * Shows the ruby mine payment info dialog and closes it through the dialogs proxy whenever its
 * content is clicked.
 */
using System;
using UnityEngine;

public class PaymentRubyMineInfoDialogMediator : DialogMediator<PaymentRubyMineInfoDialog>
{
	public new const string NAME = "PaymentRubyMineInfoDialogMediator";
	
	public PaymentRubyMineInfoDialogMediator()
		: base(NAME, "payment_ruby_mine_info_dialog")
	{
		
	}
	
	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		
		DialogContentComponent.Clicked += delegate(object sender, System.EventArgs e) 
        {
            DialogsProxy proxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
            // This id matches the one passed to the base constructor, so the dialog closes itself.
            proxy.CloseDialogByID("payment_ruby_mine_info_dialog");
        };
	}
}
