/*
 * Displays one bookmark as a list row. Setting Data fills the name label and a coordinate label
 * built from x, y and a localized type name, and restores the delete checkbox and delete button
 * from the bookmark's selected flag. SetHandlers wires the row's three events from a dictionary,
 * and the click methods raise them: detail passes the bookmark, item click passes its coordinates
 * as a Vector2, and delete passes null. Ticking the checkbox and leaving edit mode write the
 * selected flag back to the bookmark, so a row refilled with the same data shows the same state.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using UnityEngine;

public class BookmarkItem : ErasableItem
{
	public static string TypeName = "bookmarkItem";

	public UILabel title;
	public UILabel coordinate;
	public UIImageButton btnDetail;

	public override string Type { get { return TypeName; } }

	public event EventHandler<ListItem.ItemEventArgs> clickDelete;
	public event EventHandler<ListItem.ItemEventArgs> clickDetail;
	public event EventHandler<ListItem.ItemEventArgs> clickHandler;
	
	// Use this for initialization
	protected override void Awake()
	{
		base.Awake();
		AddToGroup(tweenGroup.gameObject,title.gameObject);
		AddToGroup(tweenGroup.gameObject,coordinate.gameObject);
		AddToGroup(tweenGroup.gameObject,btnDetail.gameObject);
	}
	
	public override object Data{
		get
		{
			return mData;
		}
		set
		{
			mData = value;
			BookmarksVO.CustomBookmarkVO bookmarkItem = mData as BookmarksVO.CustomBookmarkVO;
		
			title.text = bookmarkItem.name;
			// "Player" and "Reserved" use fixed keys; any other type becomes "map.<type in lower
			// case>.name", so "Forest" looks up "map.forest.name".
			if (bookmarkItem.type == "Player") {
				coordinate.text = "[" + bookmarkItem.x + ", " + bookmarkItem.y + "] " + DI18n.T("map.city.description");
			} else if (bookmarkItem.type == "Reserved") {
				coordinate.text = "[" + bookmarkItem.x + ", " + bookmarkItem.y + "] " + DI18n.T("map.bog.name");
			} else {
				string type = bookmarkItem.type;
				// With this feature flag on, "Bog" is relabelled with the "map.plain.name" key.
				if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.WILD_PRODUCTION_CHANGE) &&
					type.Equals("Bog"))
				{
					type = "Plain";
				}
				coordinate.text = "[" + bookmarkItem.x + ", " + bookmarkItem.y + "] " + DI18n.T("map." + type.ToLower() + ".name");
			}
			checkDelete.isChecked = bookmarkItem.selected;
			btnDelete.gameObject.SetActive(bookmarkItem.selected);
		}
	}
	
	void OnActivate()
	{
		(mData as BookmarksVO.CustomBookmarkVO).selected = checkDelete.isChecked;
		OnCheck(checkDelete.isChecked);
	}
	
	void OnClickDetail()
	{
		// Detail is raised with the bookmark only outside edit mode.
		if (!bEdit)
		{
			clickDetail(this,new ListItem.ItemEventArgs(mData,1));
		}
	}

	void OnClickDelete()
	{
		clickDelete(this,new ListItem.ItemEventArgs(null,1));
	}

	void Go()
	{
		// Go passes the bookmark's x and y as a Vector2, and only when something has subscribed.
		if(clickHandler!=null)
		{
			BookmarksVO.CustomBookmarkVO bookmarkItem = mData as BookmarksVO.CustomBookmarkVO;
			clickHandler(this,new ListItem.ItemEventArgs(new Vector2(bookmarkItem.x,bookmarkItem.y),1));
		}
	}
	
	public override void EnterEditMod(bool needAnimation = true)
	{
		base.EnterEditMod(needAnimation);
	}
	
	public override void QuitEditMod(bool needAnimation = true)
	{
		base.QuitEditMod(needAnimation);
		(mData as BookmarksVO.CustomBookmarkVO).selected = false;
		checkDelete.isChecked = false;
		btnDelete.gameObject.SetActive(false);
	}
	
	public override void SetHandlers(Dictionary<string, EventHandler<ListItem.ItemEventArgs>> handlers)
	{	
		// All three keys must be present, since the dictionary indexer throws KeyNotFoundException
		// on a missing key.
		clickDelete += handlers["Delete"];
		clickHandler += handlers["ClickItem"];
		clickDetail += handlers["Detail"];
	}

	protected override void ItemPressed()
	{
		// After a drag, a press swaps which of the delete and detail buttons is shown; bDrag is
		// reset on every press.
		if(bDrag)
		{
			if(btnDelete.gameObject.activeInHierarchy)
			{
				btnDelete.gameObject.SetActive(false);
				btnDetail.gameObject.SetActive(true);
			}
			else
			{
				btnDelete.gameObject.SetActive(true);
				btnDetail.gameObject.SetActive(false);
			}
		}
		bDrag = false;
	}

	public override void OnCheck(bool isChecked)
	{
		base.OnCheck(isChecked);
		btnDelete.gameObject.SetActive(checkDelete.isChecked);
	}

	public override bool Visible{
		get{
			return this.gameObject.activeInHierarchy;
		}
		set{
			this.gameObject.SetActive(value);
			// A hidden row always turns the delete button off, while a shown row makes it follow
			// the checkbox.
			btnDelete.gameObject.SetActive(value?checkDelete.isChecked:value);
		}
	}
}
