using System;
using UnityEngine;

/// <summary>
/// The private room's page of the chat feeds: the list of discussions, or the feed of the one
/// opened (its messages come from RetrieveDiscussion, by the other player's id). Tapping a
/// discussion in the list opens it.
/// </summary>
public class PrivateChatDiscussionsPage : MonoBehaviour
{
	public PrivateChatDiscussionsList DiscussionsList;

	/// <summary>
	/// The messages of the discussion with the player whose id is given.
	/// </summary>
	public Func<string, ChatMessagesQueueVO> RetrieveDiscussion;

	[NonSerialized] public ChatPanelMessagesFeeds Feeds;

	private ChatPanelMessagesFeeds.Feed feed;
	private PlayerVO interlocutor;

	public ChatPanelMessagesFeeds.Feed Feed
	{
		get
		{
			if (feed == null)
			{
				feed = new ChatPanelMessagesFeeds.Feed(Feeds, ChatPanelMessagesFeeds.PRIVATE_PAGE_ID, gameObject);
				feed.Root.SetActive(interlocutor != null);
			}
			return feed;
		}
	}

	/// <summary>
	/// The other player of the opened discussion; null while the list is shown.
	/// </summary>
	public PlayerVO Interlocutor
	{
		get { return interlocutor; }
	}

	/// <summary>
	/// The id of the other player of the opened discussion, the recipient of what is sent.
	/// </summary>
	public string SelectedRecipient
	{
		get { return interlocutor != null ? interlocutor.id.ToString() : null; }
	}

	public bool IsOpenPrivateFeed()
	{
		return interlocutor != null;
	}

	public int GetCurrentPrivateFeedId()
	{
		return interlocutor != null ? interlocutor.id : 0;
	}

	/// <summary>
	/// Shows the discussion with the player of the id, or the list when there is no such
	/// discussion.
	/// </summary>
	public void OpenDiscussion(string interlocutorId)
	{
		PrivateChatDiscussionVO discussion = DiscussionsList.Find(interlocutorId);
		if (discussion == null)
		{
			BackToDiscussionsList();
			return;
		}
		interlocutor = discussion.Interlocutor;
		Feed.Clear();
		foreach (ChatMessageVO message in RetrieveDiscussion(interlocutorId))
		{
			Feed.Push(message);
		}
		Feed.Root.SetActive(true);
		DiscussionsList.gameObject.SetActive(false);
	}

	public void BackToDiscussionsList()
	{
		interlocutor = null;
		Feed.Clear();
		Feed.Root.SetActive(false);
		DiscussionsList.gameObject.SetActive(true);
	}

	/// <summary>
	/// A private message joins the feed when it belongs to the opened discussion.
	/// </summary>
	public void PushMessage(PlayerChatMessageVO message)
	{
		if (message != null && interlocutor != null && message.PrivateInterlocutor != null && message.PrivateInterlocutor.id == interlocutor.id)
		{
			Feed.Push(message);
		}
	}

	/// <summary>
	/// A row of the list was tapped (by message name).
	/// </summary>
	void OnPrivateDiscussionClicked(PrivateChatDiscussionVO discussion)
	{
		Feeds.OpenFeed(discussion.Room, discussion.Interlocutor.id.ToString());
	}
}
