/*
 * Shows one soul type in an exchange list and reports a selection along with how many whole souls
 * the player's pieces can buy. SetData stores the type and fills the labels and icons from
 * SoulProxy data and translations, always at level 1. OnSelecteItem toggles the check mark. When
 * the item is selected, it reads the live piece count from GrottoProxy rather than the quantity
 * passed to SetData, and passes the type and the affordable count to OnSelectItem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class GrottoExchangePanelItem:MonoBehaviour
{
    public UILabel itemNameLabel;
    public UILabel itemDesLabel;
    public UILabel ownQuanlityLabel;
    public LoadTexture itemIcon;
    public UILabel itemScaleLabel;
    public UISprite checkSprite;
    public LoadTexture OwnTokenIcon;

    private int type;
    private ulong quanlity ;

    /// <summary>
    /// Receives the soul type and the number of whole souls that the current soul pieces cover.
    /// </summary>
    public System.Action<int, int> OnSelectItem;
    public void SetData(int type, ulong quanlity = 0)
    {
        this.type = type;
        this.quanlity = quanlity;
        ownQuanlityLabel.text = PrivetorUtilities.DI18n.T("common.owned") + ":" + quanlity.ToString();
        // Shows the exchange ratio as a colon followed by the number of pieces that make one soul.
        itemScaleLabel.text = ":" + GrottoDataTables.Config.pieces_to_soul.ToString();
        itemIcon.spriteName = SoulProxy.GetSoulItemIcon(type, 1);
        itemNameLabel.text = PrivetorUtilities.DI18n.T(SoulProxy.GetSoulTranslationPrefix(type) + "name", new Dictionary<string, System.Object>() { { "level", 1 } });
        // The description's value placeholder is filled with the level-1 buff value of the soul
        // type found at this index in SoulProxy.SoulType.
        itemDesLabel.text = PrivetorUtilities.DI18n.T(SoulProxy.GetSoulTranslationPrefix(type) + "description", new Dictionary<string, System.Object>() { { "value", SoulProxy.GetSoulBuffItem(SoulProxy.SoulType[type], 1).value } });
        OwnTokenIcon.spriteName = "soulpiece_thumb";
    }
    void OnSelecteItem(bool bSelected)
    {
        if(!bSelected)
        {
            checkSprite.gameObject.SetActive(false);
            return;
        }

        checkSprite.gameObject.SetActive(true);
        int ownCount = (int) GrottoProxy.Instance.SoulPieceQuantity;
        int boundCount = GrottoDataTables.Config.pieces_to_soul;
        // Integer division drops any remainder: 25 pieces with pieces_to_soul of 10 reports 2
        // souls.
        OnSelectItem.Invoke(type, ownCount / boundCount);

    }

}
