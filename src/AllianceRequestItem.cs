/*
 * Displays one cell of the request table from an ItemVO. The stored payload decides the name
 * label, the count is shown after the owned caption, and ico names the sprite.
 */
using System;

using UnityEngine;


public class AllianceRequestItem : CoverItem
{
    public delegate void BackHandler();
    /// <summary>
    /// num is the owned amount and ico the sprite name. data is either a ResourceItem.ResourceInfo
    /// or a TroopManifestVO.
    /// </summary>
    public class ItemVO
    {
        public long num;
        public string ico;
        public object data;
    }
    
    public BackHandler backHandler;
    public UILabel lblNum;
    public UILabel lblOwend;
    public LoadTexture ico;
    public ItemVO data;

    public override void UpdateData(object data)
    {
        base.UpdateData(data);
        ItemVO aVO = data as ItemVO;
        this.data = aVO;
        // Any payload that is not a ResourceInfo is treated as a TroopManifestVO, and its
        // lower-cased type builds the troops name key.
        if (this.data.data is ResourceItem.ResourceInfo)
        {
            ResourceItem.ResourceInfo resourceInfo = this.data.data as ResourceItem.ResourceInfo;
            lblOwend.text = PrivetorUtilities.DI18n.T("common." + resourceInfo.type);
        }
        else
        {
            TroopManifestVO manifest = this.data.data as TroopManifestVO;
            lblOwend.text = PrivetorUtilities.DI18n.T("troops." + manifest.type.ToLower() + ".name");
        }
        lblNum.text = PrivetorUtilities.DI18n.T("common.owned") + ": " + PrivetorUtilities.Utils.FormattedNumber(aVO.num);
        ico.spriteName = aVO.ico;
    }
}
