using UnityEngine;
using PrivetorUtilities;

/// <summary>
/// A row of the private discussions list: the other player's name, the last message and the
/// number of unread ones. Tapping it opens the discussion; its check box selects it for
/// deletion.
/// </summary>
public class PrivateChatDiscussionItem : MonoBehaviour
{
	public UILabel NameLabel;
	public UILabel LastMessageLabel;
	public UILabel UnreadLabel;
	public UICheckbox CheckBox;

	private PrivateChatDiscussionVO discussion;

	public PrivateChatDiscussionVO Discussion
	{
		get { return discussion; }
		set
		{
			discussion = value;
			NameLabel.text = discussion.Interlocutor.name;
			LastMessageLabel.text = discussion.Messages.Count > 0 ? discussion.MostRecentMessage.Text : string.Empty;
			int unread = discussion.NumUnreadMessages;
			UnreadLabel.text = unread > 0 ? unread.ToString() : string.Empty;
			CheckBox.isChecked = discussion.Selected;
		}
	}

	void OnClick()
	{
		SendMessageUpwards("OnPrivateDiscussionClicked", discussion, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// The check box's change (NGUI calls it by name).
	/// </summary>
	void OnActivate(bool isChecked)
	{
		if (discussion != null)
			discussion.Selected = isChecked;
	}
}
