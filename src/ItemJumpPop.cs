/*
 * Popup that describes an item and offers confirm or cancel. SetData fills the labels only for the
 * "SoulPiece" type. Confirm closes the current dialog and then runs the VO's confirmHander; cancel
 * only closes.
 */
using PrivetorUtilities;
using PureMVC.Patterns;
using UnityEngine;

public class ItemJumpPop : MonoBehaviour
{
	public LoadTexture itemIconName;
	public UILabel itemQuanlity;
	public UILabel itemName;
	public UILabel itemDes;

	private ItemOnclickGotoVO itemGotoVO;

	private DialogsProxy dialogProxy;

	public void SetData(ItemOnclickGotoVO itemGotoVO)
	{
		dialogProxy = (DialogsProxy) Facade.Instance.RetrieveProxy("dialogs");
		this.itemGotoVO = itemGotoVO;
		// Any other type leaves the labels as they are in the prefab.
		switch (itemGotoVO.type)
		{
			case "SoulPiece":
				UpdateGrottoSoulInfo();
				break;
		}
	}

	private void UpdateGrottoSoulInfo()
	{
		itemIconName.spriteName = "soulpiece";
		itemQuanlity.text = DI18n.T("common.owned") + ":" + itemGotoVO.quanlity;
		itemName.text = DI18n.T("items.soulpiece.name");
		itemDes.text = DI18n.T("items.soulpiece.description");
	}

	void OnConfirmClick()
	{
		dialogProxy.CloseCurrentDialog();
		// The dialog is closed first, so the handler runs after this popup is gone.
		itemGotoVO.confirmHander();
	}

	void OnCancelClick()
	{
		dialogProxy.CloseCurrentDialog();
	}
}
