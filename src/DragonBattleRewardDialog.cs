/*
 * Shows the points a dragon arena battle earned and builds the dialog's layout from the result.
 * Show opens the dialog through the dialogs proxy with the battle response. SetData fills every
 * label from the response's battle_result and from localized keys. It then shows only the bonus
 * rows that apply, stacks them downward, stretches the background, and moves the total row and the
 * Next button to fit. The Next button runs nextHandler.
 */
using System;
using UnityEngine;

public class DragonBattleRewardDialog : DialogContent, IUIPage
{
	/// <summary>
	/// Called by OnNext; while it is null, Next does nothing.
	/// </summary>
	public Action nextHandler;
	
	[AutoBind] public UILabel lblWinValue;
	[AutoBind] public UILabel lblLoseValue;
	[AutoBind] public UILabel lblLatestRecordPoint;

	[AutoBind] public UILabel lblWinningStreak;
	[AutoBind] public UILabel lblWinningStreakValue;
	[AutoBind] public UILabel lblWinningStreakPoint;

	[AutoBind] public UILabel lblDominationReward;
	[AutoBind] public UILabel lblDominationRewardPoint;

	[AutoBind] public UILabel lblChain;
	[AutoBind] public UILabel lblChainValue;

	[AutoBind] public UILabel lblDragonBonus;
	[AutoBind] public UILabel lblDragonBonusValue;

	[AutoBind] public UILabel lblTotalPoint;
	[AutoBind] public UILabel lblTotalPointValue;

	[AutoBind] public UILabel lblNext;

	[AutoBind] public UILabel lblPts0;
	[AutoBind] public UILabel lblPts1;
	[AutoBind] public UILabel lblPts2;
	[AutoBind] public UILabel lblPts3;

	[AutoBind] public UISprite sprLowMemBg;
	[AutoBind] public UILabel lblCurrentRecord;

	[AutoBind] public UISprite sprBg;

	[AutoBind] public GameObject winStreakGroup;
	[AutoBind] public GameObject dominationGroup;
	[AutoBind] public GameObject chainGroup;
	[AutoBind] public GameObject dragonBonusGroup;
	[AutoBind] public GameObject totalGroup;
	[AutoBind] public GameObject btnNext;

	[AutoBind] public UILabel lblWin;
	[AutoBind] public UILabel lblLose;

	public UIAnchorAdjustor adjustor;

	#region unity
	public override void Awake()
	{
		if (!Application.isPlaying)
			return;
		// The low-memory background is shown only on devices flagged as low memory and is hidden
		// on all others.
		sprLowMemBg.gameObject.SetActive(PrivetorUtilities.Utils.IsLowMemoryDevice);
	}

	#endregion

