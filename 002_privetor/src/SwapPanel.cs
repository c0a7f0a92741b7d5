using UnityEngine;

/// <summary>
/// Shows one page at a time: opening a page closes and hides the page shown before, then shows
/// the new one, gives it the data (when there is some) and opens it. The first page added to an
/// empty panel is the one shown until another opens.
/// </summary>
public class SwapPanel : UIPageDataContainer
{
	protected GameObject currentContent;

	public virtual void Awake()
	{
	}

	public override void AddPageAt(int index, string id, string title = null, GameObject content = null)
	{
		base.AddPageAt(index, id, title, content);
		if (content != null)
		{
			Adopt(content);
			if (currentPageIndex < 0 && pages.Count == 1)
			{
				currentContent = content;
				currentPageIndex = index;
			}
			content.SetActive(content == currentContent);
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
			currentContent.SetActive(false);
		}
		currentContent = content;
		if (content != null)
		{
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
}
