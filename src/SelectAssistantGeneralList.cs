/*
 * Adds a main general slot and assistant slots to the general selection list. SetMainGeneral
 * copies the main general's assistantGeneralList into assistantSnap_List and builds the slots from
 * it: -1 is locked, 0 is empty and any other value is a general id. Clicking a slot either offers
 * an unlock through an item popup, removes the assigned assistant, or opens the
 * "GENERAL_ASSISTANT" dialog, whose result OnOkClickHandler writes back into the snapshot. Edits
 * change only assistantSnap_List; BeforeOpen rebuilds it from assistantGeneralList.
 */
using PrivetorUtilities;
using System;
using System.Collections.Generic;
using UnityEngine;
public class SelectAssistantGeneralList : SelectGeneralList
{
    /// <summary>
    /// Arguments are the unlock item name, the main general id, the slot index and an optional
    /// callback run after the unlock.
    /// </summary>
    public delegate void OnAssistantGeneralSlotUnLock(string item_name, int id, int slotid, Action callback = null);

    public List<AssistantGeneralSlot> SlotsList;
    public AssistantGeneralSlot mainSlot;
    public GameObject assistant;
    public UILabel lblGeneral;
    public UILabel lblAssistant;
    public UILabel lblNoteamTip;
    public GameObject sprAGBg;
    /// <summary>
    /// Set from outside; the unlock popup's confirm action calls it.
    /// </summary>
    public SelectAssistantGeneralList.OnAssistantGeneralSlotUnLock onAssistantGeneralSlotUnLock;

    private ItemManifestVO itemVO;
    /// <summary>
    /// One popup VO and one argument dictionary are reused for every click; dic is cleared before
    /// each use.
    /// </summary>
    private ItemPopuPanel.ItemVO ite;
    private Dictionary<string, object> dic;
    private int item_use;
	
    protected override void Awake()
    {
        base.Awake();
        lblGeneral.text = DI18n.T("marchpage.lordgeneral.title");
        lblAssistant.text = DI18n.T("dialogs.general.assistant.button");
        lblNoteamTip.text = DI18n.T("assistantgeneral.noteam.tips");
        // The unlock item is looked up once, and its name and icon fill the reusable popup VO.
        itemVO = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName("UnlockGeneral");
        ite = new ItemPopuPanel.ItemVO();
        ite.id = itemVO.name;
        ite.icon = itemVO.icon;
        dic = new Dictionary<string, object>();
    }

    public override void CreateGeneralList(Dictionary<int, GeneralVO> generals, string type)
    {
        base.CreateGeneralList(generals, type);
        // With no generals the assistant section is hidden; otherwise the first general becomes
        // the main one.
        if (generallists.Count == 0)
        {
            assistant.SetActive(false);
        }
        else
        {
            SetMainGeneral(generallists[0]);
            for (int i = 0;i < SlotsList.Count;i ++)
            {
                // Each slot's Index is its position in SlotsList, which is also its position in
                // assistantSnap_List.
                SlotsList[i].Index = i;
                SlotsList[i].ClickGeneralHandler = new Action<AssistantGeneralSlot>(ClickSubGeneral);
            }
        }
    }

    /// <summary>
    /// The first num slots are shown and the rest hidden: num 2 with three slots shows two. Zero
    /// hides the background and shows the no-team tip.
    /// </summary>
    void ChangeAssistantNum(int num = 2)
    {
        sprAGBg.SetActive(num != 0);
        lblNoteamTip.gameObject.SetActive(num == 0);
        for (int i = 0; i < SlotsList.Count; i++)
        {
            if (i < num)
            {
                SlotsList[i].gameObject.SetActive(true);
            }
            else
            {
                SlotsList[i].gameObject.SetActive(false);
            }
        }
    }

    void OnOpenAssistantGeneral(AssistantGeneralPanelMediator.AssistantGeneralData data)
    {
        DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        dialogsProxy.OpenDialog("GENERAL_ASSISTANT", data, false);
    }

