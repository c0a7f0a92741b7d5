/*
 * A BasicDialog that repositions its content frame after opening and can deactivate the mask
 * object that sits beside it.
 */
using UnityEngine;

public class ItemPopuDialog : BasicDialog
{
    public ItemPopuDialog()
        : base()
    {

    }

    #region Overloads
    public override void Open()
    {
        base.Open();
        UIRoot uiRoot = NGUITools.FindInParents<UIRoot>(gameObject);
        // For a manualWidth of 640 and an adapted height of 960, the frame lands at (-320, 480).
        ContentFrame.transform.localPosition 
            = new Vector2(-uiRoot.manualWidth / 2, ScreenAdapter.AdaptedScreenHeight / 2);

    }
    public void HideMask()
    {
        if(transform.parent != null && transform.parent.parent != null)
        {
            Transform ParentNode = transform.parent.parent;
            // The mask is looked up by name two levels up; if either parent or the mask is absent,
            // nothing happens.
            Transform MaskNode = ParentNode.FindChild("DialogsManagerMask(Clone)");
            if (MaskNode != null)
            {
                MaskNode.gameObject.SetActive(false);
            }
        }
    }
    #endregion
}
