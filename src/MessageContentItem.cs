/*
 * Lays out one message row: SetData reads a dictionary of message fields, puts the body in the
 * description label, places an optional link button under it, then builds rows of paired shop
 * items and, when an arena title is given, two arena rows below them. Row objects are pooled in
 * two cache lists: ClearItems hides them all, and the builders reactivate or instantiate only what
 * each message needs. messageHeight is computed first and read by both builders, which add their
 * rows' heights to linkHeight before the collider is sized from it. ClickLink raises
 * OnClickLinkHandler with the stored system message.
 */
using UnityEngine;
using System.Collections.Generic;

using PrivetorUtilities;

public class MessageContentItem : DListItem{	
	
	public static string TypeName = "MessageContentItem";

	private const float itemHeight = 120f;
	private const float itemOffset = 10f;

	public UIButton linkButton;
	
	public GameObject itemGroup;
	public ShopItemDetailsDoubleItem itemTemplate;
	public ArenaRankAndPointItem rankTemplate;
	
	List<ShopItemDetailsDoubleItem> caches = new List<ShopItemDetailsDoubleItem>();
	List<ArenaRankAndPointItem> rankCaches = new List<ArenaRankAndPointItem>();
	
	SystemMessageVO sysMessageVo;
	
	bool ShowLinkButton;
	string linkText;
	float linkHeight = 0;
	string MessageBody;
	List<ShopItemVO> items;
	string arena_title = null;
	string points = null;
	float messageHeight = 0f;

	public override string Type {
		get{return TypeName;}
	}
	

	public event System.EventHandler<ListItem.ItemEventArgs> OnClickLinkHandler;
		
	public void SetData(Dictionary<string, object> dic) 
	{
		linkButton.gameObject.SetActive(false);
		
		if (dic != null)
		{		
			// The dictionary indexer requires all seven keys to be present, or it throws
			// KeyNotFoundException; a value of the wrong type becomes null through the as casts,
			// except "link", which is converted to bool.
			ShowLinkButton = System.Convert.ToBoolean(dic["link"]);
			linkText = dic["linktxt"] as string;
			sysMessageVo = dic["sysvo"] as SystemMessageVO;
			MessageBody = dic["content"] as string;
			items = dic["items"] as List<ShopItemVO>;
			arena_title = dic["arena_title"] as string;
			points = dic["points"] as string;
			
			description.text = MessageBody;	

			// Both components are scaled by the x scale; only size.y is used later, for the
			// collider height.
			Vector2 size = description.relativeSize * description.transform.localScale.x;
				
			// The bottom of the scaled text, which the link button and rows are placed below; for
			// example, with localPosition.y 10, relativeSize.y 3 and scale.y 22, this gives 76.
			messageHeight = description.transform.localPosition.y + description.relativeSize.y * description.transform.localScale.y;	
			
			// Reset on every call, so a reused list item does not add a previous message's link
			// and row heights to this one.
			linkHeight = 0;
			if (ShowLinkButton)
			{
				linkButton.gameObject.SetActive(true);
				linkButton.GetComponentInChildren<UILabel>().text = linkText;
				
				Vector3 pos = linkButton.gameObject.transform.localPosition;
				pos.y = -messageHeight;
				linkButton.transform.localPosition = pos;
				
				linkHeight = 40;
			}
			
			// Must run before the builders, because they only reactivate the cached rows they
			// reuse and leave the rest hidden.
			ClearItems();
			
			if (items != null && items.Count > 0)
			{	
				CheckAndItems();
			}
			
			if (!string.IsNullOrEmpty(arena_title))
			{
				CheckAndShowArenaRank();	
			}	
			
			if (collider != null)
			{
				BoxCollider bc = collider as BoxCollider;
				// The box is 640 wide, centred at x 320, and extends downward from the top by the
				// text height plus linkHeight, which by now includes the link and any item or
				// arena rows.
				bc.center = new Vector3(320f, -(size.y + linkHeight) / 2f, 0);
				bc.size = new Vector3(640f, size.y + linkHeight, 1f);
			}			
		}			
	}
	
