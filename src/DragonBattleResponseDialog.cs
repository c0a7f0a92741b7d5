/*
 * Fills a dragon arena battle result dialog from a battle response. SetData shows the win or lose
 * group, moves the button row, writes localized labels and record counts, and disables replay
 * under some conditions. It also copies each dragon's skill level and experience into DragonExtVO
 * and fills numbered exp rows. Show opens the dialog by its registered name through the dialogs
 * proxy, OnReplay and OnNext forward to caller-set handlers, and ShowAnimation reveals the win or
 * lose animation behind a mask.
 */
using System;
using UnityEngine;
using PrivetorUtilities;

public class DragonBattleResponseDialog : DialogContent, IUIPage
{
	public Action nextHandler;
	public Action replayHandler;
	
	[AutoBind]
	public UILabel lblWinValue;
	[AutoBind] 
	public UILabel lblLoseValue;
	[AutoBind]
	public UILabel lblCurrentRecord;
	[AutoBind]
	public UILabel lblWinningStreak;
	[AutoBind]
	public UILabel lblWinningStreakValue;
	[AutoBind]
	public UILabel lblReplay;
	[AutoBind]
	public UILabel lblNext;
	[AutoBind]
	public UILabel lblMatchLeft;
	[AutoBind]
	public UILabel lblMatchLeftValue;
	[AutoBind]
	public UILabel lblTips1;
	[AutoBind]
	public UILabel lblTips2;
	[AutoBind]
	public UISprite sprLowMemBg;
	
	[AutoBind]
	public GameObject winGroup;
	[AutoBind]
	public GameObject loseGroup;
	[AutoBind]
	public GameObject loseHint;
	[AutoBind]
	public GameObject buttons;
	
	[AutoBind] public GameObject dialogBody;
	[AutoBind] public GameObject btnReplay;
	[AutoBind] public UILabel lblWin;
	[AutoBind] public UILabel lblDefeat;
	[AutoBind] public UILabel lblWinRecord;
	[AutoBind] public UILabel lblLoseRecord;
	
	[AutoBind] public ArenaFightAnimation winAnim;
	[AutoBind] public ArenaFightAnimation loseAnim;
	[AutoBind] public UITexture animMask;

	public GameObject expGroup;

	public UIAnchorAdjustor adjustor;

	/// <summary>
	/// SetData uses these as the button row's local y, one for a win and one for a loss; both
	/// default to -595, so by default the row sits at the same height either way.
	/// </summary>
	public float loseButtonPosY = -595;
	public float winButtonPosY = -595;
	
	public override void Awake()
	{
		// Outside play mode Awake returns early, so the low-memory background is only toggled
		// while the game runs.
		if (!Application.isPlaying) return;
		sprLowMemBg.gameObject.SetActive(PrivetorUtilities.Utils.IsLowMemoryDevice);
	}
	
	public void SetData(DragonArenaProxy.DragonArenaBattleResponseVO vo)
	{
		bool showSkillExp = ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.DRAGON_SKILL_EXP);
		bool win = vo.result.battle_result.win;
		
		winGroup.SetActive(win);
		loseGroup.SetActive(!win);
		// The lose hint shows only on a loss, and only while the skill-exp feature flag is off.
		loseHint.SetActive(showSkillExp ? false : !win);
		
		Vector2 tmpPos = buttons.transform.localPosition;
		tmpPos.y = win ? winButtonPosY : loseButtonPosY;
		buttons.transform.localPosition = tmpPos;
		
		lblCurrentRecord.text = DI18n.T("dialogs.dragonarena.battleresult.currentrecord"); 
		lblWinValue.text = vo.result.battle_result.w.ToString ();
		lblLoseValue.text = vo.result.battle_result.l.ToString();
		lblMatchLeft.text = DI18n.T("dialogs.dragonarena.matchleft");
		lblMatchLeftValue.text = vo.result.battle_result.match_left.ToString();
		lblWinningStreak.text = DI18n.T("dialogs.dragonarena.winningstreak"); 
		lblWinningStreakValue.text = vo.result.battle_result.winning_streak.ToString();
		lblTips1.text = DI18n.T("dialogs.dragonarena.battleresult.tip1"); 
		lblTips2.text = DI18n.T("dialogs.dragonarena.battleresult.tip2");
		lblReplay.text = DI18n.T("dialogs.dragonarena.battleresult.replay");
		lblNext.text = DI18n.T("dialogs.dragonarena.battleresult.next");
		
