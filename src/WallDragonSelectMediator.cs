/*
 * Drives a dialog where the player arranges dragons into defensive wall slots by dragging one slot
 * onto another. The content component reports each slot through addSlotHandler, which fills
 * slotMap. RequestFormation then fetches the saved formation and fills those slots with dragon
 * type and level. DragItem starts a drag by putting a copy of the item on the cursor. DropItem
 * either swaps the two slots through ReplaceSlot or slides the copy back. _bDrag blocks a second
 * drag until the current one ends, and the save handler sends the formation to the proxy.
 */
using PrivetorUtilities;
using PureMVC.Interfaces;
using System;
using System.Collections.Generic;
using UnityEngine;
using job;

public class WallDragonSelectMediator : DialogMediator<WallDragonSelectDetail>
{
    public new const string NAME = "wallDragonSelectPanel";

    /// <summary>
    /// True from the start of a drag until a swap succeeds or the slide-back animation finishes, so
    /// only one drag runs at a time.
    /// </summary>
    private bool _bDrag = false;

    private DragonKeepProxy _dragonKeepProxy;
    /// <summary>
    /// Looked up from the facade on first access and cached afterwards.
    /// </summary>
    public DragonKeepProxy DragonKeepProxy
    {
        get
        {
            if (_dragonKeepProxy == null)
            {
                _dragonKeepProxy = Facade.RetrieveProxy("DragonKeepProxy") as DragonKeepProxy;
            }
            return _dragonKeepProxy;
        }
    }

    /// <summary>
    /// Keyed by slot id. RequestFormation reads keys 0 to Count-1, so ids must be contiguous from
    /// zero.
    /// </summary>
    public Dictionary<int, Transform> slotMap = new Dictionary<int, Transform>();
    /// <summary>
    /// Set by DropItem just before a slide-back, and read by the slide-back completion handler to
    /// un-gray the source slot.
    /// </summary>
    private int _currentDragItem = -1;

