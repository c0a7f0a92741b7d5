/*
 * Holds the chest table view and the popup frame, and works out the area in which reward popups
 * may be placed.
 */
using System;
using UnityEngine;

public class CountdownGiftDialog : DialogContent {
    
    public Action<int> claimChestHandler;
    
    [AutoBind]
    public TableView tvChests;

    [AutoBind]
    public CountdownGiftPopupFrame popupFrame;

    public CountdownGiftChest chestTemplate;
    public float itemHeight;

    /// <summary>
    /// The box spans from the table's local position rightward by the clip width (clipRange.z) and
    /// downward by the clip height (clipRange.w). The variable max holds the lower corner and min
    /// the right corner, which is why they are swapped when the Bounds is built.
    /// </summary>
    public void InitPopupFrameBounds()
    {
        var trans = tvChests.transform;
        var max = trans.transform.localPosition;
        max.y -= tvChests.dragPanel.panel.clipRange.w;
        var min = trans.transform.localPosition;
        min.x += tvChests.dragPanel.panel.clipRange.z;
        popupFrame.DisplayBounds = new Bounds {min = max, max = min};
    }
}
