/*
 * Bookmark data: preset lists grouped as cities, defenders, wilds and attackers, custom bookmarks
 * with tag flags, completed quest names and a last-updated value.
 */
using System.Collections.Generic;


public class BookmarksVO
{
	public class SimpleBookmarkVO
	{
		public long id;
		public string name;
		public int x;
		public int y;
		public string type;
		public int level;

		public bool bExistInCustomize; // 用来标识是否已经添加到定制列表
	}

	public class CustomBookmarkVO
	{
		public long id;
		public string name;
		public string comment;
		public string type;
		public int x;
		public int y;
		/// <summary>
		/// The three tag flags are independent booleans.
		/// </summary>
		public bool tag_pigeon;
		public bool tag_sword;
		public bool tag_star;
		public int level;
		public string owner;
		public bool selected;
	}

	public class BookmarkPresets
	{
		public List<SimpleBookmarkVO> cities;
		public List<SimpleBookmarkVO> defenders;
		public List<SimpleBookmarkVO> wilds;
		public List<SimpleBookmarkVO> attackers;
	}

	public long last_updated;
	public BookmarkPresets presets;
	public List<CustomBookmarkVO> customs; // all custom book in city
	public List<string> completed_quests; // all completed quests

	public CustomBookmarkVO FindCustomBookmark(long id)
	{
		// Scans the list in order and returns the first bookmark with that id, or null if there is
		// none; customs must be non-null.
		for (int i = 0; i < customs.Count; i++)
		{
			if (customs[i].id == id)
			{
				return customs[i];
			}
		}

		return null;
	}
}
