/*
 * Shows one block list entry with a title and a formatted time. Tweening its content group
 * switches it between a normal state with an arrow and an edit state with a delete checkbox.
 * SetHandlers must run before Data is assigned, because SetData and the checkbox callback raise
 * events without checking for listeners. The static IsEditStatus is shared by every row, so a
 * newly bound row opens directly in the matching state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BlockListItem : ErasableItem
{
	public static string TypeName = "blockListItem";
	
	public UILabel LblBlockTitle;
	
	public UILabel LblBlockDesc;
	
	public BlockVO blockVO;

	public static bool IsEditStatus = false;

	public event EventHandler<ListItem.ItemEventArgs> updateDataHandler;

	public event EventHandler<ListItem.ItemEventArgs> checkHandler;

	public event EventHandler<ListItem.ItemEventArgs> clickHandler;

	protected override void Awake()
	{
		base.Awake();
		AddToGroup(tweenGroup.gameObject, LblBlockTitle.gameObject);
		AddToGroup(tweenGroup.gameObject, LblBlockDesc.gameObject);
		AddToGroup(tweenGroup.gameObject, arrow.gameObject);
	}

	private void Start()
	{
	}

	public override string Type
	{
		get
		{
			return TypeName;
		}
	}

	public override void EnterEditMod(bool needAnimation = true)
	{
		// Acts only while the checkbox is hidden. ShowDeletingComplete, passed by name to
		// PlayTween, later shows the checkbox unchecked and hides the arrow; dragging is turned
		// off.
		if (!checkDelete.gameObject.activeInHierarchy)
		{
			PlayTween(true, "ShowDeletingComplete");
			bDrag = false;
		}
	}

	public override void QuitEditMod(bool needAnimation = true)
	{
		if (checkDelete.gameObject.activeInHierarchy)
		{
			checkDelete.gameObject.SetActive(false);
			PlayTween(false, "HideDeletingComplete");
			bDrag = true;
		}
	}

	private void OnActive()
	{
		(rowData as BlockVO).Selected = checkDelete.isChecked;
		OnCheck(checkDelete.isChecked);
		checkHandler(this, new ListItem.ItemEventArgs(blockVO, 1));
	}

	public override object Data
	{
		get
		{
			return rowData;
		}
		set
		{
			rowData = null;
			rowData = value;
			SetData(rowData as BlockVO);
		}
	}

	public override int ItemIndex
	{
		get
		{
			return itemIndex;
		}
		set
		{
			itemIndex = value;
		}
	}

	public void SetData(BlockVO blockVO)
	{
		this.blockVO = blockVO;
		updateDataHandler(this, new ListItem.ItemEventArgs(blockVO, 1));
		LblBlockTitle.text = blockVO.title;
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("time", FormatDateString(blockVO.desc));
		LblBlockDesc.text = PrivetorUtilities.DI18n.T("dialogs.blocklist.desc", dictionary);
		checkDelete.isChecked = blockVO.Selected;
		// In edit status the group sits at x 40 with the checkbox shown and the arrow hidden;
		// otherwise it sits at x 0 with the checkbox hidden.
		if (IsEditStatus)
		{
			checkDelete.gameObject.SetActive(true);
			arrow.gameObject.SetActive(false);
			tweenGroup.transform.localPosition = new Vector3(40f, 0f, -1f);
		}
		else
		{
			checkDelete.gameObject.SetActive(false);
			tweenGroup.transform.localPosition = new Vector3(0f, 0f, -1f);
		}
	}

	private string FormatDateString(string descTime)
	{
		// desc is parsed as an integer for Utils.FromUnixTime and shown as short date plus long
		// time in the current culture.
		DateTime dateTime = PrivetorUtilities.Utils.FromUnixTime(Convert.ToInt32(descTime));
		return dateTime.ToShortDateString() + " " + dateTime.ToLongTimeString();
	}

	public override void UpdateContent()
	{
	}

	public override void SetHandlers(Dictionary<string, EventHandler<ListItem.ItemEventArgs>> handlers)
	{
		checkHandler += handlers["CheckStateChange"];
		updateDataHandler += handlers["UpdateData"];
	}

	private void ShowDeletingComplete()
	{
		checkDelete.gameObject.SetActive(true);
		checkDelete.isChecked = false;
		arrow.gameObject.SetActive(false);
	}

	private void SetGroupPos()
	{
		blockVO.GroupPos = tweenGroup.transform.localPosition;
	}

	protected void OnClick(GameObject go)
	{
		// A click on a normal row raises clickHandler. A click on a row in edit state tweens back
		// out of it and re-enables dragging.
		if (!checkDelete.gameObject.activeInHierarchy)
		{
			clickHandler(this, new ListItem.ItemEventArgs(rowData, 1));
		}
		else
		{
			PlayTween(false, "HideDeletingComplete");
			bDrag = true;
		}
	}

	protected override void ItemPressed()
	{
		bDrag = false;
	}
}
