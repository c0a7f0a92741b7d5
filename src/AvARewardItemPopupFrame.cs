/*
 * Opens one reusable reward popup next to a tapped item cell and keeps it inside DisplayBounds. It
 * closes the popup on the next left click that lands outside the popup's colliders.
 */
using UnityEngine;
using System.Linq;

public class AvARewardItemPopupFrame : MonoBehaviour
{
	public AvARewardItemInfoPanel PopupInstance;
	//bounds of screen
	//used for calculating infoPanel to be 
	public Bounds DisplayBounds;
	
	Collider lastHit;
	
	public void OpenReward(AvARewardItemInfoPanel.ItemVO data , Transform itemCell)
	{
		//close existing reward pupup
		CloseCurrentPopup();
		
		
		// Scale and position are reset before the data is set, so the later bounds measurement is
		// taken from the unmodified popup.
		PopupInstance.transform.localScale = Vector3.one;//to get precise measurement
		PopupInstance.transform.localPosition = Vector3.zero;
		PopupInstance.Data = data;
		//position it
		
		
		PopupInstance.gameObject.SetActive(true);
		SetPopupInstanceLayout(itemCell);
		
	}
	
	private void SetPopupInstanceLayout(Transform itemCell)
	{
		Bounds itemCellBounds = NGUIMath.CalculateRelativeWidgetBounds(transform,itemCell);
		Bounds popupInstanceBounds = NGUIMath.CalculateRelativeWidgetBounds(transform,PopupInstance.transform);
		float halfWidth = popupInstanceBounds.size.x/2;
		// The popup's top centre starts at the cell's bottom centre.
		Vector3 newPosition = new Vector3(itemCellBounds.center.x,itemCellBounds.min.y);
		
		//infoPanel.x coordinate adjustment
		float xPaddindding = 0;
		// The value is negative when the left edge leaves DisplayBounds, otherwise positive when
		// the right edge does. Example: cell x -300, half width 100 and min.x -320 give -80, so
		// the popup starts at -320 and the arrow sits 20 in, still under the cell.
		xPaddindding = Mathf.Min(0,newPosition.x-halfWidth- DisplayBounds.min.x);
		if(xPaddindding ==0)
				xPaddindding = Mathf.Max(0,newPosition.x+halfWidth- DisplayBounds.max.x);
		
		//show arrow on bottom if exceed bottom bounds limit
		if(newPosition.y-popupInstanceBounds.size.y < DisplayBounds.min.y)
		{
			newPosition.y = itemCellBounds.max.y;
			PopupInstance.IsArrowOnBottom = true;
		}
		else
			PopupInstance.IsArrowOnBottom = false;
		
		PopupInstance.transform.localPosition = newPosition + 
			new Vector3(-halfWidth-xPaddindding,0);
		Vector3 arrowPosition = PopupInstance.Arrow.transform.localPosition;
		arrowPosition.x = halfWidth+xPaddindding;
		
		PopupInstance.Arrow.transform.localPosition = arrowPosition;
	}
	
	void Update ()
	{
		ListenForClick();
	}
	
	void ListenForClick ()
	{
		// Runs every frame but acts only on a left-button press while the popup is open.
		if(!HasPopupOpened || !Input.GetMouseButtonDown(0))
			return;
		lastHit = UICamera.lastHit.collider;
		
		bool hadPopupBeenHit =
					PopupInstance.GetComponentsInChildren<Collider>().Contains(lastHit);
		
		
		
		if(!hadPopupBeenHit)
		{
			CloseCurrentPopup();
		}
	}
	
	public bool HasPopupOpened{
		get{return PopupInstance.gameObject.activeSelf;}
	}
	
	public void CloseCurrentPopup ()
	{
		if(HasPopupOpened)
		{
			PopupInstance.gameObject.SetActive(false);
		}
	}
}
