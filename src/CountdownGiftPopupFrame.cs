/*
 * Shows a single reusable info popup next to a tapped reward cell and closes it on any click
 * outside it. OpenReward resets and fills the popup, then places it below the cell. If the popup
 * would leave DisplayBounds at the bottom, it goes above the cell instead, and it is shifted
 * sideways to stay within the bounds. DisplayBounds comes from
 * CountdownGiftDialog.InitPopupFrameBounds and should be set before popups open.
 */
using System.Linq;
using UnityEngine;


public class CountdownGiftPopupFrame : MonoBehaviour
{
    public CountdownGiftInfoPanel PopupInstance;
    public Bounds DisplayBounds;

    Collider lastHit;


    public void OpenReward(CountdownGiftInfoPanel.ItemVO data, Transform dayCell)
    {
        CloseCurrentPopup();
        PopupInstance.transform.localScale = Vector3.one;
        PopupInstance.transform.localPosition = Vector3.zero;
        PopupInstance.Data = data;
        PopupInstance.gameObject.SetActive(true);
        SetPopupInstanceLayout(dayCell);
    }

    void SetPopupInstanceLayout(Transform dayCell)
    {
        Bounds dayCellBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, dayCell);
        Bounds popupBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, 
                                                                    PopupInstance.transform);
        var halfWidth = popupBounds.size.x / 2;
        var destRect = new Vector3(dayCellBounds.center.x, dayCellBounds.min.y);
        
        // overflow is negative when the popup's left edge would pass DisplayBounds.min.x and
        // positive when its right edge would pass max.x; the left case is checked first. Example:
        // halfWidth 50, cell centre x 20 and min.x 0 give overflow -30, so the popup's left edge
        // sits at 0 and the arrow at x 20, still under the cell centre.
        float overflow = 0;
        overflow = Mathf.Min(0, destRect.x - halfWidth - DisplayBounds.min.x);
        if (overflow == 0)
        {
            overflow = Mathf.Max(0, destRect.x + halfWidth - DisplayBounds.max.x);
        }
        
        // If hanging below the cell would cross the bottom of DisplayBounds, the popup is anchored
        // to the cell's top instead.
        if (destRect.y - popupBounds.size.y < DisplayBounds.min.y)
        {//bottom must be outof screen
            destRect.y = dayCellBounds.max.y;
            PopupInstance.IsArrowOnBottom = true;
        }
        else
        {
            PopupInstance.IsArrowOnBottom = false;
        }
        
        PopupInstance.transform.localPosition = destRect + new Vector3(-halfWidth - overflow , 0);

        var arrowPos = PopupInstance.Arrow.transform.localPosition;
        arrowPos.x = halfWidth + overflow;
        PopupInstance.Arrow.transform.localPosition = arrowPos;
    }

    void Update()
    {
        ListenForClick();
    }

    void ListenForClick()
    {
        // Only left-button presses while the popup is open count; clicks on the popup's own
        // colliders keep it open.
        if (!HasPopupOpened || !Input.GetMouseButtonDown(0))
            return;

       

        lastHit = UICamera.lastHit.collider;

        if (!PopupInstance.GetComponentsInChildren<Collider>().Contains(lastHit))
            CloseCurrentPopup();
    }

    public bool HasPopupOpened { get { return PopupInstance.gameObject.activeSelf;} }

    public void CloseCurrentPopup()
    {
        if (HasPopupOpened)
            PopupInstance.gameObject.SetActive(false);
    }
}
