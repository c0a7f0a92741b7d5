/*
 * Row for one preset bookmark. Setting Data casts it to BookmarksVO.SimpleBookmarkVO and shows the
 * name and a coordinate line; for example, x 12 and y 34 give "[12, 34] " followed by the type.
 * Awake wires the background button to ItemPressed, which sends the bookmark position as a
 * Vector2, and the add button sends null data through the Add handler.
 */
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class PresetBookmarkItem : ListItem
{	
	public static string TypeName = "presetBookmarkItem";
	public UILabel title;
	public UILabel coordinate;
	public UIImageButton btnAdd;
	public UIButton bgButton;
	
	public override string Type {
		get {
			return TypeName;
		}
	}

	protected virtual void Awake()
	{
		if(bgButton != null) {
			UIButtonMessage buttonMessage = bgButton.gameObject.AddComponent<UIButtonMessage>();
			buttonMessage.target = gameObject;
			buttonMessage.functionName = "ItemPressed";
			buttonMessage.trigger = UIButtonMessage.Trigger.OnClick;	
		}
	}
	
	public event System.EventHandler<ListItem.ItemEventArgs> clickAdd;
	public event System.EventHandler<ListItem.ItemEventArgs> clickHandler;
	
	public override object Data {
		get {
			return rowData;
		}
		set {
			rowData = value;
			BookmarksVO.SimpleBookmarkVO bookmarksVO = rowData as BookmarksVO.SimpleBookmarkVO;
			title.text = bookmarksVO.name;
			coordinate.text = "[" + bookmarksVO.x + ", " + (bookmarksVO.y) + "] " + bookmarksVO.type;
			btnAdd.gameObject.SetActive(true);
		}
	}
	
	public override void SetHandlers (Dictionary<string, System.EventHandler<ListItem.ItemEventArgs>> handlers)
	{
		// Clearing each event before adding means a reused row holds only the latest handlers.
		// Both the "Add" and "Click" keys must be in the dictionary, or the indexer throws.
		clickAdd = null;
		clickAdd += handlers["Add"];
		clickHandler = null;
		clickHandler += handlers["Click"];
	}
	
	
	void OnClickAdd()
	{
		clickAdd(this, new ItemEventArgs(null, 1));
	}

	protected void ItemPressed()
	{
		if(clickHandler != null){
			BookmarksVO.SimpleBookmarkVO bookmarksVO = rowData as BookmarksVO.SimpleBookmarkVO;
			clickHandler(this, new ItemEventArgs(new Vector2(bookmarksVO.x, bookmarksVO.y), 1));
		}
	}
	
}
