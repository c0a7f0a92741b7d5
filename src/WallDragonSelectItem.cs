using System;
using UnityEngine;

/// <summary>
/// One slot of the wall's creature formation: the creature in it (type and level) or nothing. A
/// press on it raises OnDragHandler, the release OnDropHandler; a slot not open to this realm is
/// not valid and shows a lock.
/// </summary>
public class WallDragonSelectItem : MonoBehaviour
{
	public UISprite icon;
	public UILabel levelLabel;
	public GameObject emptyMark;
	public GameObject lockMark;
	public GameObject highlight;
	/// <summary>
	/// The slot's frame, left behind when the creature follows the cursor.
	/// </summary>
	public GameObject background;

	public event EventHandler OnDragHandler;
	public event EventHandler OnDropHandler;

	public int Index;
	public bool IsDragging;

	private string dragonType = string.Empty;
	private string level = string.Empty;
	private bool isEmpty = true;
	private bool isValid;
	private bool isGray;
	private bool isHighLight;

	public string DragonType
	{
		get { return dragonType; }
		set
		{
			dragonType = value;
			icon.spriteName = value;
		}
	}

	public string Level
	{
		get { return level; }
		set
		{
			level = value;
			levelLabel.text = string.IsNullOrEmpty(value) ? string.Empty : PrivetorUtilities.DI18n.T("common.level-abbreviation") + value;
		}
	}

	public bool IsEmpty
	{
		get { return isEmpty; }
		set
		{
			isEmpty = value;
			Refresh();
		}
	}

	public bool IsValid
	{
		get { return isValid; }
		set
		{
			isValid = value;
			Refresh();
		}
	}

	public bool IsGray
	{
		get { return isGray; }
		set
		{
			isGray = value;
			icon.color = value ? new Color(0.5f, 0.5f, 0.5f, 1f) : Color.white;
		}
	}

	public bool IsHighLight
	{
		get { return isHighLight; }
		set
		{
			isHighLight = value;
			highlight.SetActive(value);
		}
	}

	/// <summary>
	/// Shows only the creature, for the copy that follows the cursor.
	/// </summary>
	public void AdjustIconForCursor()
	{
		background.SetActive(false);
		lockMark.SetActive(false);
		emptyMark.SetActive(false);
	}

	private void Refresh()
	{
		bool shown = isValid && !isEmpty;
		icon.gameObject.SetActive(shown);
		levelLabel.gameObject.SetActive(shown);
		emptyMark.SetActive(isValid && isEmpty);
		lockMark.SetActive(!isValid);
	}

	void OnPress(bool pressed)
	{
		EventHandler handler = pressed ? OnDragHandler : OnDropHandler;
		if (handler != null)
		{
			handler(this, EventArgs.Empty);
		}
	}
}
