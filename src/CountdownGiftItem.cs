using System;
using UnityEngine;

/// <summary>
/// One item in a countdown gift chest: its icon and the amount the chest gives. A click shows the
/// item's name and how many the player owns (clickItemHandler, with this cell's place).
/// </summary>
public class CountdownGiftItem : MonoBehaviour
{
	public LoadTexture icon;
	public UILabel lblNum;

	public Action<CountdownGiftInfoPanel.ItemVO, Transform> clickItemHandler;

	private CountdownGiftInfoPanel.ItemVO info;

	public void SetData(string iconName, int num, string title, long owned)
	{
		icon.spriteName = iconName;
		lblNum.text = "X" + num;
		info = new CountdownGiftInfoPanel.ItemVO { icon = iconName, name = title, count = owned };
	}

	private void OnClick()
	{
		if (clickItemHandler != null && info != null)
		{
			clickItemHandler(info, transform);
		}
	}
}
