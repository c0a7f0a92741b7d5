using System;
using UnityEngine;

/// <summary>
/// The wheel game: the prize draw with a chest that opens with keys won on the wheel. A key won
/// lights the chest's next key slot and raises ChestKeyUnlocked; the info button raises
/// InfoButtonClicked.
/// </summary>
public class WheelGame : MinigameDialog
{
	public GameObject[] chestKeys;

	public event EventHandler ChestKeyUnlocked;
	public event EventHandler InfoButtonClicked;

	private int unlockedKeys;

	public override void Init(MinigameEventVO eventData, PlayerVO player)
	{
		base.Init(eventData, player);
		WheelGameEventVO wheelEvent = eventData as WheelGameEventVO;
		unlockedKeys = wheelEvent != null ? wheelEvent.NumKeys : 0;
		for (int i = 0; i < chestKeys.Length; i++)
		{
			chestKeys[i].SetActive(i < unlockedKeys);
		}
	}

	public void UnlockChestNextKey()
	{
		if (unlockedKeys < chestKeys.Length)
		{
			chestKeys[unlockedKeys].SetActive(true);
		}
		unlockedKeys++;
		if (ChestKeyUnlocked != null)
		{
			ChestKeyUnlocked(this, EventArgs.Empty);
		}
	}

	public void OnInfoButtonClicked()
	{
		if (InfoButtonClicked != null)
		{
			InfoButtonClicked(this, EventArgs.Empty);
		}
	}
}
