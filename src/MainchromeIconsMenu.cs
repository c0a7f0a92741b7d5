using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A column of the chrome's event icons (Mainchrome's menus A to D). The icons are added once;
/// UpdateLayout stacks the ones showing from the top, Spacing apart, so a hidden icon leaves no
/// gap. Menu B scrolls its column in scrollView.
/// </summary>
public class MainchromeIconsMenu : MonoBehaviour
{
	public ScrollView scrollView;
	public float Spacing = 90f;

	private readonly List<GameObject> icons = new List<GameObject>();

	public void AddIcon(GameObject icon)
	{
		if (icon != null && !icons.Contains(icon))
		{
			icons.Add(icon);
		}
	}

	public void UpdateLayout()
	{
		int row = 0;
		foreach (GameObject icon in icons)
		{
			if (!icon.activeSelf)
			{
				continue;
			}
			Vector3 pos = icon.transform.localPosition;
			pos.y = -row * Spacing;
			icon.transform.localPosition = pos;
			row++;
		}
	}
}