		lblWin.text = DI18n.T("dialogs.report.win");
		lblDefeat.text = DI18n.T("dialogs.report.defeated");
		lblWinRecord.text = DI18n.T ("dialogs.dragonarena.W") + ":";
		lblLoseRecord.text = DI18n.T ("dialogs.dragonarena.L") + ":";
		
	
		// Replay is disabled when the proxy reports an unknown dragon, on low-memory devices, or
		// when fights are skipped and the button carries a UIImageButton.
		if(DragonArenaProxy.IsHaveUnkownDragon  ||
			PrivetorUtilities.Utils.IsLowMemoryDevice || 
			(PrivetorUtilities.Utils.IsSkipFight && btnReplay.GetComponent<UIImageButton>() != null))
		{
			btnReplay.GetComponent<UIImageButton>().isEnabled = false;
		}

		expGroup.SetActive (showSkillExp);
		// Counts only dragons that have both skill_exp and skill_level entries, so rows exp1, exp2
		// and so on fill without gaps; if only dragons 1 and 3 have data, they take exp1 and exp2.
		int index = 0;
		for (int i = 0; i < DragonConstants.DRAGONS.Count; i++)
		{
			// Dragon ids are 1-based, so DRAGONS[i] is the dragon with id i + 1.
			int dragonId = i + 1;
			int[] newSkillLevel = null;
			int[] newSkillExp = null;
			if(vo.result.battle_result.skill_exp.TryGetValue(dragonId, out newSkillExp)
				&& vo.result.battle_result.skill_level.TryGetValue(dragonId, out newSkillLevel))
			{
				// Only the first element of each array is used, and it is written into the shared
				// DragonExtVO tables before the row is filled.
				DragonExtVO.DragonSkillLevel[dragonId] = newSkillLevel[0];
				DragonExtVO.DragonSkillExp[dragonId] = newSkillExp[0];
			}
			else
			{
				continue;
			}
			
			index++;
			Transform expItem = expGroup.transform.FindChild("exp"+index.ToString());
			expItem.gameObject.SetActive(true);
			string dragonName = DragonConstants.DRAGONS[i].ToLower();
			expItem.FindChild("dragonIco").GetComponent<LoadTexture>().spriteName = dragonName;
			
			expItem.FindChild("lblSkill").GetComponent<UILabel>().text = DI18n.T (DragonConstants.GetSkillName(dragonId));
			// For dragons 8 and 10, this overwrites the label just set, using the skill name key
			// with "01" appended.
			if (dragonId == 8 || dragonId == 10)
			{
				expItem.FindChild("lblSkill").GetComponent<UILabel>().text = DI18n.T (DragonConstants.GetSkillName(dragonId) + "01");
			}
			
			int[] oldSkillLevel = vo.result.battle_result.old_skill_level[dragonId];
			// The level-up text shows only when the new first level exceeds the old one: old 3 and
			// new 4 shows it, while equal levels give an empty label.
			expItem.FindChild("lblLvUp").GetComponent<UILabel>().text = (newSkillLevel[0] > oldSkillLevel[0])? DI18n.T("common.levelupsuccess") : string.Empty;
			
			int[] expAdd = vo.result.battle_result.skill_exp_add[dragonId];
			// With expAdd[0] = 25 this gives "+ 25 " followed by the localized exp word.
			expItem.FindChild("lblExp").GetComponent<UILabel>().text = "+ " + expAdd[0].ToString() + " " + DI18n.T("common.exp");
		}
		// Runs after the exp rows are activated, so the layout takes the newly shown rows into
		// account.
		adjustor.UpdateLayout();
	}

	
	/// <summary>
	/// Calls replayHandler only if the caller assigned one; otherwise it does nothing.
	/// </summary>
	void OnReplay()
	{
		if(replayHandler != null)
		{
			replayHandler();
		}
	}
	
	void OnNext()
	{
		if(nextHandler != null)
		{
			nextHandler();
		}
	}
	
	/// <summary>
	/// Opens the dialog by its registered name and hands it the response object.
	/// </summary>
	public static void Show(DragonArenaProxy.DragonArenaBattleResponseVO vo)
	{
		DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
		dialogsProxy.OpenDialog ("DRAGON_BATTLERESPONSE_DIALOG", vo, false);
	}

	/// <summary>
	/// Sets the title, turns off rank display and activates the chosen animation and the mask; the
	/// other animation is left as it is.
	/// </summary>
	public void ShowAnimation(bool win)
	{
		if (win) 
		{
						winAnim.titleLabel.text = DI18n.T ("dialogs.report.win");
						winAnim.SetNeedRank ( false );
						winAnim.gameObject.SetActive (true);
						animMask.gameObject.SetActive (true);
		} 
		else 
		{
						loseAnim.titleLabel.text = DI18n.T ("dialogs.report.defeated");
						loseAnim.SetNeedRank ( false );
						loseAnim.gameObject.SetActive (true);
						animMask.gameObject.SetActive (true);
		}
	}
}