	/// <summary>
	/// Hides pooled rows instead of destroying them, so later messages can reuse them.
	/// </summary>
	void ClearItems()
	{
		int cashCount = caches.Count;
		int rankCount = rankCaches.Count;
		for (int i = 0; i < cashCount; i++) 
		{
			caches[i].gameObject.SetActive(false);
		}
		
		for (int i = 0; i < rankCount; i++) 
		{
			rankCaches[i].gameObject.SetActive(false);
		}	
	}
	
	void CheckAndItems()
	{
		int cashCount = caches.Count;
		// Two items share a row, so 5 items give CeilToInt(2.5) = 3 rows.
		int itemCount = Mathf.CeilToInt(items.Count / 2f);
		for (int i = 0; i < itemCount; i++) 
		{
			ShopItemDetailsDoubleItem item = null;
			
			if (i < cashCount)
			{
				item = caches[i];
				item.gameObject.SetActive(true);
			}
			else
			{
				// The cache grows only when a message needs more rows than any earlier one.
				item = GameObject.Instantiate(itemTemplate) as ShopItemDetailsDoubleItem;
				caches.Add(item);
			}
			
			item.transform.parent = itemGroup.transform;
			// Rows step down 130 units each, starting itemOffset below the message text.
			item.transform.localPosition = new Vector3(30f, -(messageHeight+itemOffset+130f* i), 0);
			item.transform.localScale = new Vector3(1f, 1f, 1f);
			
			int index1 = i * 2;		
			item.leftItem.Data= items[index1];
			
			int index2 = i * 2 + 1;
			// For an odd item count, the last row has no right item and its right half is hidden.
			bool bshow = index2 < items.Count;
			if(bshow) {
				item.rightItem.Data= items[index2];
			
			}
			item.rightItem.gameObject.SetActive(bshow);
			
		}
		// Adds 130 for each row, so 5 items in 3 rows add 390.
		linkHeight += itemCount * 130f;
	}
	
	void CheckAndShowArenaRank()
	{
		int cashCount = rankCaches.Count;
		// Same row count as CheckAndItems, so the arena rows start after the last item row.
		float itemRowsHeight = (items != null) ? Mathf.CeilToInt(items.Count / 2f) * 130f : 0f;
		int itemCount = 2;
		for (int i = 0; i < itemCount; i++) 
		{
			ArenaRankAndPointItem item = null;
			
			// Once the first call has added two rows, the cache holds both, so indexes 0 and 1 are
			// reused on later calls.
			if (cashCount>0)
			{
				item = rankCaches[i];
				item.gameObject.SetActive(true);
			}
			else
			{
				item = GameObject.Instantiate(rankTemplate) as ArenaRankAndPointItem;
				rankCaches.Add(item);
			}
			
			item.transform.parent = itemGroup.transform;
			// These rows start below any item rows, so they do not overlap when both items
			// and an arena title are present.
			item.transform.localPosition = new Vector3(25f, -(messageHeight + itemOffset + itemRowsHeight + 130f * i), 0f);
			item.transform.localScale = new Vector3(1f, 1f, 1f);
			
			if (i == 0)
			{
				// The first row shows the arena title, localized through a key built from
				// arena_title.
				item.SetContent (arena_title, DI18n.T("arenapvp."+arena_title+".title"));
			}
			else
			{
				// The second row shows the medal label followed by the points string.
				item.SetContent("arenapoint", DI18n.T("common.medals")+": "+points);
			}
		}
		// Two fixed rows of 130 each.
		linkHeight += 260f;
	}
	
	
	
	void ClickLink()
	{
		// Passes the stored system message with the LINK button type.
		OnClickLinkHandler(this, new ListItem.ItemEventArgs(sysMessageVo, (int)MessageButtonType.LINK));
		
	}
		
}
