/*
 * Outward API of the assistant general page: the chosen main general, callbacks the owner assigns
 * to pick generals or go back, and request delegates for swapping, removing and unlocking
 * assistant slots. Each request delegate takes an optional callback, which the page uses to update
 * its slots after the owner finishes. Open applies an OpenRequest from Data and starts the border
 * blink. Close drops the data and stops the tween.
 */
using UnityEngine;
using System;

public partial class AssistantGeneralPage {


    /// <summary>
    /// 选择主武将
    /// </summary>
    public GeneralVO SelectMainGeneral
    {
        get
        {
            return mainSlot.GeneralVO;
        }
    }

    public delegate void ClickHandler();

    public ClickHandler backHandler;

    public ClickHandler SelectMainGeneralHandler;

    public ClickHandler SelectSubGeneralHandler;

    /// <summary>
    /// The page fills the callback with the slot change it should make once the request is done, so
    /// the view changes only after the callback runs.
    /// </summary>
    public delegate void OnAssistantGeneralSlotSwap(int id, int slotid, int general_id, Action callback = null);

    public OnAssistantGeneralSlotSwap onAssistantGeneralSlotSwap;
    public delegate void OnAssistantGeneralSlotRemove(int id, int slotid, Action callback = null);

    public OnAssistantGeneralSlotRemove onAssistantGeneralSlotRemove;

    public delegate void OnAssistantGeneralSlotUnLock(string item_name, int id, int slotid, Action callback = null);

    public OnAssistantGeneralSlotUnLock onAssistantGeneralSlotUnLock;

    public object Data
    {
        get
        {
            return data;
        }
        set
        {
            data = value;
        }
    }

    /// <summary>
    /// When clear is set, nothing in the shown code reads it. Open always resets when any data is
    /// present.
    /// </summary>
    public class OpenRequest
    {
        public bool clear;

        public GeneralVO general;
    }

    /// <summary>
    /// With data present the slots are reset first, then refilled from the request's general if
    /// there is one. With no data the previous state stays and only the blink restarts.
    /// </summary>
    public void Open()
    {
        if (data != null)
        {
            ResetUI();
            OpenRequest request = data as OpenRequest;
            if (request.general != null)
            {
                AddMainGeneral(request.general);
            }
        }

        StartBlink();
    }

    /// <summary>
    /// Clearing data means a later Open without new data will not reset the UI. iTween.Stop ends
    /// every tween on this object, including the blink.
    /// </summary>
    public void Close()
    {
        data = null;
        if (gameObject != null)
        {
            iTween.Stop(gameObject);
        }

    }
}
