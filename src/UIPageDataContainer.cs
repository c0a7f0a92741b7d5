using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An ordered list of pages (id, title, content) with one current page. Opening a page makes it
/// current and raises PageOpened (not when it was current already); subclasses show the pages.
/// </summary>
public class UIPageDataContainer : UIPanel
{
	public class PageOpenedEventArgs : EventArgs
	{
		private string pageID;
		private int pageIndex;

		public PageOpenedEventArgs(string pageID, int pageIndex)
		{
			this.pageID = pageID;
			this.pageIndex = pageIndex;
		}

		public string PageID
		{
			get { return pageID; }
		}

		public int PageIndex
		{
			get { return pageIndex; }
		}
	}

	protected List<UIPageData> pages = new List<UIPageData>();
	protected int currentPageIndex = -1;

	public event EventHandler<PageOpenedEventArgs> PageOpened;

	public int NumPages
	{
		get { return pages.Count; }
	}

	/// <summary>
	/// Index of the current page, -1 when none is open.
	/// </summary>
	public int CurrentPageIndex
	{
		get { return currentPageIndex; }
	}

	public string CurrentPageID
	{
		get { return currentPageIndex >= 0 && currentPageIndex < pages.Count ? pages[currentPageIndex].ID : null; }
	}

	public UIPageData GetPageAt(int index)
	{
		return pages[index];
	}

	public int GetPageIndex(string id)
	{
		return pages.FindIndex(page => page.ID == id);
	}

	public bool ContainsPage(string id)
	{
		return GetPageIndex(id) >= 0;
	}

	public void AddPage(string id, string title = null, GameObject content = null)
	{
		AddPageAt(pages.Count, id, title, content);
	}

	public void AddPage(string id, GameObject content)
	{
		AddPageAt(pages.Count, id, null, content);
	}

	/// <summary>
	/// Inserts a page; the current page keeps being current. An index that held no page (the list
	/// emptied) stays.
	/// </summary>
	public virtual void AddPageAt(int index, string id, String title = null, GameObject content = null)
	{
		pages.Insert(index, new UIPageData(id, title, content));
		if (currentPageIndex >= index && currentPageIndex < pages.Count - 1)
		{
			currentPageIndex++;
		}
	}

	public void AddPageAt(int index, string id, GameObject content)
	{
		AddPageAt(index, id, null, content);
	}

	/// <summary>
	/// Removes a page; removing the current page leaves none open.
	/// </summary>
	public virtual void RemovePageAt(int index)
	{
		pages.RemoveAt(index);
		if (currentPageIndex == index)
		{
			currentPageIndex = -1;
		}
		else if (currentPageIndex > index)
		{
			currentPageIndex--;
		}
	}

	public void RemovePage(string id)
	{
		int index = GetPageIndex(id);
		if (index >= 0)
		{
			RemovePageAt(index);
		}
	}

	public virtual void OpenPageAt(int index, object data = null)
	{
		if (currentPageIndex == index)
		{
			return;
		}
		currentPageIndex = index;
		RaisePageOpenedEvent();
	}

	/// <summary>
	/// Opens the page; a container without animations ignores playAnimation.
	/// </summary>
	public void OpenPageAt(int index, object data, bool playAnimation)
	{
		OpenPageAt(index, data);
	}

	public void OpenPage(string id, object data = null)
	{
		OpenPageAt(GetPageIndex(id), data);
	}

	protected void RaisePageOpenedEvent()
	{
		if (PageOpened != null)
		{
			PageOpened(this, new PageOpenedEventArgs(CurrentPageID, currentPageIndex));
		}
	}

	/// <summary>
	/// The page component of a content object, if it has one.
	/// </summary>
	protected static IUIPage PageOf(GameObject content)
	{
		return BasicUIPage.GameObjectAsUIPage(content);
	}

	/// <summary>
	/// Makes the content a child of this panel, keeping its local position and scale.
	/// </summary>
	protected void Adopt(GameObject content)
	{
		Transform t = content.transform;
		Vector3 position = t.localPosition;
		Vector3 scale = t.localScale;
		t.parent = transform;
		t.localPosition = position;
		t.localScale = scale;
	}
}