    void ClickSubGeneral(AssistantGeneralSlot subSlot)
    {
        // Clicks do nothing without a main general or when it cannot take assistants.
        if (mainSlot.GeneralVO == null || mainSlot.GeneralVO.IsNotCapacitateAssistant)
        {
            return;
        }

        if (subSlot.canLock)
        {
            dic.Clear();
            ite.count = PlayerProxy.Instance.PlayerVO.GetItemQuantity(itemVO.name);
            // The item count comes from the quality 3 or quality 4 table for this slot; other
            // qualities leave dic empty and item_use unchanged.
            if (mainSlot.GeneralVO.quality == 3)
            {
                item_use = GeneralProxy.unlock_slot_item3[subSlot.Index];
                dic.Add("number", item_use);
            }
            else if (mainSlot.GeneralVO.quality == 4)
            {
                item_use = GeneralProxy.unlock_slot_item4[subSlot.Index];
                dic.Add("number", item_use);
            }
            // The unlock request is held until the popup is confirmed; its callback clears the
            // slot, which shows it as empty.
            Action requestData = delegate
            {
                onAssistantGeneralSlotUnLock(itemVO.name, mainSlot.GeneralVO.id, subSlot.Index, delegate
                {
                    subSlot.ClearData();
                });
            };
            ite.name = DI18n.T("assistantgeneral.unlock.description", dic);
            subSlot.SetClickParam(GetItemPopuBounds(), ite, subSlot.transform, requestData);
            // The popup is shown through a notification carrying the request the slot stored in
            // SetClickParam.
            ApplicationFacade.Instance.SendNotification("item_popu_show", subSlot.requestData);
            return;
        }
        else if (subSlot.GeneralVO != null)
        {
            // Removing an assistant marks the snapshot entry 0 (empty); the table is reloaded so
            // its rows show the change.
            mainSlot.GeneralVO.assistantSnap_List[subSlot.Index] = 0;
            subSlot.ClearData();
            tableView.ReloadData();
        }
        else
        {
            // An empty slot opens the assistant dialog with the general list, the main general,
            // this slot's index and OnOkClickHandler as the callback.
            OnOpenAssistantGeneral(new AssistantGeneralPanelMediator.AssistantGeneralData(generallists, mainSlot.GeneralVO, subSlot.Index, new EventHandler<ListItem.ItemEventArgs>(OnOkClickHandler)));
        }
    }

    protected override void OnClickHandler(UI_GeneralVO vo)
    {
        base.OnClickHandler(vo);
    }

    public void AddSubGenerals(GeneralVO selectList, int index, bool isshow = false)
    {
        SlotsList[index].SetData(selectList, isshow);
    }

    protected override void SetMainGeneral(UI_GeneralVO UIGeneral)
    {
        base.SetMainGeneral(UIGeneral);
        // A null general returns without touching the slots; a general that cannot take assistants
        // shows no slots and leaves the snapshot as it was.
        if (UIGeneral.vo != null)
        {
            mainSlot.SetData(UIGeneral.vo, false);
            if (mainSlot.GeneralVO.IsNotCapacitateAssistant)
            {
                ChangeAssistantNum(0);
                return;
            }
        }
        else
            return;

        // Rebuilding the snapshot drops any edits made since the last copy.
        mainSlot.GeneralVO.assistantSnap_List.Clear();
        for (int i = 0; i < mainSlot.GeneralVO.assistantGeneralList.Count; i++)
        {
            mainSlot.GeneralVO.assistantSnap_List.Add(mainSlot.GeneralVO.assistantGeneralList[i]);
        }

        // One slot is shown per snapshot entry, so SlotsList must be at least as long as the
        // snapshot for the indexing below.
        ChangeAssistantNum(mainSlot.GeneralVO.assistantSnap_List.Count);
        for (int i = 0; i < mainSlot.GeneralVO.assistantSnap_List.Count; i++)
        {
            switch (mainSlot.GeneralVO.assistantSnap_List[i])
            {
                case -1:
                    SlotsList[i].LockData();
                    break;
                case 0:
                    SlotsList[i].ClearData();
                    break;
                default:
					GeneralVO assistantVO = GeneralProxy.Instance.GetGeneralById(mainSlot.GeneralVO.assistantSnap_List[i]);
					// The slot is marked busy when the assistant is marched or busy in AvA.
					AddSubGenerals(assistantVO,i, (assistantVO.is_marched || IsGeneralBusyInAvA(assistantVO.id)));
                    break;
            }
        }
    }

    void OnOkClickHandler(object sender, ListItem.ItemEventArgs e)
    {
        // e.quantity carries the slot index; a body that is not a GeneralVO only closes the
        // dialog.
        GeneralVO vo = e.body as GeneralVO;
        if (vo != null)
        {
            AddSubGenerals(vo, e.quantity);
            mainSlot.GeneralVO.assistantSnap_List[e.quantity] = vo.id;
            tableView.ReloadData();
            (ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy).CloseDialogByID("GENERAL_ASSISTANT");
        }
        else
        {
            (ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy).CloseDialogByID("GENERAL_ASSISTANT");
        }
    }

    #region 计算元素移动位置
    public Bounds GetItemPopuBounds()
    {
        // The popup bounds are this list's bounds moved into the item popup frame's space.
        var v1 = PrivetorUtilities.Utils.LocalPositionRelativeToTarget(transform.parent, MainContainer.Instance.itemPopuFrame.transform);
        var result = NGUIMath.CalculateRelativeWidgetBounds(transform.parent, transform);
        result.center -= v1;
        result.center = new Vector3(result.center.x, -500f, result.center.z);//ngui 坐标系改变 以前无		
        return result;
    }
    #endregion

    public override void BeforeOpen()
    {
        base.BeforeOpen();
        // Re-selecting the current main general rebuilds the snapshot from assistantGeneralList,
        // dropping edits not saved elsewhere.
        SetMainGeneral(new UI_GeneralVO(mainSlot.GeneralVO));
        tableView.ReloadData();
    }
}
