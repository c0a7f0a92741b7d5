/*
 * Shows one ware cell: SetSoul stores the soul and shows its icon and "x" plus its count, while
 * SetSoulPiece shows the piece icon and count. A click passes the stored value to onClickItem.
 */
using UnityEngine;

public class SoulWareItem : MonoBehaviour
{
    public System.Action<uint> onClickItem;
    public LoadTexture texture;
    public UILabel lblQuanlity;

    private uint soul;

    public void SetSoul(uint soul, long quanlity)
    {
        this.soul = soul;
        uint type = 0;
        uint lv = 0;
        SoulProxy.ParseTypeAndLevel(soul, out type, out lv);
        texture.spriteName = SoulProxy.GetSoulItemIcon((int)type, (int)lv);
        lblQuanlity.text = "x" + quanlity;
    }

    public void SetSoulPiece(uint quanlity)
    {
        // The quantity is stored in the soul field, so a click on a piece cell reports the
        // quantity rather than a soul.
        this.soul = quanlity;
        lblQuanlity.text = "x" + quanlity;
        texture.spriteName = "soulpiece";
    }

    void OnClickItem()
    {
        if (onClickItem != null)
        {
            onClickItem(soul);
        }
    }
}
