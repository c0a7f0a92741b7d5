/*
 * List item for a dropped item that opens a detail view when clicked. SetClickParam must run
 * first: it records whether the item is a chest and packs the bounds, item and layout transform
 * into the popup request. Clicking a chest asks the server for chest/items and opens the shop
 * detail dialog from the response; clicking any other item sends item_popu_show with the stored
 * request.
 */
using UnityEngine;
using System.Collections.Generic;

public class DropItempanel : ListItem {
    public UISprite bg;
    public LoadTexture itemspr;
    private bool isChest;

    private ItemPopuMediator.RequestData requestData;

    void OnClickItem()
    {
    if (isChest)
    {
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("item_name", requestData.item.id);
      ItemManifestVO item = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(requestData.item.id);
      ShopItemVO shopItemVO = ApplicationFacade.Instance.ItemProxy.ItemManifestToShopItem(item, string.Empty, false);

      DServerConnection.instance.Get<ChestTypeInfo>("chest/items", parameters,(ChestTypeInfo response)=>{
        // Only set_armor chests attach their equipment list to the shop item before the dialog
        // opens.
        if(response.chest_type == "set_armor"){
          shopItemVO.show_eqs = response.chest_equipments;
        }
        dialogsProxy.OpenDialog("shopItemDetails", shopItemVO, false);
      },null,true, true, false);
      return;
    }
        ApplicationFacade.Instance.SendNotification("item_popu_show", requestData);
    }

    public void SetClickParam(Bounds bound, ItemPopuPanel.ItemVO item, Transform layoutTransform, bool isChest)
    {
        this.isChest = isChest;
        requestData = new ItemPopuMediator.RequestData();
        requestData.bound = bound;
        requestData.item = item;
        requestData.layoutTrans = layoutTransform;
    }

    private DialogsProxy dialogsProxy
    {
        get
        {
            return ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        }
    }
}
