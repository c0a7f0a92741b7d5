/*
 * Opens the "BeginnerChestOne" shop item in the "shopItemDetailsBoxAnim" dialog, after setting its
 * haveChestButton flag.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class OpenBeginnerChestCommand : SimpleCommand
{
	public override void Execute(INotification notification)
	{
		base.Execute (notification);
		var itemProxy = Facade.RetrieveProxy("itemsProxy") as ItemProxy;
		var shopItemVO = itemProxy.GetShopItemByName("BeginnerChestOne");
		shopItemVO.haveChestButton = true;
		var dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
		dialogsProxy.OpenDialog("shopItemDetailsBoxAnim", shopItemVO);
	}
}
