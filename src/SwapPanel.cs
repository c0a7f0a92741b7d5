using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one page at a time: opening a page closes and hides the page shown before, then shows
/// the new one, gives it the data (when there is some) and opens it. The first page added to an
/// empty panel is the one shown (PageOpened raised) until another opens, unless the panel is a
/// locked BoundSwapPanel (its owner adds its pages with none open). A page is hidden by
/// parking it out of view (as SliderSwapPanel parks it), not by deactivating it: callers fill
/// hidden pages through coroutines (SanctuaryRevival) and BoundSwapPanel slides out the page it
/// leaves.
/// </summary>
public class SwapPanel : UIPageDataContainer
{
	protected GameObject currentContent;
	// Where each parked page stood.
	private readonly Dictionary<GameObject, Vector3> homes = new Dictionary<GameObject, Vector3>();

	public virtual void Awake()
	{
	}

	public override void AddPageAt(int index, string id, string title = null, GameObject content = null)
	{
		base.AddPageAt(index, id, title, content);
		if (content != null)
		{
			Adopt(content);
			if (currentPageIndex < 0 && pages.Count == 1 && !(this is BoundSwapPanel && ((BoundSwapPanel)this).lockPage))
			{
				currentContent = content;
				currentPageIndex = index;
				RaisePageOpenedEvent();
			}
			if (content == currentContent)
			{
				content.SetActive(true);
			}
			else
			{
				Park(content);
			}
		}
	}

	public override void RemovePageAt(int index)
	{
		if (pages[index].Content != null && pages[index].Content == currentContent)
		{
			currentContent = null;
		}
		base.RemovePageAt(index);
	}

	public override void OpenPageAt(int index, object data = null)
	{
		GameObject content = pages[index].Content;
		if (currentContent != null && currentContent != content)
		{
			IUIPage previous = PageOf(currentContent);
			if (previous != null)
			{
				previous.Close();
			}
			Park(currentContent);
		}
		currentContent = content;
		if (content != null)
		{
			Vector3 home;
			if (homes.TryGetValue(content, out home))
			{
				content.transform.localPosition = home;
				homes.Remove(content);
			}
			content.SetActive(true);
			IUIPage page = PageOf(content);
			if (page != null)
			{
				if (data != null)
				{
					page.Data = data;
				}
				page.Open();
			}
		}
		base.OpenPageAt(index, data);
	}

	private void Park(GameObject content)
	{
		if (!homes.ContainsKey(content))
		{
			homes[content] = content.transform.localPosition;
			content.transform.localPosition = homes[content] + new Vector3(SliderSwapPanel.PARKED_X, 0f, 0f);
		}
	}
}
