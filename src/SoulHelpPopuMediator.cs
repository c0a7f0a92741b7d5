/*
 * Opens soul_buff_help_popu and hands the request data, cast to a float array, to SoulHelpPopu.
 * The array needs at least six entries, which is how SoulEquipMediator builds it. It adds no
 * notification interests of its own.
 */
using System.Collections.Generic;
using PrivetorUtilities;
using PureMVC.Interfaces;

public class SoulHelpPopuMediator : DialogMediator<SoulHelpPopu>
{
	public new const string NAME = "soulhelppopumediator";
	
	public SoulHelpPopuMediator() : base(NAME, "soul_buff_help_popu") { }
	
	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);

		float[] buff             = (float[])request.Data;
		DialogContentComponent.SetData ( buff );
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
}