	#region method
	public void SetData(DragonArenaProxy.DragonArenaBattleResponseVO vo)
	{
		lblCurrentRecord.text = PrivetorUtilities.DI18n.T("dialogs.dragonarena.battleresult.currentrecord");
		lblWinValue.text = vo.result.battle_result.w.ToString();
		lblLoseValue.text = vo.result.battle_result.l.ToString();
		lblLatestRecordPoint.text = vo.result.battle_result.battle_result_pts.ToString();

		lblWinningStreak.text = PrivetorUtilities.DI18n.T("dialogs.dragonarena.maxwinningstreak");;
		lblWinningStreakValue.text = vo.result.battle_result.max_winning_streak.ToString();
		lblWinningStreakPoint.text = vo.result.battle_result.win_streak_pts.ToString();

		lblDominationReward.text = PrivetorUtilities.DI18n.T("dialogs.dragonarena.battleresult.dominationreward");
		lblDominationRewardPoint.text = vo.result.battle_result.domination_reward_pts.ToString();

		lblChain.text = PrivetorUtilities.DI18n.T("dialogs.dragonarena.bonustime");
		lblChainValue.text = vo.result.battle_result.chain.ToString();

		lblDragonBonus.text = PrivetorUtilities.DI18n.T("dialogs.dragonarena.battleresult.dragonbonus");
		lblDragonBonusValue.text = vo.result.battle_result.dragon_bonus.ToString();

		lblTotalPoint.text = PrivetorUtilities.DI18n.T("dialogs.dragonarena.score");
		lblTotalPointValue.text = vo.result.battle_result.total_pts.ToString();

		lblNext.text = PrivetorUtilities.DI18n.T("dialogs.dragonarena.battleresult.next");

		// All four point-unit labels share one translated string.
		lblPts0.text = lblPts1.text = lblPts2.text = lblPts3.text = PrivetorUtilities.DI18n.T("dialogs.dragonarena.pts");

		lblWin.text = PrivetorUtilities.DI18n.T("dialogs.dragonarena.W") + ":";
		lblLose.text = PrivetorUtilities.DI18n.T("dialogs.dragonarena.L") + ":";

		// Runs after all label texts are set and before the bonus rows are positioned.
		adjustor.UpdateLayout();

		// All four bonus rows start hidden, so a row from an earlier response does not stay
		// visible.
		winStreakGroup.SetActive(false);
		dominationGroup.SetActive(false);
		chainGroup.SetActive(false);
		dragonBonusGroup.SetActive(false);
		
		// offset is the y of the next visible row, dy is the spacing per row, and height is the
		// background height with no bonus rows.
		float offset = 0;
		float dy = 40;
		float height = 84;
		if(vo.result.battle_result.win_streak_pts > 0)
		{
			winStreakGroup.SetActive(true);
			Vector3 pos = winStreakGroup.transform.localPosition;
			pos.y = offset;
			offset -= dy;
			height += dy;
			winStreakGroup.transform.localPosition = pos;
		}
		if(vo.result.battle_result.domination_reward_pts > 0)
		{
			dominationGroup.SetActive(true);
			Vector3 pos = dominationGroup.transform.localPosition;
			pos.y = offset;
			offset -= dy;
			height += dy;
			dominationGroup.transform.localPosition = pos;
		}
		// The chain and dragon bonus rows need a value above 1, while the two point rows need a
		// value above 0.
		if(vo.result.battle_result.chain > 1)
		{
			chainGroup.SetActive(true);
			Vector3 pos = chainGroup.transform.localPosition;
			pos.y = offset;
			offset -= dy;
			height += dy;
			chainGroup.transform.localPosition = pos;
		}
		if(vo.result.battle_result.dragon_bonus > 1)
		{
			dragonBonusGroup.SetActive(true);
			Vector3 pos = dragonBonusGroup.transform.localPosition;
			pos.y = offset;
			offset -= dy;
			height += dy;
			dragonBonusGroup.transform.localPosition = pos;
		}

		// Worked example: win streak 15 pts, domination 0, chain 2 and dragon bonus 1. The win
		// streak row goes to y 0 and the chain row to y -40. That leaves offset at -80 and a
		// background height of 84 + 80 = 164.
		Vector3 ts = sprBg.transform.localScale;
		ts.y = height;
		sprBg.transform.localScale = ts;

		Vector3 tp = totalGroup.transform.localPosition;
		// The bonus rows get an absolute y, but the total row and the Next button move relative to
		// where they already are. Each further SetData call therefore shifts them by offset again.
		tp.y += offset;
		totalGroup.transform.localPosition = tp;

		tp = btnNext.transform.localPosition;
		tp.y += offset;
		btnNext.transform.localPosition = tp;
	}

	public static void Show(DragonArenaProxy.DragonArenaBattleResponseVO vo)
	{
		DialogsProxy proxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
		// The dialog is looked up by this key and receives vo as its data.
		proxy.OpenDialog("DRAGON_BATTLEREWARD_DIALOG", vo, false);
	}
	#endregion

	#region events handler

	void OnNext()
	{
		if(nextHandler != null)
			nextHandler();
	}

	#endregion
}
