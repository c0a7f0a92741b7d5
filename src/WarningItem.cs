using UnityEngine;

/// <summary>
/// A row of a list that tells the player something is missing (no troops, no general); clicking it
/// calls clickHandler, which usually opens the screen that helps.
/// </summary>
public class WarningItem : MonoBehaviour
{
	public delegate void ClickHandler();

	public UILabel label;
	public ClickHandler clickHandler;

	public string Label
	{
		set
		{
			label.text = value;
		}
		get
		{
			return label.text;
		}
	}

	void OnClick()
	{
		if (clickHandler != null)
		{
			clickHandler();
		}
	}
}
