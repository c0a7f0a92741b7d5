/*
 * Shows the dragon's food list as a table view and lets the player drag a food onto a drop
 * container to feed the dragon. The table asks NumOfRows and ItemForRowAtIndexPath for its rows,
 * and each created row reports drag and drop here. Dragging moves a translucent copy of the row
 * with the touch. Dropping on a DragDropContainer passes the food to FeedToDragonHandler with a
 * callback. While a feed is pending, isEnabled is false and every row is greyed and locked until
 * the callback reports failure or UpdateFoodStatus runs. The copy is then tweened back to its row
 * and destroyed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DragonFeed : MonoBehaviour {
	[AutoBind]
	public UIImageButton btnFood;
	[AutoBind]
	public TableView feedList;
	[AutoBind]
	public UILabel lblNoFood;
	
	public DragonFeedFTEAni fteAni;
	
	public GameObject dragonHurtGroup;
	public UILabel lblDragonHurtTip;
	
	public DragonFeedItem itemTemplate;
	public EventHandler ClickFoodHandler;
	public FeedToDragonDelegate FeedToDragonHandler;
	
	private	List<DragonFoodVO>	foods;
	public	UISprite background;
	
	public delegate void FeedToDragonDelegate(DragonFoodVO food, Action<bool> callBack);

	public void Awake () {
		fteAni.gameObject.SetActive(false);
		feedList.numOfRows = NumOfRows;
		feedList.itemForRowAtIndexPath = ItemForRowAtIndexPath;
		
		Vector3 scal = background.transform.localScale;
		// Stretches the background vertically by the screen's safe-area inset.
		scal.y += ScreenAdapter.GetAdapterSafeAreaInset();
		background.transform.localScale = scal;
	}
	
	public void PlayFteAni(Vector3 zero, Action callBack)
	{
		fteAni.PlayAni(callBack);
	}
	
	public void UpdateFoods(List<DragonFoodVO> foods)
	{
		
		// On an empty list this returns before storing it, so this.foods keeps the previous list.
		if (foods.Count == 0) {
			lblNoFood.text = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.feed.nofood");
			lblNoFood.gameObject.SetActive(true);
			feedList.gameObject.SetActive(false);
			return;
		}
		
		lblNoFood.gameObject.SetActive(false);
		feedList.gameObject.SetActive(true);
		
		this.foods = foods;
		feedList.ReloadData();
		feedList.ResetPosition();
	}
	
	private int NumOfRows(TableView tableView) 
	{
		return this.foods == null ? 0 : this.foods.Count;
	}
	
	private IListItem ItemForRowAtIndexPath(TableView tableView, int index)
	{	
		// Reused rows already carry the drag and drop handlers, so they are wired only when a new
		// row is created.
		var item = tableView.DequeueReusableItem(DragonFeedItem.TypeName) as DragonFeedItem;
		if (item == null) {
			item = tableView.CreatNewItem(itemTemplate) as DragonFeedItem;
			item.OnDragHandler = OnDragHandler;
			item.OnDropHandler = OnDropHandler;
		}
		
		// Passes the shared lock flag so rows grey out and ignore input while a feed is pending.
		item.SetData(this.foods[index], this.isEnabled);
		return item;
	}


	private void OnDragHandler(object sender, ListItem.ItemEventArgs e)
	{
		var item = sender as DragonFeedItem;
		
		// The first drag event builds the copy under the drag-drop root; later events only move
		// it.
		if (!item.mIsDragging)
		{
			item.mIsDragging = true;
			item.mParent = item.mTrans.parent;
			item.SetProxyItemData();
				
			item.proxyItem.transform.parent = DragDropRoot.root;
			Vector3 pos = item.proxyItem.transform.localPosition;
			pos.z = -5;
			item.proxyItem.transform.localPosition = pos;
			NGUITools.MarkParentAsChanged(item.proxyItem.gameObject);
		}
		else
		{
			if (item.proxyItem != null) 
			{
				// move proxy item by current touch position
				Vector2 p = UICamera.currentTouch.pos;
				Vector3 pos = UICamera.currentCamera.ScreenToWorldPoint(p);
				item.proxyItem.transform.position = pos;
				
				// move proxy item to item center
				Vector3 pos1 = item.proxyItem.transform.localPosition;
				// Shifts by the copy's collider center so that center, not its pivot, sits under
				// the touch.
				pos1.x -= (item.proxyItem.collider as BoxCollider).center.x;
				pos1.y -= (item.proxyItem.collider as BoxCollider).center.y;
				pos1.z = -5;
				item.proxyItem.transform.localPosition = pos1;
				
				// Stops the list from scrolling while a food is being dragged.
				feedList.dragPanel.enabled = false;
			}
		}
	}
	
	void OnDropHandler(object sender, ListItem.ItemEventArgs e)
	{
		ApplicationFacade.Instance.SendNotification("dragonfeedshowcomplete11");
		// Turned back on first, because a drop always ends the drag.
		feedList.dragPanel.enabled = true;
		
		var item = sender as DragonFeedItem;
		if (item.proxyItem == null) return;
		
		Collider collider = UICamera.lastHit.collider;
		
		Action<bool> callback = delegate( bool success )  {
			
			// A failure unlocks the rows only if they were locked.
			if(!success){
				
				if(isEnabled == false)
				{
					feedList.dragPanel.enabled = true;
					this.isEnabled = true;
					feedList.ReloadData();
				}
				
			}
			if(item.proxyItem != null)
			{	
				Hashtable animdic = new Hashtable();
				animdic.Add("position", item.transform.position);
				animdic.Add("islocal", false);
				animdic.Add("easetype", iTween.EaseType.easeInSine);
				animdic.Add("time", 0.3f);
				// iTween calls completeHandler by name on this object, so renaming it breaks the
				// cleanup.
				animdic.Add("oncomplete", "completeHandler");
				animdic.Add("oncompletetarget", this.gameObject);
				animdic.Add("oncompleteparams", item);
				iTween.MoveTo(item.proxyItem.gameObject, animdic);
			}
		};
		
		DragDropContainer container = collider != null?collider.gameObject.GetComponent<DragDropContainer>() : null;
		if (container != null)
		{
			// Disables every row until the feed result comes back or UpdateFoodStatus runs, so a
			// second feed cannot start meanwhile; locked before the handler, so a refusal's
			// callback unlocks them again.
			if (this.isEnabled == true)
			{					
				feedList.dragPanel.enabled = false;
				this.isEnabled = false;
				feedList.ResetPosition();
				feedList.ReloadData();
			}
			if (FeedToDragonHandler != null) FeedToDragonHandler(item.food, callback);
		}
		else{
			// A drop outside any container counts as a failure, so the copy just flies back.
			callback(false);
		}	
	}
	
	void completeHandler(DragonFeedItem item){
		NGUITools.Destroy(item.proxyItem.gameObject);
		item.proxyItem = null;
	}
	
	void OnClickFood()
	{
		if(ClickFoodHandler != null) ClickFoodHandler(this, EventArgs.Empty);
	}
	
	public bool isEnabled = true;
	/// <summary>
	/// Unlocks the rows after a feed finishes; it does nothing when they are already enabled.
	/// </summary>
	public void UpdateFoodStatus()
	{
		if (this.isEnabled == false)
		{
			feedList.dragPanel.enabled = true;
			this.isEnabled = true;
			feedList.ReloadData();
		}
	}
}
