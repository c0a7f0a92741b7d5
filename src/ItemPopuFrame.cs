/*
 * Shows an item popup anchored to a cell and hides it on a click outside the popup. OpenReward
 * fills the popup and shows the claim button only when a claim callback is given. A claim click
 * runs that callback and then hides the frame, after which the popup is positioned. While the
 * frame is active, Update tests each left mouse press against the popup's colliders. Closing only
 * deactivates the frame, so the same popup instance is reused.
 */
using UnityEngine;
using System.Linq;
using System;
public class ItemPopuFrame : MonoBehaviour
{
    public ItemPopuPanel PopupInstance;

    public Action onCloseAction;

    public Bounds DisplayBounds;

    private Collider lastHit;

    public void OpenReward (ItemPopuPanel.ItemVO data, Transform dayCell, Action onClaim = null)
    {
        CloseCurrentPopup();
        gameObject.SetActive(true);
        PopupInstance.transform.localScale = Vector3.one;
        PopupInstance.transform.localPosition = Vector3.zero;
        // Assigning Data makes the panel show its claim button, so SetButton must run after it to
        // hide the button when onClaim is null.
        PopupInstance.Data = data;
        PopupInstance.gameObject.SetActive(true);
        PopupInstance.SetButton(onClaim != null);
        PopupInstance.ClaimButtonClicked = () =>
        {
            if(onClaim != null) 
            {
                onClaim();
            }
            CloseCurrentPopup();
        };

        SetPopupInstanceLayout(dayCell);
    }

    private void SetPopupInstanceLayout(Transform dayCell)
    {
        Bounds dayBounds = NGUIMath.CalculateRelativeWidgetBounds (transform, dayCell, false);
        Bounds popupBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, PopupInstance.transform, false);

        float popupHalfWidth = popupBounds.size.x / 2;
        Vector3 popupSuggestedCenter = new Vector3 (dayBounds.center.x, dayBounds.min.y);

        float offset = 0;
        // A negative offset means the popup would cross DisplayBounds' left edge, and a positive
        // one means it would cross the right edge. Example: center x 50, half width 100, left edge
        // 0 gives offset -50.
        offset = Mathf.Min(0, popupSuggestedCenter.x - popupHalfWidth - DisplayBounds.min.x);
        if(offset == 0)
            offset = Mathf.Max(0, popupSuggestedCenter.x + popupHalfWidth - DisplayBounds.max.x);

        // If hanging below the cell would take the popup under DisplayBounds, it is anchored to
        // the cell's top instead and the arrow flips to the bottom.
        if (popupSuggestedCenter.y - popupBounds.size.y < DisplayBounds.min.y)
        {
            popupSuggestedCenter.y = dayBounds.max.y;
            PopupInstance.IsArrowOnBottom = true;
        }
        else
        {
            PopupInstance.IsArrowOnBottom = false;
        }

        // Continuing the example: the popup goes to x 0 and its arrow to x 50, so the arrow stays
        // under the cell center while the popup is shifted inside the bounds.
        PopupInstance.transform.localPosition = popupSuggestedCenter + new Vector3(-popupHalfWidth - offset, 0, 0);

        Vector3 arrowPosition = PopupInstance.Arrow.transform.localPosition;
        arrowPosition.x = popupHalfWidth + offset;
        PopupInstance.Arrow.transform.localPosition = arrowPosition;
    }

	// Update is called once per frame
	void Update ()
    {
        ListenForClick();
	}

    private void ListenForClick()
    {
        if (!Input.GetMouseButtonDown(0))
            return;

        // A press whose collider is not one of the popup's own, including a press that hit
        // nothing, closes the frame.
        lastHit = UICamera.lastHit.collider;

        Collider[] subColliders = PopupInstance.GetComponentsInChildren<Collider>();
        if(!subColliders.Contains(lastHit))
        {
            CloseCurrentPopup();
        }
    }

    private void CloseCurrentPopup()
    {
        gameObject.SetActive(false);
    }
}
