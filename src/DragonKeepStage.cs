/*
 * Flies an experience marker from a tapped screen point to the top panel's anchor when feeding
 * ends, then refreshes the large dragon view and announces completion. A level-up notice only sets
 * a flag, and the flag is read when the flight finishes, so the upgrade event and
 * "dragonTransform" go out after the animation. Show must run before a feed-end notice, because
 * the animation reads the top panel through the stored dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Interfaces;

public class DragonKeepStage : UIPageMediator
{
    public GameObject getExpAnimation;
    private DragonKeepDialog dragonKeep;
    /// <summary>
    /// Set by a level-up notice and cleared only in PlayerOver, so a level-up is carried across the
    /// one-second flight.
    /// </summary>
    private bool needUpgrade = false;
    public override string NAME
    {
        get
        {
            return "DragonKeepStageMediator";
        }
    }

    public override void Awake()
    {
        base.Awake();
        getExpAnimation.gameObject.SetActive(false);

    }

    public void Show(DragonKeepDialog dragonKeepDialog)
    {
        dragonKeep = dragonKeepDialog;
    }

    public override IList<string> ListNotificationInterests()
    {
        IList<string> list = base.ListNotificationInterests();
        list.Add("dragon_level_up");
        list.Add("dragon_feed_end");
        return list;
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case "dragon_level_up":
                needUpgrade = true;
                break;
            case "dragon_feed_end":
                // The feed-end body must be a Vector2 screen position, or the cast fails.
                Vector2 screenPos = (Vector2)notification.Body;
                PlayUpgradeLevelAnimation(screenPos);
                break;
        }
    }

    private void PlayUpgradeLevelAnimation(Vector2 screenPos)
    {
        getExpAnimation.gameObject.SetActive(true);
        Vector3 wordlPos = UICamera.currentCamera.ScreenToWorldPoint(screenPos);
        getExpAnimation.transform.position = wordlPos;


        Hashtable hash = new Hashtable();
        hash.Add("position", dragonKeep.Top.aniTrans.position);
        hash.Add("islocal", false);
        hash.Add("time", 1f);
        // iTween calls PlayerOver by name on this object when the move ends, so renaming that
        // method stops the callback.
        hash.Add("oncomplete", "PlayerOver");
        hash.Add("oncompletetarget", gameObject);
        iTween.MoveTo(getExpAnimation, hash);
    }

    private void PlayerOver()
    {
        dragonKeep.Top.go_big.SetData((Facade.RetrieveProxy("DragonFeedProxy") as DragonFeedProxy).CurrentDragon, true);
        getExpAnimation.gameObject.SetActive(false);
        if (needUpgrade)
        {
            needUpgrade = false;
            SyveNia.EventManager.Get().SendEvent(null, SyveNia.EventType.DragonFeed_Upgrade);
            Facade.SendNotification("dragonTransform");
        }
        SendNotification("dragonfeedexpanicomplete");
    }
}
