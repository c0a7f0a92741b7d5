using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The list of private discussions, newest first: one row a discussion (the other player, the
/// last message and the unread count), a check box a row to select it, and at the bottom an edit
/// area whose delete button removes the selected discussions (through the handler given with the
/// data).
/// </summary>
public class PrivateChatDiscussionsList : MonoBehaviour
{
	public PrivateChatDiscussionItem ItemTemplate;
	public GameObject BottomEdit;
	public UIImageButton DeleteButton;
	public GameObject RowsRoot;

	private const float ROW_HEIGHT = 80f;

	private IList<PrivateChatDiscussionVO> discussions = new List<PrivateChatDiscussionVO>();
	private readonly List<PrivateChatDiscussionItem> rows = new List<PrivateChatDiscussionItem>();
	private EventHandler deleteSelectedHandler;
	private Vector2 size;

	void Awake()
	{
		UIButtonMessage buttonMessage = DeleteButton.gameObject.AddComponent<UIButtonMessage>();
		buttonMessage.target = gameObject;
		buttonMessage.functionName = "OnDeleteButtonClicked";
	}

	/// <summary>
	/// The area the rows are shown in.
	/// </summary>
	public Vector2 Size
	{
		get { return size; }
		set { size = value; }
	}

	public float BottomEditHeight()
	{
		return NGUIMath.CalculateRelativeWidgetBounds(BottomEdit.transform, BottomEdit.transform, true).size.y;
	}

	public void SetBottomEditY(float y)
	{
		Vector3 position = BottomEdit.transform.localPosition;
		position.y = y;
		BottomEdit.transform.localPosition = position;
	}

	/// <summary>
	/// The discussions shown (a copy of the chat proxy's, newest first) and what deletes the
	/// selected ones.
	/// </summary>
	public void SetData(IList<PrivateChatDiscussionVO> data, EventHandler deleteHandler)
	{
		discussions = data;
		deleteSelectedHandler = deleteHandler;
		Refresh();
	}

	public PrivateChatDiscussionVO Find(string interlocutorId)
	{
		foreach (PrivateChatDiscussionVO discussion in discussions)
		{
			if (discussion.Interlocutor.id.ToString() == interlocutorId)
				return discussion;
		}
		return null;
	}

	/// <summary>
	/// A discussion got a message (or was started by it): it comes first.
	/// </summary>
	public void UpdateDiscussion(PrivateChatDiscussionVO discussion)
	{
		discussions.Remove(discussion);
		discussions.Insert(0, discussion);
		Refresh();
	}

	public void RemoveDiscusstion(int interlocutorId)
	{
		int index = rows.FindIndex(row => row.Discussion.Interlocutor.id == interlocutorId);
		if (index < 0)
			return;
		UnityEngine.Object.Destroy(rows[index].gameObject);
		rows[index].transform.parent = null;
		rows.RemoveAt(index);
		Layout();
	}

	private void Refresh()
	{
		while (rows.Count < discussions.Count)
		{
			rows.Add(NGUITools.AddChild(RowsRoot, ItemTemplate.gameObject).GetComponent<PrivateChatDiscussionItem>());
		}
		while (rows.Count > discussions.Count)
		{
			UnityEngine.Object.Destroy(rows[rows.Count - 1].gameObject);
			rows[rows.Count - 1].transform.parent = null;
			rows.RemoveAt(rows.Count - 1);
		}
		for (int i = 0; i < discussions.Count; i++)
		{
			rows[i].Discussion = discussions[i];
		}
		Layout();
	}

	private void Layout()
	{
		for (int i = 0; i < rows.Count; i++)
		{
			rows[i].transform.localPosition = new Vector3(0f, -i * ROW_HEIGHT, 0f);
		}
	}

	void OnDeleteButtonClicked()
	{
		if (deleteSelectedHandler != null)
			deleteSelectedHandler(this, EventArgs.Empty);
	}
}
