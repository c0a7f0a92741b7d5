/*
 * A screen for assigning up to four assistant generals to a chosen main general. StartUpgrade must
 * run first: it builds the main slot and the SLOT_COUNT sub slots from templates and sets the
 * unlock-item texts. Picking a main general fills the sub slots from its assistantGeneralList,
 * where -1 marks a locked slot, 0 an empty one and any other value a general id. Sub-slot clicks
 * choose between showing unlock costs, removing an assistant or asking the owner for a new one.
 * Server-side changes go through the delegates, and the slots change only in their callbacks. A
 * looping tween blinks the borders of whichever slots still need a general.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public partial class AssistantGeneralPage : MonoBehaviour, IUIPage
{

    public UpgradeGeneralSlot mainGeneralSlotTemplate;
    public UpgradeGeneralSlot subGeneralSlotTemplate;

    public GameObject mainSlotGroup;

    public GameObject[] subSlotGroups;
    /// <summary>
    /// Created in StartUpgrade. ResetUI, onupdate and AddMainGeneral dereference it, so
    /// StartUpgrade has to run before them.
    /// </summary>
    private UpgradeGeneralSlot mainSlot;
    private List<UpgradeGeneralSlot> subSlots;
    public int autoSelectNum = -1;
    #region IUIPage implementation

    private object data;

    public event System.EventHandler OpeningComplete;

    public event System.EventHandler ClosingComplete;

    public event System.EventHandler GoBack;
    public LoadTexture icon;
    public UILabel desc;
    public UILabel ownedLabel;
    public UILabel title;
    public UILabel discription;
    public UILabel status;

    public UILabel btnUnLockLabel;
    public GameObject btnUnLock;
    public GameObject unLockItem;
    private ItemManifestVO itemVO;

    void GoBackHome()
    {
        backHandler();
    }
    #endregion
    /// <summary>
    /// Set by ClickSubGeneral and read later by AddSubGenerals, which takes its index for swaps,
    /// and by OnUnlockClick.
    /// </summary>
    private UpgradeGeneralSlot currnetSlot;
    private int SLOT_COUNT = 4;
    /// <summary>
    /// subSlotGroups needs at least SLOT_COUNT entries, one parent per sub slot. Each slot's Index
    /// matches its position in subSlots, which is the slot id sent in every request.
    /// </summary>
    public void StartUpgrade()
    {
        discription.text = PrivetorUtilities.DI18n.T("assistantgeneral.buff.description");
        status.text = PrivetorUtilities.DI18n.T("assistantgeneral.nolord.description");
        btnUnLockLabel.text = PrivetorUtilities.DI18n.T("dialogs.troopuggrade.unlockbtn");
        // The manifest entry named UnlockGeneral supplies the icon, title, description and the
        // item name used for the owned count and unlock requests.
        itemVO = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName("UnlockGeneral");
        ownedLabel.text = PrivetorUtilities.DI18n.T("common.owned") + ": " + PlayerProxy.Instance.PlayerVO.GetItemQuantity(itemVO.name);
        icon.spriteName = itemVO.icon;
        title.text = itemVO.title;
        desc.text = itemVO.desc;
        subSlots = new List<UpgradeGeneralSlot>();
        mainSlot = GameObject.Instantiate(mainGeneralSlotTemplate) as UpgradeGeneralSlot;
        mainSlot.name = "small";
        mainSlot.transform.parent = mainSlotGroup.transform;
        mainSlot.transform.localPosition = new Vector3(0, 0, -0.5f);
        mainSlot.transform.localScale = new Vector3(1, 1, 1);
        mainSlot.ClickGeneralHandler = ClickGeneral;
        mainSlot.lblTitle.text = PrivetorUtilities.DI18n.T("dialogs.general.upgrade.basegeneral");
        for (int i = 0; i < SLOT_COUNT; i++)
        {
            UpgradeGeneralSlot subSlot = GameObject.Instantiate(subGeneralSlotTemplate) as UpgradeGeneralSlot;
            subSlot.name = "small";
            subSlot.transform.parent = subSlotGroups[i].transform;
            subSlot.transform.localPosition = new Vector3(0, 0, 0.5f);
            subSlot.transform.localScale = new Vector3(1, 1, 1);
            subSlot.ClickGeneralHandler = ClickSubGeneral;
            subSlot.lblTitle.gameObject.SetActive(false);
            subSlot.Index = i;
            subSlots.Add(subSlot);
        }
        ChangeAssistantNum();
        btnUnLock.SetActive(false);
    }
    #region border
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
    /// Shows the first num sub slots and hides the rest. The default of 2 is the layout shown
    /// before any main general is chosen. A num above the slot count shows all of them, and 0 hides
    /// all.
    /// </summary>
    private void ChangeAssistantNum(int num = 2)
    {
        for (int i = 0; i < subSlots.Count; i++)
        {
            if (i < num)
            {
                subSlots[i].gameObject.SetActive(true);
            }else{
                subSlots[i].gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// While no main general is set, only the main border blinks. After that, every sub slot
    /// without a general blinks, including locked and hidden ones, since those have no general
    /// either.
    /// </summary>
    private void onupdate(float value)
    {
        if (mainSlot.GeneralVO == null)
        {
            mainSlot.border.alpha = value;
        }
        else {
            for (int i = 0; i < SLOT_COUNT; i++)
            {
                if (subSlots[i].GeneralVO == null)
                {
                    subSlots[i].border.alpha = value;
                }
            }
        }
    }
    #endregion
    /// <summary>
    /// Shows as many sub slots as the list has entries. Each entry indexes into subSlots, so the
    /// list must hold at most SLOT_COUNT entries. Generals marked as unable to take assistants hide
    /// every sub slot and skip the rest.
    /// </summary>
    public void AddMainGeneral(GeneralVO vo)
    {
        mainSlot.SetData(vo, true);
        btnUnLock.SetActive(false);
        status.text = PrivetorUtilities.DI18n.T("assistantgeneral.noassistant.description");
        if (mainSlot.vo.IsNotCapacitateAssistant)
        {
            ChangeAssistantNum(0);
            return;
        }
        ChangeAssistantNum(mainSlot.vo.assistantGeneralList.Count);
        for (int i = 0; i < mainSlot.vo.assistantGeneralList.Count; i++)
        {
            switch (mainSlot.vo.assistantGeneralList[i])
            {
                case -1:
                    subSlots[i].LockData();
                    break;
                case 0:
                    subSlots[i].ClearData();
                    break;
                default:
                    // An id that GeneralProxy cannot resolve is removed through the owner, and the
                    // slot is cleared only when that request calls back.
                    GeneralVO assistant = GeneralProxy.Instance.GetGeneralById(mainSlot.vo.assistantGeneralList[i]);
                    if (assistant != null)
                    {
                        AddSubGenerals(assistant, i);
                    }
                    else {
                        // The copy matters because a lambda capturing the for variable i would see
                        // its final value by the time the callback runs.
                        int removeIndex = i;
                        onAssistantGeneralSlotRemove(mainSlot.GeneralVO.id, removeIndex, () =>
                        {
                            subSlots[removeIndex].ClearData();
                        });
                    }
                    break;
            }
        }
        // No -1 entries means every slot is unlocked, so the unlock item section is hidden.
        if (!mainSlot.vo.assistantGeneralList.Contains(-1))
        {
            status.text = PrivetorUtilities.DI18n.T("assistantgeneral.unlockall.description");
            unLockItem.SetActive(false);
        }
        else {
            unLockItem.SetActive(true);
        }
    }
    /// <summary>
    /// The parameter shadows the field and is unused. The click just asks the owner to pick a main
    /// general.
    /// </summary>
    private void ClickGeneral(UpgradeGeneralSlot mainSlot)
    {
        autoSelectNum = -1;
        SelectMainGeneralHandler();
    }
    /// <summary>
    /// An index of -1 is the user-choice path: the target slot is the last one clicked, and the
    /// view changes only after the swap callback runs. The callback also copies the main general's
    /// arena and defense flags onto the assistant. A given index is the loading path from
    /// AddMainGeneral and sets the slot directly with no request.
    /// </summary>
    public void AddSubGenerals(GeneralVO selectGeneral, int index = -1)
    {
        if (index == -1)
        {
            int swapIndex = currnetSlot.Index;
            onAssistantGeneralSlotSwap(mainSlot.GeneralVO.id, swapIndex, selectGeneral.id, () =>
            {
                subSlots[swapIndex].SetData(selectGeneral, false);
				subSlots[swapIndex].GeneralVO.is_arena = mainSlot.GeneralVO.is_arena;
				subSlots[swapIndex].GeneralVO.is_defense = mainSlot.GeneralVO.is_defense;                
            });
			
			
        }
        else
        {
            subSlots[index].SetData(selectGeneral, false);
			
        }
        
    }
    /// <summary>
    /// Does nothing until a main general is set. Otherwise it marks only the clicked slot as
    /// selected, then takes one of three paths: a slot that cannot be clicked shows its unlock
    /// cost, an occupied slot has its assistant removed, and an empty slot asks the owner to choose
    /// one.
    /// </summary>
    private void ClickSubGeneral(UpgradeGeneralSlot subSlot)
    {
        if (mainSlot.GeneralVO != null)
        {
            currnetSlot = subSlot;
            foreach (UpgradeGeneralSlot slot in subSlots)
            {
                if (slot == subSlot)
                {
                    slot.SetSelected(true);
                }
                else {
                    slot.SetSelected(false);
                }
            }
            
            if (!subSlot.canClick)
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();

                // The unlock cost comes from a per-quality table indexed by slot. For qualities
                // other than 3 and 4 no number is added, and the text is formatted without it.
                if (mainSlot.GeneralVO.quality == 3)
                {
                    dic.Add("number", GeneralProxy.unlock_slot_item3[subSlot.Index]);
                }
                else if (mainSlot.GeneralVO.quality == 4)
                {
                    dic.Add("number", GeneralProxy.unlock_slot_item4[subSlot.Index]);
                }
                
                status.text = PrivetorUtilities.DI18n.T("assistantgeneral.unlock.description",dic);
                btnUnLock.SetActive(true);
            }
            else
            {
                btnUnLock.SetActive(false);
                if (subSlot.GeneralVO != null)
                {
                    onAssistantGeneralSlotRemove(mainSlot.GeneralVO.id, subSlot.Index, () =>
                    {
                        subSlot.ClearData();
                        status.text = string.Empty;
						
                    });
					
                }
                else
                {
                    if (!mainSlot.vo.assistantGeneralList.Contains(-1))
                    {
                        status.text = PrivetorUtilities.DI18n.T("assistantgeneral.unlockall.description");
                    }
                    else
                    {
                        status.text = PrivetorUtilities.DI18n.T("assistantgeneral.noassistant.description");
                    }

                    // The owner is expected to answer with AddSubGenerals(general), whose default
                    // index takes the swap path into currnetSlot.
                    SelectSubGeneralHandler();
                }
            }
        }
    }

    /// <summary>
    /// Acts only on a selected slot that still cannot be clicked. The callback clears the slot to
    /// the empty state, refreshes the owned count and shows a toast with the same per-quality cost
    /// as ClickSubGeneral.
    /// </summary>
    void OnUnlockClick()
    {
        
        if (currnetSlot != null)
        {
            if (!currnetSlot.canClick)
            {
                onAssistantGeneralSlotUnLock(itemVO.name, mainSlot.GeneralVO.id, currnetSlot.Index, () =>
                {
                    currnetSlot.ClearData();
                    ownedLabel.text = PrivetorUtilities.DI18n.T("common.owned") + ": " + PlayerProxy.Instance.PlayerVO.GetItemQuantity(itemVO.name);
                    
                    Dictionary<string, object> dic = new Dictionary<string, object>();

                    if (mainSlot.GeneralVO.quality == 3)
                    {
                        dic.Add("number", GeneralProxy.unlock_slot_item3[currnetSlot.Index]);
                    }
                    else if (mainSlot.GeneralVO.quality == 4)
                    {
                        dic.Add("number", GeneralProxy.unlock_slot_item4[currnetSlot.Index]);
                    }
                    ToasterProxy.Instance.ShowMessage(PrivetorUtilities.DI18n.T("assistantgeneral.unlock.toaster",dic), "toaster_i");
                    btnUnLock.SetActive(false);
                    status.text = PrivetorUtilities.DI18n.T("assistantgeneral.noassistant.description");
                    // This reads the main general's list. The unlock-all state appears only if
                    // that list no longer holds -1 by the time the callback runs.
                    if (!mainSlot.vo.assistantGeneralList.Contains(-1))
                    {
                        status.text = PrivetorUtilities.DI18n.T("assistantgeneral.unlockall.description");
                        unLockItem.SetActive(false);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Returns to the no-main-general state: selection and autoSelectNum cleared, the default two
    /// sub slots shown and every sub slot locked until a main general fills them.
    /// </summary>
    public void ResetUI()
    {
        autoSelectNum = -1;
        currnetSlot = null;
        mainSlot.ClearData();
        ChangeAssistantNum();
        btnUnLock.SetActive(false);
        status.text = PrivetorUtilities.DI18n.T("assistantgeneral.nolord.description");
        foreach (UpgradeGeneralSlot    slot in subSlots)
        {
            slot.LockData();
        }
    }
}
