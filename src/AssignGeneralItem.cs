/*
 * A row for one of four general-assignment slots, 0 to 3, each tied to one race type, a line
 * sprite and a localized title. InitItem must run first: it fills the header, works out canAssign
 * from GeneralProxy, caches the starting background scale and dismiss-button position, and creates
 * the clickable main slot under this row. It then starts a looping iTween value tween whose
 * onupdate callback blinks the slot border while canAssign holds. UpdateBoader refreshes canAssign
 * later. AutoLayout resizes the background and moves the dismiss button to fit the lowest active
 * property group.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using PrivetorUtilities;

public class AssignGeneralItem : ListItem
{
    public UILabel iconInfo;
    public List<GameObject> propertygroup;
    public UISprite bg;
    public GameObject dismissBtn;
    public UISprite raceHeader;
    public UISprite arrow;
    public UILabel raceName;

    public Vector3 generalIconPos;
    public Vector3 generalIconScale;
    public UpgradeGeneralSlot mainGeneralSlotTemplate;

    public UpgradeGeneralSlot mainSlot;
    private int slotId;
  
    /// <summary>
    /// Kept only through the GVO property; nothing in this class reads it.
    /// </summary>
    private GeneralVO vo;
    /// <summary>
    /// Captured in InitItem so AutoLayout can return to the starting layout before measuring. Until
    /// InitItem runs, both hold Vector3.zero.
    /// </summary>
    private Vector3 initBgScale;
    private Vector3 initDismissBtnPos;
    /// <summary>
    /// Read by onupdate on every tween step, so changing it takes effect on the next blink frame
    /// without restarting the tween.
    /// </summary>
    bool canAssign;
    public EventHandler ClickGeneralIconHandler;
    public EventHandler ClickDismissBtnHandler;

    /// <summary>
    /// Raises ClickGeneralIconHandler with the row, not the slot, as sender, so listeners learn
    /// SLOT_ID from the sender. With no subscriber the click does nothing.
    /// </summary>
    public void OnGeneralIconClicked()
    {
        Debuger.LogWarning("general icon clicked");

        if (ClickGeneralIconHandler != null)
        {
            ClickGeneralIconHandler(this, EventArgs.Empty);
        }
    }

    public void OnDismissClicked()
    {
        Debuger.LogWarning("dismiss icon clicked");
        if (ClickDismissBtnHandler != null)
        {
            ClickDismissBtnHandler(this, EventArgs.Empty);
        }
    }

    public int SLOT_ID
    {
        get { return slotId;  }
        set { slotId = value;  }
    }

    public GeneralVO GVO
    {
        get { return vo; }
        set { vo = value; }
    }

    /// <summary>
    /// Re-queries GeneralProxy with the same slot-to-race mapping as InitItem. For a slot id
    /// outside 0 to 3, canAssign keeps its old value.
    /// </summary>
    public void UpdateBoader()
    {
        switch (slotId)
        {
            case 0:
                canAssign = GeneralProxy.Instance.GetGeneralByRace(GeneralConsts.SkillType.amazon);
                break;
            case 1:
                canAssign = GeneralProxy.Instance.GetGeneralByRace(GeneralConsts.SkillType.zolmec);
                break;
            case 2:
                canAssign = GeneralProxy.Instance.GetGeneralByRace(GeneralConsts.SkillType.primus);
                break;
            case 3:
                canAssign = GeneralProxy.Instance.GetGeneralByRace(GeneralConsts.SkillType.solarian);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Sets up the row once. Property groups start hidden, so a later AutoLayout call with none of
    /// them activated just restores the cached layout.
    /// </summary>
    public void InitItem(int slotid)
    {
        SLOT_ID = slotid;
        iconInfo.gameObject.SetActive(true);
        dismissBtn.gameObject.SetActive(false);

        foreach (GameObject g in propertygroup)
        {
            g.SetActive(false);
        }

        // Each case sets the header sprite, line sprite, title key and race check together.
        // Example: slot 2 shows gst_primus and resourceline, and canAssign depends on whether a
        // primus general exists.
        switch (slotid)
        {
            case 0:
                raceHeader.spriteName = "gst_amazon";
                arrow.spriteName = "warline";
                raceName.text = PrivetorUtilities.DI18n.T("dialogs.general.assign.generalsofwar");
                canAssign = GeneralProxy.Instance.GetGeneralByRace(GeneralConsts.SkillType.amazon);
                break;
            case 1:
                raceHeader.spriteName = "gst_zolmec";
                arrow.spriteName = "defenseline";
                raceName.text = PrivetorUtilities.DI18n.T("dialogs.general.assign.generalsofdefense");
                canAssign = GeneralProxy.Instance.GetGeneralByRace(GeneralConsts.SkillType.zolmec);
                break;
            case 2:
                raceHeader.spriteName = "gst_primus";
                arrow.spriteName = "resourceline";
                raceName.text = PrivetorUtilities.DI18n.T("dialogs.general.assign.generalsofresource");
                canAssign = GeneralProxy.Instance.GetGeneralByRace(GeneralConsts.SkillType.primus);
                break;
            case 3:
                raceHeader.spriteName = "gst_solarian";
                arrow.spriteName = "trooptrainline";
                raceName.text = PrivetorUtilities.DI18n.T("dialogs.general.assign.generalstroop");
                canAssign = GeneralProxy.Instance.GetGeneralByRace(GeneralConsts.SkillType.solarian);
                break;
            default:
                break;
        }
        // Cached after the property groups are hidden, before any AutoLayout call changes them.
        initBgScale = bg.transform.localScale;
        initDismissBtnPos = dismissBtn.transform.localPosition; 
        // The slot is parented to this row, so it is shown, hidden and destroyed together with it.
        // Its click goes through ClickGeneral and raises the same event as the icon.
        mainSlot = GameObject.Instantiate(mainGeneralSlotTemplate) as UpgradeGeneralSlot;
        mainSlot.lblTitle.gameObject.SetActive(false);
        mainSlot.transform.parent = this.transform;
        mainSlot.transform.localPosition = generalIconPos;
        mainSlot.transform.localScale = generalIconScale;
        mainSlot.ClickGeneralHandler = ClickGeneral;
        StartBlink();
    }

    /// <summary>
    /// Tweens a value from 0 to 0.6 over 0.8 seconds, linear and ping-pong, so it rises and falls
    /// forever. iTween delivers each value by message to the named method on this gameObject, which
    /// is why onupdate can be private.
    /// </summary>
    void StartBlink()
    {
        Hashtable param = new Hashtable();
        param.Add("from", 0.0f);
        param.Add("to", 0.6f);
        param.Add("time", 0.8f);
        param.Add("easetype", iTween.EaseType.linear);
        param.Add("looptype", iTween.LoopType.pingPong);
        param.Add("onstart", "onstart");
        param.Add("onstarttarget", gameObject);
        param.Add("onupdate", "onupdate");
        param.Add("onupdatetarget", gameObject);
        param.Add("oncomplete", "oncomplete");
        param.Add("oncompletetarget", gameObject);
        iTween.ValueTo(gameObject, param);
    }

    /// <summary>
    /// Skipping the write while canAssign is false leaves the border at whatever alpha it last had.
    /// </summary>
    private void onupdate(float value)
    {
        if (canAssign)
        {
            mainSlot.border.alpha = value;
        }
    }

    /// <summary>
    /// The slot's own handler signature passes the slot, but the event is raised with the row as
    /// sender so it matches OnGeneralIconClicked.
    /// </summary>
    void ClickGeneral(UpgradeGeneralSlot mainSlot)
    {
        Debuger.LogWarning("general icon clicked");

        if (ClickGeneralIconHandler != null)
        {
            ClickGeneralIconHandler(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// First restores the cached scale and position so repeated calls do not build on each other.
    /// Then the loop runs from the last group to the first and lays out against the first active
    /// group it finds, the lowest in the list. If no group is active, the restored layout stays.
    /// </summary>
    public virtual void AutoLayout()
    {
        
        bg.transform.localScale = initBgScale;
        dismissBtn.transform.localPosition = initDismissBtnPos;
        for (int i = propertygroup.Count - 1; i >= 0; i--)
		{
            if (propertygroup[i].activeInHierarchy)
            {
                // Bottom edge of the group equals its y minus its BG child's height. Example: a
                // group at y -100 whose BG is 50 high gives -150. The button then goes to -190,
                // and with the background at y 0 its height becomes 0 + 150 + 80 = 230.
                float spriteheight = propertygroup[i].transform.FindChild("BG").localScale.y;
                float showgridheight = propertygroup[i].transform.localPosition.y - spriteheight;
                Vector3 btnpos = dismissBtn.transform.localPosition;
                dismissBtn.transform.localPosition = new Vector3(btnpos.x, showgridheight - 40, btnpos.z);
                Vector3 scale = bg.transform.localScale;
                bg.transform.localScale = new Vector3(scale.x, (float)(bg.transform.localPosition.y - showgridheight + 40 + 40), scale.z);
                break;
            }
		}
    }
	
}
