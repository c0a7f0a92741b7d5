/*
 * Dialog that, on Open, moves its content frame to the top-left corner of the UI root and
 * deactivates the dialogs-manager mask found under its grandparent.
 */
using UnityEngine;

public class TransparentDialog : BasicDialog
{
    public override void Open()
    {
        base.Open();

        UIRoot root = NGUITools.FindInParents<UIRoot>(this.gameObject);
        // With a manualWidth of 1280, x is -640, and y is half the adapted screen height.
        ContentFrame.transform.localPosition = new Vector2(-root.manualWidth / 2, ScreenAdapter.AdaptedScreenHeight / 2);

        HideMask();
    }

    public void HideMask()
    {
        if (transform.parent == null || transform.parent.parent == null)
            return;
        Transform grandParent = transform.parent.parent;
        Transform mask = grandParent.FindChild("DialogsManagerMask(Clone)");
        if (mask != null)
            mask.gameObject.SetActive(false);
    }

}
