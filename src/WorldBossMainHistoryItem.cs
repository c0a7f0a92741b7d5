/*
 * Renders one row of the world boss damage history: a localized line with the player name and
 * shortened damage, a formatted time, and a separator line.
 */
using UnityEngine;
using System.Collections.Generic;
using PrivetorUtilities;

public class WorldBossMainHistoryItem : ListItem
{
	public UILabel lblDamageTxt;
	public UILabel lblTimeStamp;
	public UISprite spriteLine;

	public static string TypeName = "WorldBossMainHistoryItem";
	public override string Type
	{
		get
		{
			return TypeName;
		}
	}

	public void Init(WorldBossVO.History history, int index)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("player", history.player_name);
		param.Add("damage", PrivetorUtilities.Utils.NumSimlify(history.damage));
		lblDamageTxt.text = DI18n.T("worldboss.history_description", param);

		// The Unix timestamp is shown as year-month-day hour:minute:second.
		lblTimeStamp.text = PrivetorUtilities.Utils.FromUnixTime(history.timestamp).ToString("yyyy-MM-dd HH:mm:ss");

		// The first row has no separator line.
		spriteLine.gameObject.SetActive(!(index == 0));
	}
}
