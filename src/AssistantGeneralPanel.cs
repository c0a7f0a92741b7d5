/*
 * Lets the player pick an assistant general from a filtered TableView list, or shows a no-general
 * label when nothing qualifies. Init must run first to hook the table callbacks and create the
 * list. SetData then appends the matching generals, and clicking a row selects just that one. OK
 * clears the list and sends the selection, with the slot index, to onOkClickHandler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AssistantGeneralPanel : MonoBehaviour
{
	public TableView tableView;
	
	public UILabel okLabel;
	
	public SelectGeneralListItem generalItemTemplate;
	
	public SelectGeneralList.OnPopupGeneralDetail onPopupGeneralDetail;
	
	public UILabel ui_nogeneral;
	
	public int index;
	
	private List<UI_GeneralVO> filtered_lists;
	
	private GeneralVO selected_General;
	
	private GeneralVO mainGeneral;
	
	public EventHandler<ListItem.ItemEventArgs> onOkClickHandler;

	public void Init()
	{
		okLabel.text = PrivetorUtilities.DI18n.T("common.ok");
		tableView.itemForRowAtIndexPath = CellOfList;
		tableView.numOfRows = GetTotalNum;
		filtered_lists = new List<UI_GeneralVO>();
		ui_nogeneral.text = PrivetorUtilities.DI18n.T("dialogs.general.list.nogeneral");
	}

	public void SetData(List<UI_GeneralVO> generallists, GeneralVO mainGeneralvo, int index)
	{
		// The list is not cleared here; this relies on close or OK having emptied it, otherwise
		// entries are appended to the old ones.
		for (int i = 0; i < generallists.Count; i++)
		{
			if (generallists[i].vo.quality >= 3)
			{
				if (generallists[i].vo.id == mainGeneralvo.id)
				{
					continue;
				}
				// For a main general in the arena or on defense, a quality 3+ candidate qualifies
				// if it is free (not marched, assigned, arena or defense) or absent from the main
				// general's assistant snapshot. For example, a marched general not in the snapshot
				// passes. Otherwise the candidate must be both free and absent from the snapshot.
				if (mainGeneralvo.is_arena || mainGeneralvo.is_defense)
				{
					if ((!generallists[i].vo.is_marched && !generallists[i].vo.is_assigned && !generallists[i].vo.is_arena && !generallists[i].vo.is_defense) || !mainGeneralvo.assistantSnap_List.Contains(generallists[i].vo.id))
					{
						filtered_lists.Add(new UI_GeneralVO(generallists[i].vo));
					}
				}
				else
				{
					if (generallists[i].vo.quality > 2 && generallists[i].vo.id != mainGeneralvo.id && !generallists[i].vo.is_marched && !generallists[i].vo.is_assigned && !generallists[i].vo.is_arena && !generallists[i].vo.is_defense && !mainGeneralvo.assistantSnap_List.Contains(generallists[i].vo.id))
					{
						filtered_lists.Add(new UI_GeneralVO(generallists[i].vo));
					}
				}
			}
		}
		mainGeneral = mainGeneralvo;
		this.index = index;
		if (filtered_lists.Count == 0)
		{
			ui_nogeneral.gameObject.SetActive(true);
			tableView.gameObject.SetActive(false);
		}
		else
		{
			ui_nogeneral.gameObject.SetActive(false);
			tableView.gameObject.SetActive(true);
			tableView.ResetPosition();
			tableView.ReloadData();
		}
	}

	private ListItem CellOfList(TableView tableView, int index)
	{
		SelectGeneralListItem selectGeneralListItem = (tableView.DequeueReusableItem(SelectGeneralListItem.TypeName) as SelectGeneralListItem);
		if (selectGeneralListItem == null)
		{
			selectGeneralListItem = (tableView.CreatNewItem(generalItemTemplate) as SelectGeneralListItem);
		}
		if (index >= 0 && index < GetTotalNum(tableView))
		{
			selectGeneralListItem.onClickHandler = OnClickHandler;
			selectGeneralListItem.onClickIcon = OnClickIcon;
			selectGeneralListItem.updateContent(filtered_lists[index], null);
		}
		return selectGeneralListItem;
	}

	private int GetTotalNum(TableView tableView)
	{
		return filtered_lists.Count;
	}

	private void OnClickHandler(UI_GeneralVO vo)
	{
		// Only one entry stays selected; the reload redraws every visible row with the new state.
		foreach (UI_GeneralVO item in filtered_lists)
		{
			item.selected = false;
		}
		vo.selected = true;
		selected_General = vo.vo;
		tableView.ReloadData();
	}

	private void OnClickIcon(UI_GeneralVO vo)
	{
		onPopupGeneralDetail(vo.vo, false);
	}

	private void OnCloseButtonClicked()
	{
		base.gameObject.SetActive(false);
		filtered_lists.Clear();
	}

	private void OnOkClick()
	{
		// The list is emptied before notifying, and index is the slot given to SetData.
		filtered_lists.Clear();
		if (onOkClickHandler != null)
		{
			onOkClickHandler(this, new ListItem.ItemEventArgs(selected_General, index));
		}
	}
}