    public WallDragonSelectMediator() : base(NAME, "wallDialog") { }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);

        DragonKeepProxy proxy = DragonKeepProxy;

        DialogContentComponent.addSlotHandler += (int slotId, Transform dragonItem) =>
        {
            // Dictionary.Add throws on a repeated slot id, so each slot must be reported once.
            slotMap.Add(slotId, dragonItem);
        };

        DialogContentComponent.saveHandler += () =>
        {
            if (proxy != null)
            {
                proxy.SaveFormation(() =>
                {
                     ToasterProxy toaster = Facade.RetrieveProxy("toaster") as ToasterProxy;
					toaster.ShowMessage(DI18n.T("toaster.defensewallsave"), "toaster_i", false);
                });
            }
        };

        DialogContentComponent.slidebackCompleteHandler += () =>
        {
                // Relies on DropItem having set _currentDragItem to the dragged slot's index
                // before it started the slide.
                slotMap[_currentDragItem].gameObject.GetComponent<WallDragonSelectItem>().IsGray = false;
                _bDrag = false;
        };

        // The slots must be registered here before RequestFormation's callback walks slotMap.
        DialogContentComponent.InitUI(DragonConstants.DRAGONS.Count);

        RequestFormation(DragonConstants.DRAGONS.Count);
    }

    /// <summary>
    /// Marks a slot valid only when its index is below both dragonCount and the length of the saved
    /// formation. For example, with 5 slots, dragonCount 4 and 3 formation entries, slots 0 to 2
    /// are valid and slots 3 and 4 are not. A valid slot with an empty entry is shown as empty.
    /// </summary>
    public void RequestFormation(int dragonCount)
    {
        DragonKeepProxy proxy = DragonKeepProxy;
        if (proxy != null)
        {
            Action requestComplete = () =>
            {
                DragonProxy dragonProxy = Facade.RetrieveProxy("DragonProxy") as DragonProxy;
                List<string> dragons = proxy.FormationVO.formation;

                for (int i = 0; i < slotMap.Count; ++i)
                {
                    WallDragonSelectItem item = slotMap[i].GetComponent<WallDragonSelectItem>();
                    if (item == null)
                        continue;
                    if (i < dragonCount && i < dragons.Count)
                    {
                        item.IsValid = true;
                        // Handlers are removed before being added, so repeated requests
                        // leave each handler attached once.
                        item.OnDragHandler -= DragItem;
                        item.OnDropHandler -= DropItem;
                        item.OnDragHandler += DragItem;
                        item.OnDropHandler += DropItem;

                        string currentDragonType = dragons[i];
                        if (!String.IsNullOrEmpty(currentDragonType))
                        {
                            item.IsEmpty = false;
                            // The level is read from DragonProxy, and the type is stored in lower
                            // case.
                            item.Level = dragonProxy.DragonLevel(currentDragonType).ToString();
                            item.DragonType = currentDragonType.ToLower();
                        }
                        else
                        {
                            item.IsEmpty = true;
                        }
                    }
                    else
                    {
                        item.IsValid = false;
                    }
                }
            };
            proxy.RequestFormation(requestComplete);
        }
    }

    /// <summary>
    /// Ignores the drag when another drag is active or the item is invalid, empty or already a
    /// cursor copy. Otherwise it puts a highlighted copy on the cursor and grays the source slot.
    /// </summary>
    private void DragItem(object obj, EventArgs args)
    {
        if (_bDrag)
            return;
        WallDragonSelectItem selectItem = obj as WallDragonSelectItem;
        if (selectItem.IsDragging || !selectItem.IsValid || selectItem.IsEmpty)
        {
            return;
        }

        WallDragonSelectItem itemCopy = GameObject.Instantiate(selectItem) as WallDragonSelectItem;
        itemCopy.IsDragging = true;
        itemCopy.IsHighLight = true;
        itemCopy.AdjustIconForCursor();
        KbUICursor.SetCursor(itemCopy.gameObject);
        // With its collider gone, the cursor copy cannot be the object hit by the raycast in
        // DropItem.
        GameObject.Destroy(itemCopy.GetComponent<BoxCollider>());
        selectItem.IsGray = true;
        _bDrag = true;
    }

    /// <summary>
    /// Raycasts at the first touch position. If it hits another valid slot, the two slots swap and
    /// the drag ends at once. If not, the cursor copy slides back to the source slot, and _bDrag is
    /// cleared later by the slide-back completion handler. The cursor is cleared in both cases.
    /// </summary>
    private void DropItem(object obj, EventArgs args)
    {
        if (!_bDrag)
            return;

        RaycastHit hit;
        UICamera.Raycast(WrapInput.GetTouchPosition(0), out hit);
        bool bReplaceSuccess = false;
        if (hit.collider != null)
        {
            WallDragonSelectItem dropItem = hit.collider.GetComponent<WallDragonSelectItem>();
            WallDragonSelectItem dragItem = obj as WallDragonSelectItem;

            if (dropItem != null && dragItem != null && !dropItem.IsDragging && !dragItem.IsDragging
                && dropItem.IsValid && dragItem.IsValid)
            {
                dragItem.IsGray = false;
                this.ReplaceSlot(dropItem, dragItem);
                bReplaceSuccess = true;
                _bDrag = false;
            }
        }
        if (!bReplaceSuccess && KbUICursor.GetCursorRoot().transform.childCount > 0)
        {
            WallDragonSelectItem cursorItem = KbUICursor.GetCursorRoot().transform.GetChild(0).GetComponent<WallDragonSelectItem>();
            WallDragonSelectItem dragItem = obj as WallDragonSelectItem;
            if (cursorItem != null && dragItem != null)
            {
                _currentDragItem = dragItem.Index;
                DialogContentComponent.SlideItemBackSlot(cursorItem, KbUICursor.GetTransform().position, dragItem.transform.position);
            }
        }

        KbUICursor.ClearCursor();
    }

    /// <summary>
    /// Swaps type, level and empty state between the two slots, then asks the proxy to swap the
    /// same two indexes in the stored formation.
    /// </summary>
    private void ReplaceSlot(WallDragonSelectItem item1, WallDragonSelectItem item2)
    {
        string dragonType = item1.DragonType;
        string level = item1.Level;
        bool empty = item1.IsEmpty;
        item1.DragonType = item2.DragonType;
        item1.Level = item2.Level;
        item1.IsEmpty = item2.IsEmpty;

        item2.DragonType = dragonType;
        item2.Level = level;
        item2.IsEmpty = empty;

        DragonKeepProxy.ReplaceFormation(item1.Index, item2.Index);
    }
}
