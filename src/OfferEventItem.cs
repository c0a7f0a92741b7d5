/*
 * Shows a reward's manifest icon, looked up by item name, and its quantity prefixed with "x".
 */
using UnityEngine;

public class OfferEventItem : MonoBehaviour
{
    public LoadTexture icon;
    public UILabel num;

    public void Init(string item, int quanlity)
    {
        var vo = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(item);
        icon.spriteName = vo.icon;
        num.text = "x" + quanlity.ToString();
    }
}
