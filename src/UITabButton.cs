using UnityEngine;

/// <summary>
/// One tab of a CustomizeButtonsListNavigation. Its target is the tab's background (its x scale
/// is the tab's width); checkSprite shows while the tab is checked. A click is handed to onClick.
/// </summary>
public class UITabButton : MonoBehaviour
{
	public UISprite target;
	public UISprite checkSprite;
	public System.Action<UITabButton> onClick;

	private bool isCheckedValue;

	public bool isChecked
	{
		get { return isCheckedValue; }
		set
		{
			isCheckedValue = value;
			if (checkSprite != null)
				checkSprite.gameObject.SetActive(value);
		}
	}

	void OnClick()
	{
		if (onClick != null)
			onClick(this);
	}
}
