/*
 * Holds the donate dialog's token label, row template and table view; DisplayDescription opens the
 * "allianceShopInfo" dialog.
 */
using UnityEngine;

public class AllianceDonatePanel : DialogContent
{
	public UILabel ownToken;
	
	public AlliaceDonateListItem itemTemplate;
	
	public TableView tabView;
	
	public TableViewItemMore leaderBoardListItemMoreTemplate;

	public void DisplayDescription()
	{
		DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
		dialogsProxy.OpenDialog("allianceShopInfo", null, false);
	}
}
