/*
 * Opens the item popup and passes the request's data to it. ItemOnclickGotoVO carries the item
 * type, the quantity and the confirm action.
 */
using System;
using PureMVC.Interfaces;

public class ItemJumpPopMediator : DialogMediator<ItemJumpPop>
{
	public new const string NAME = "allianceGrottoSoulPiecePop";

	public ItemJumpPopMediator() : base(NAME, "itemJumpPop")
	{
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);

		// Data that is not an ItemOnclickGotoVO turns into null here.
		var itemGotoVO = request.Data as ItemOnclickGotoVO;
		DialogContentComponent.SetData(itemGotoVO);
	}
}

public class ItemOnclickGotoVO
{
	public string type;
	public uint quanlity;
	public Action confirmHander;
}
