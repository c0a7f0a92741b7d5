using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pages side by side that slide: the page shown sits at x 0, the others are parked far to the
/// right, out of the clip area. Opening a later page slides the shown one out to the left and the
/// new one in from the right (an earlier page the other way). The previous page is closed
/// (PreviousContentClosed) as the new one opens, before whoever opened it sets the new one up; when
/// the slide ends it is parked and OpeningComplete is raised. The first page added to an empty panel
/// is opened at once. Going back opens the page shown before the current one (a page opened again
/// drops the pages shown after it); while HandleContentGoBack is set, a page asking to go back does.
/// </summary>
public class SliderSwapPanel : UIPageDataContainer
{
	public const float PARKED_X = 10000f;

	public float slideDuration = 0.3f;
	public bool HandleContentGoBack = true;

	public event EventHandler OpeningComplete;
	public event EventHandler PreviousContentClosed;

	private GameObject shownContent;
	private GameObject leavingContent;
	private readonly List<IUIPage> goBackPages = new List<IUIPage>();
	// The pages shown, the current one last.
	private readonly List<UIPageData> shownPages = new List<UIPageData>();
	// Set while going back: the page opened slides in from the left.
	private bool goingBack;

	public virtual void Awake()
	{
	}

	private float PageWidth
	{
		get { return clipRange.z > 0f ? clipRange.z : Screen.width; }
	}

	public override void AddPageAt(int index, string id, string title = null, GameObject content = null)
	{
		base.AddPageAt(index, id, title, content);
		if (content != null)
		{
			Adopt(content);
			if (content != shownContent)
			{
				Place(content, PARKED_X);
			}
		}
		if (currentPageIndex < 0 && pages.Count == 1)
		{
			OpenPageAt(index, null, false);
		}
	}

	public override void RemovePageAt(int index)
	{
		if (pages[index].Content != null && pages[index].Content == shownContent)
		{
			shownContent = null;
		}
		base.RemovePageAt(index);
	}

	public override void OpenPageAt(int index, object data = null)
	{
		OpenPageAt(index, data, true);
	}

	public new virtual void OpenPageAt(int index, object data, bool playAnimation)
	{
		OpenPageAt(index, data, playAnimation, !goingBack && index >= currentPageIndex);
	}

	/// <summary>
	/// Opens the page; goForward slides it in from the right, otherwise from the left.
	/// </summary>
	public virtual void OpenPageAt(int index, object data, bool playAnimation, bool goForward)
	{
		GameObject content = pages[index].Content;
		GameObject previous = shownContent != content ? shownContent : null;
		FinishSlide();
		ClosePage(previous);
		shownContent = content;
		currentPageIndex = index;
		shownPages.RemoveAll(shown => !pages.Contains(shown));
		int shownAt = shownPages.IndexOf(pages[index]);
		if (shownAt >= 0)
		{
			shownPages.RemoveRange(shownAt + 1, shownPages.Count - shownAt - 1);
		}
		else
		{
			shownPages.Add(pages[index]);
		}
		// The page's listeners set it up before it opens (the general dialog's upgrade page makes
		// its slots when its page is opened).
		RaisePageOpenedEvent();

		if (content != null)
		{
			IUIPage page = PageOf(content);
			if (page != null)
			{
				if (data != null)
				{
					page.Data = data;
				}
				if (HandleContentGoBack && !goBackPages.Contains(page))
				{
					goBackPages.Add(page);
					page.GoBack += OnContentGoBack;
				}
				page.Open();
			}
		}

		float width = PageWidth;
		if (!playAnimation || previous == null || content == null)
		{
			if (content != null)
			{
				Place(content, 0f);
			}
			leavingContent = previous;
			EndSlide();
			return;
		}

		leavingContent = previous;
		Place(content, goForward ? width : -width);
		TweenPosition.Begin(previous, slideDuration, At(previous, goForward ? -width : width));
		TweenPosition tween = TweenPosition.Begin(content, slideDuration, At(content, 0f));
		tween.onFinished = delegate(UITweener t) { EndSlide(); };
	}

	public void OpenPage(string id, object data = null, bool playAnimation = true)
	{
		OpenPageAt(GetPageIndex(id), data, playAnimation);
	}

	/// <summary>
	/// Goes back to the page shown before the current one.
	/// </summary>
	public void OpenPreviousPage()
	{
		shownPages.RemoveAll(shown => !pages.Contains(shown));
		if (currentPageIndex >= 0 && shownPages.Count > 1)
		{
			// Through the three-argument OpenPageAt, which subclasses override (BoostSwapPanel
			// keeps the index it shows).
			goingBack = true;
			OpenPageAt(pages.IndexOf(shownPages[shownPages.Count - 2]), null, true);
			goingBack = false;
		}
	}

	private void OnContentGoBack(object sender, EventArgs e)
	{
		if (HandleContentGoBack)
		{
			OpenPreviousPage();
		}
	}

	/// <summary>
	/// Ends a slide still running, as if it had finished.
	/// </summary>
	private void FinishSlide()
	{
		// A slide is under way while a page is leaving.
		if (shownContent != null && leavingContent != null)
		{
			shownContent.GetComponent<TweenPosition>().enabled = false;
			Place(shownContent, 0f);
			EndSlide();
		}
	}

	private void EndSlide()
	{
		GameObject previous = leavingContent;
		leavingContent = null;
		if (previous != null)
		{
			TweenPosition tween = previous.GetComponent<TweenPosition>();
			if (tween != null)
			{
				tween.enabled = false;
			}
			Place(previous, PARKED_X);
		}
		if (OpeningComplete != null)
		{
			OpeningComplete(this, EventArgs.Empty);
		}
	}

	private void ClosePage(GameObject previous)
	{
		if (previous == null)
		{
			return;
		}
		IUIPage page = PageOf(previous);
		if (page != null)
		{
			page.Close();
		}
		if (PreviousContentClosed != null)
		{
			PreviousContentClosed(this, EventArgs.Empty);
		}
	}

	private static Vector3 At(GameObject content, float x)
	{
		Vector3 position = content.transform.localPosition;
		position.x = x;
		return position;
	}

	private static void Place(GameObject content, float x)
	{
		content.transform.localPosition = At(content, x);
	}
}
