/*
 * One row in the ally-help list. It shows an ally's relic tier, the explorer's name, the helpers
 * out of 4 and the time left, plus a help button. The button reports the ally's id through
 * onClickAllyHelp. SetRemainTime can be called again on its own to refresh the countdown.
 */
using System;
using PrivetorUtilities;
using UnityEngine;

public class GrottoHelpItem : MonoBehaviour
{
	public UILabel remainingTimeLabel;
	public UISprite currentFrameSprite;
	public UILabel currentHostLabel;
	public UILabel currentHelperLabel;
	public UILabel currentNameLabel;
	public UISprite currentItemTypeSprite;
	public GrottoVO.AllyExplore allyInfo;

	public UIImageButton helpButton;
	public UILabel helpButtonLabel;

	public Action<long> onClickAllyHelp;

	public void SetData(GrottoVO.AllyExplore allyData)
	{
		allyInfo = allyData;
		helpButtonLabel.text = DI18n.T("dialogs.settings.help");
		// The 0-based relic value becomes the strings "1" to "4", which pick both the sprites and
		// the name below.
		InitRelicType((allyInfo.relic + 1).ToString());
		currentHostLabel.text = DI18n.T("alliancerelic.explorer_name") + "  " + allyInfo.allyName;
		currentHelperLabel.text = DI18n.T("alliancerelic.partner_name") + "  " + allyInfo.helperCount + "/4";
		// The button starts disabled if the player has already helped this ally.
		helpButton.isEnabled = !allyInfo.helped;

		SetRemainTime();
	}

	public void SetRemainTime()
	{
		var leftTimeToFinish = Math.Max(0, allyInfo.runAt - ApplicationVO.CurrentServerTime);
		// Once the time is up, the button is disabled even if the ally was not helped; nothing
		// here turns it back on.
		if (leftTimeToFinish == 0)
		{
			helpButton.isEnabled = false;
		}
		remainingTimeLabel.text = DI18n.T("common.timeleft") + ":[ff0000]" + StringFormatter.FormatTime(leftTimeToFinish);
	}

	private void InitRelicType(string allyType)
	{
		currentFrameSprite.spriteName = "grotto_frame_" + allyType;
		currentItemTypeSprite.spriteName = "grotto_relic_" + allyType;
		// Any other string leaves the name label as it was.
		switch (allyType)
		{
			case "1":
				currentNameLabel.text = DI18n.T("alliancerelic.common_relic.name");
				currentNameLabel.color = GrottoVO.Relic_0_Color;
				break;

			case "2":
				currentNameLabel.text = DI18n.T("alliancerelic.uncommon_relic.name");
				currentNameLabel.color = GrottoVO.Relic_1_Color;
				break;

			case "3":
				currentNameLabel.text = DI18n.T("alliancerelic.rare_relic.name");
				currentNameLabel.color = GrottoVO.Relic_2_Color;
				break;

			case "4":
				currentNameLabel.text = DI18n.T("alliancerelic.epic_relic.name");
				currentNameLabel.color = GrottoVO.Relic_3_Color;
				break;
		}
	}

	void HelpOneOnclick()
	{
		// Passes the ally's id, not the relic's, to the listener.
		Debuger.Log("allyid : " + allyInfo.allyId);
		if (onClickAllyHelp != null)
		{
			onClickAllyHelp(allyInfo.allyId);
		}
	}
}
