/*
 * Plays a box-opening animation under the nearest UIAnchor and, when the animation's callback
 * fires, opens the generic pop-up dialog that shows the dropped items and armor. OpenItemBox and
 * OpenArmorBox pass the matching Show method to OpenAnimation, which stores it as the callback on
 * the spawned OpenBoxAnimation. ShowItem and ShowArmor build the same dialog data, request the
 * dialog from the dialogs proxy, and schedule the animation object's removal half a second later.
 * RemoveOpenBoxAnim reads the spawned animation from a field that OpenAnimation sets.
 */
using System;
using UnityEngine;

public class BattleReportBox : MonoBehaviour
{
    public GameObject OpenBoxAnimPrefab;
    public GameObject DropItemPrefab;
    public GameObject DropArmorPrefab;
    public GameObject DropItemAndArmorPrefab;
    private OpenBoxAnimation OpenBoxAnimation;

    public void OpenItemBox(DropItemAndArmor.ItemArmors itemArmors)
    {
        OpenAnimation(() => ShowItem(itemArmors));
    }

    public void ShowItem(DropItemAndArmor.ItemArmors itemArmors)
    {
        // Invoke calls the method by its name, so renaming RemoveOpenBoxAnim stops the removal
        // without a compile error.
        this.Invoke("RemoveOpenBoxAnim", .5f);

        var data = new GenericPopData(DropItemAndArmorPrefab,
                                      itemArmors,
                                      typeof(DropItemAndArmor),
                                      null,
                                      PrivetorUtilities.DI18n.T("dialogs.dropitem.title"));

        // The as cast gives null if the proxy registered under "dialogs" is not a DialogsProxy.
        var dp = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        dp.OpenDialog("GENERIC_POP_DIALOG", data, false);
    }

    public void OpenArmorBox(DropItemAndArmor.ItemArmors itemArmors)
    {
        OpenAnimation(() => ShowArmor(itemArmors));
    }

    public void ShowArmor(DropItemAndArmor.ItemArmors itemArmors)
    {
        this.Invoke("RemoveOpenBoxAnim", .5f);

        var data = new GenericPopData(DropItemAndArmorPrefab,
                                      itemArmors,
                                      typeof(DropItemAndArmor),
                                      null,
                                      PrivetorUtilities.DI18n.T("dialogs.dropitem.title"));

        var dp = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        dp.OpenDialog("GENERIC_POP_DIALOG", data, false);
    }

    private void OpenAnimation(Action callBack)
    {
        // Sums the local z values from this object up to the anchor's direct child, which is left
        // out. For example, a box at z -5 inside a panel at z -10 under the anchor gives z -5, so
        // the animation is placed at z -25.
        var anchor = NGUITools.FindInParents<UIAnchor>(this.gameObject);
        var temp = this.gameObject.transform;
        float z = 0;
        while (null != temp && temp.parent != anchor.gameObject.transform)
        {
            z = z + temp.localPosition.z;
            temp = temp.parent;
        }
        var openBox = Instantiate(OpenBoxAnimPrefab) as GameObject;
        openBox.transform.parent = anchor.transform;
        openBox.transform.localScale = Vector3.one;
        UIRoot root = NGUITools.FindInParents<UIRoot>(this.gameObject);
        // Moves y by half the difference between the root's manual height and the height the
        // screen aspect gives at the manual width. For example, with 960x640 manual and a 1024x768
        // screen, (640 - 720) / 2 = -40.
        openBox.transform.localPosition = new Vector3(0,
                                                      (root.manualHeight - Screen.height / (float)Screen.width * root.manualWidth) / 2.0f,
                                                      z - 20f);
        OpenBoxAnimation = openBox.GetComponent<OpenBoxAnimation>();
        // Without an OpenBoxAnimation component, the callback is not attached, and nothing here
        // opens the dialog.
        if (OpenBoxAnimation != null)
        {
            OpenBoxAnimation.OnOpenDialogHandler = callBack;
        }
        openBox.animation.Play();
    }

    private void RemoveOpenBoxAnim()
    {
        if (OpenBoxAnimation != null && OpenBoxAnimation.gameObject != null)
        {
            Destroy(OpenBoxAnimation.gameObject);
        }
    }
}
