/*
 * Shows a reward chest's state. The sprite name is "worldboss_chest" plus the type plus "on" only
 * when the reward is both received and available, otherwise "off". The effect shows only while the
 * reward is available but not yet received.
 */
using UnityEngine;

public class WorldBossChestTip : MonoBehaviour
{
	public Transform effect;
	
	public void SetState(int chestType, bool bReceive, bool bEnableReceive)
	{
		UISprite sprite = this.GetComponent<UISprite>();
		bool enabled = bReceive && bEnableReceive;
		string txt = "worldboss_chest" + chestType + (enabled ? "on" : "off");
		sprite.spriteName = txt;
		bool show = bEnableReceive && !bReceive;
		effect.gameObject.SetActive(show);
	}
	
}
