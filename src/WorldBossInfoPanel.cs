/*
 * View for the world boss info dialog. SetData redraws everything from a WorldBossActivityVO: the
 * phase label and countdown, button availability, the top ten ranking, the player's own rank, the
 * reward chests and the buff labels. Buying an attack buff goes through the proxy, then plays a
 * short rolling-number animation before showing the rolled and final buff. The up arrow hides
 * itself 1.5 seconds later unless another roll starts. The enter button delegates to
 * OnEnterAction, which the mediator sets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorldBossInfoPanel : MonoBehaviour
{
	public UIImageButton imageBtnEnter;
	
	public UILabel lblTimeTag;
	public UILabel lblTimeRemain;
	public UILabel lblFinalBuff;
	public UILabel lblRandomBuff;
	public UISprite spriteArrow;
	
	public WorldBossRankItem[] rankItems;
	public WorldBossRankItem selfRankItem;
	
	public UILabel lblEmptyRank;
	
	public WorldBossChestTip chest1;
	public WorldBossChestTip chest2;
	public WorldBossChestTip chest3;
	
	public UILabel lblBuffBtn;
	public UILabel lblFree;
	public UILabel lblBuffCost;
	public GameObject rubyIcon;
	public UIImageButton btnBuyBuff;
	
	public UISprite chestProgress;
	
	public UILabel lblBuffTip;
	
	public System.Action OnEnterAction;
	
	/// <summary>
	/// Set while the roll animation runs; HideUpArrow checks it so that it stops without hiding the
	/// arrow once a new roll begins.
	/// </summary>
	private bool playingAnimation = false;
	public void SetData(WorldBossActivityVO vo)
	{
		// States other than prepare, attack, show and wait leave the label empty; show and wait
		// choose win or lose text by whether the boss died.
		string tag = string.Empty;
		if(vo.state == "prepare")
		{
			tag = PrivetorUtilities.DI18n.T("ava.timeline.battle_begin");
		}
		else if(vo.state == "attack")
		{
			tag = PrivetorUtilities.DI18n.T("ava.timeline.battle_end");
		}
		else if(vo.state == "show")
		{
			if(vo.bossDead)
			{
				tag = PrivetorUtilities.DI18n.T("worldboss.event_end_win");
			}else
			{
				tag = PrivetorUtilities.DI18n.T("worldboss.event_end_lose");
			}
		}
		else if(vo.state == "wait")
		{
			if(vo.bossDead)
			{
				tag = PrivetorUtilities.DI18n.T("worldboss.next_event_win");
			}else
			{
				tag = PrivetorUtilities.DI18n.T("worldboss.next_event_lose");
			}
		}
		
		lblTimeTag.text = tag;
		FreshRemainTime(vo.endTimeStamp);
		
		// Entering is allowed only during the attack phase. Buffs can be bought in prepare or
		// attack while below the configured maximum.
		imageBtnEnter.isEnabled = vo.state == "attack";
		bool enableIncrBuff = (vo.state == "attack" || vo.state == "prepare") && vo.attackBuff< WorldBossProxy.Instance.Config.max_attack_buff;
		btnBuyBuff.isEnabled = enableIncrBuff ;
		
		// At most ten ranks are shown, so rankItems needs at least ten slots; e.g. 3 entries fill
		// slots 0 to 2 and clear slots 3 to 9 with null.
		int len = Mathf.Min(10, vo.rank_list.Count);
		for(int i =0; i< len; ++i)
		{
			rankItems[i].SetData(vo.rank_list[i], false);
		}
		for(int i =len; i < 10; ++i)
		{
			rankItems[i].SetData(null, false);
		}
		
		lblEmptyRank.gameObject.SetActive(len == 0);
		
		// The second argument is true only when the ranking is empty.
		selfRankItem.SetData(vo.self_rank_info, len == 0);
		
		lblFinalBuff.text = vo.attackBuff + "%";
		lblRandomBuff.text = string.Empty;
		
		SetChestState(vo);
		SetChestProgress(vo.self_reward_info);
		// A random buff of 0 hides the arrow, and the cost and free labels are reset to match the
		// current buff.
		InitBuffUI(0, vo.attackBuff);
		
		Dictionary<string, object> param2 = new Dictionary<string, object>();
		param2.Add("max_buff", WorldBossProxy.Instance.Config.max_attack_buff);
		lblBuffTip.text = PrivetorUtilities.DI18n.T("worldboss.buff_tips", param2);
		
	}
	
	public void FreshRemainTime(int timeEnd)
	{
		// Clamped at zero, so a past end time shows 0 rather than a negative countdown.
		int remainSecond = Mathf.Max(timeEnd - ApplicationVO.CurrentServerTime, 0);
		lblTimeRemain.text = StringFormatter.FormatTime6(remainSecond, 2);
	}
	
	private void SetChestState(WorldBossActivityVO vo)
	{
		// All three chests share one received flag; each is available only when its reward name is
		// in the list.
		chest1.SetState(1, vo.self_reward_info.receive_rewards, vo.self_reward_info.reward_names.Contains("participate"));

		chest2.SetState(2, vo.self_reward_info.receive_rewards, vo.self_reward_info.reward_names.Contains("rank"));
		
		chest3.SetState(3, vo.self_reward_info.receive_rewards, vo.self_reward_info.reward_names.Contains("damage"));
	}
	
	private void SetChestProgress(WorldBossVO.RewardOfSelf selfReward)
	{
		int count = 0;
		if(selfReward.reward_names.Contains("participate"))
		{
			++count;
		}
		if(selfReward.reward_names.Contains("damage"))
		{
			++count;
		}
		if(selfReward.reward_names.Contains("rank"))
		{
			++count;
		}
		// Fraction of the three reward names earned; e.g. participate and damage give 2/3, about
		// 0.667.
		chestProgress.fillAmount = (count * 1f) / 3;
	}
	
	private IEnumerator Start()
	{
		yield return null;
	}
	
	private float ScrollViewHeight ()
	{
		float uiRootScaledHeight = NGUITools.FindInParents<UIRoot>(this.gameObject).manualWidth;
		float uiRootRealHeight = uiRootScaledHeight / Screen.width * Screen.height;
		float scrollViewHeight = uiRootRealHeight - 93 - 266;
		return scrollViewHeight;
	}
	
	public void OnEnter()
	{
		if(OnEnterAction!=null)
		{
			OnEnterAction();
		}
	}
	
	public void IncreaseBuffer()
	{
		// The first buff, while attackBuff is 0, is free, so the ruby check applies only after
		// that. A player short of rubies gets the payment list requested instead of a purchase.
		bool bFree = WorldBossProxy.Instance.WorldBossActivityVo.attackBuff == 0;
		int cost = WorldBossProxy.Instance.Config.attack_buff_cost;
		if(!bFree && cost > PlayerProxy.Instance.PlayerVO.rubies)
		{
			ApplicationFacade.Instance.SendNotification("requestPaymentList");

			return;
		}
		
		WorldBossProxy.Instance.BuyAttackBuff(
			delegate(WorldBossVO.AttackBuff buff)
			{
				// The button stays disabled during the animation and is re-enabled afterwards only
				// if the final buff is still below the maximum.
				btnBuyBuff.isEnabled = false;
				StartAnimation(buff);
			});
	}
	
	private void StartAnimation(WorldBossVO.AttackBuff buff)
	{
		spriteArrow.gameObject.SetActive(false);
		lblRandomBuff.text = string.Empty;
		StopCoroutine(HideUpArrow());
		// PlayAnimation sets playingAnimation before its first yield, so an earlier HideUpArrow
		// still waiting exits on its next frame without hiding anything.
		StartCoroutine(PlayAnimation(buff));
	}
	
	private IEnumerator PlayAnimation(WorldBossVO.AttackBuff buff)
	{
		playingAnimation = true;
		
		float duration = 1f;
		int value = 0;
		
		// Rolls the label for about one second, changing every other frame because each pass
		// yields twice.
		while(duration>=0)
		{
			duration-=Time.deltaTime;
			value++;
			// Cycles through +05, +10, +15 and +20 percent; value is already 1 on the first pass,
			// so the roll starts at +10.
			int index = value % 4;
			string buffValue = (5*(index+1)).ToString("00");
			lblRandomBuff.text = "+" + buffValue + "%";
			yield return null;
			
			yield return null;
		}
		
		playingAnimation = false;
		InitBuffUI(buff.random_buff, buff.final_buff);
		btnBuyBuff.isEnabled = buff.final_buff < WorldBossProxy.Instance.Config.max_attack_buff  ;
		
		StartCoroutine(HideUpArrow());
	}
	
	private IEnumerator HideUpArrow()
	{
		float totalTime = 0f;
		// Waits up to 1.5 seconds and gives up if a new roll starts in the meantime.
		while(!playingAnimation && totalTime < 1.5f)
		{
			totalTime += Time.deltaTime;
			yield return null;
		}
		if(!playingAnimation)
		{
			spriteArrow.gameObject.SetActive(false);
			lblRandomBuff.text = string.Empty;
		}
		
	}
	
	private void InitBuffUI(int random_buff, int final_buff)
	{
		lblFinalBuff.text = final_buff + "%";
		spriteArrow.gameObject.SetActive(random_buff!= 0);
		if(random_buff == 0)
		{
			lblRandomBuff.text = string.Empty;
		}
		else
		{
			lblRandomBuff.text = "+" + random_buff + "%";
		}
		// The cost and ruby icon show only once a buff has been bought. At 0 the free label
		// replaces the button text, matching IncreaseBuffer's free rule.
		lblBuffCost.gameObject.SetActive(final_buff!= 0);
		rubyIcon.SetActive(final_buff!= 0);
		if(final_buff == 0)
		{
			lblFree.text = PrivetorUtilities.DI18n.T("common.free");
			lblBuffBtn.text = string.Empty;
		}
		else
		{
			lblFree.text = string.Empty;
			lblBuffBtn.text = PrivetorUtilities.DI18n.T("worldboss.button_increase");
			lblBuffCost.text = WorldBossProxy.Instance.Config.attack_buff_cost.ToString();
		}
	}
	
	
	public void OnClickChest()
	{
		DialogsProxy proxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
		// The activity's reward data is passed as the reward dialog's payload.
		proxy.OpenDialog("WorldBossRewardDialog", WorldBossProxy.Instance.WorldBossActivityVo.rewards, false);
	}
	
	public void DisplayInstruction()
	{
		DialogsProxy proxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
		// New servers use a different instruction text key; both keys receive the configured start
		// time and the maximum buff.
		string key = ApplicationVO.IsNewServer() ? "worldboss.introduce_f" : "worldboss.introduce";
		HelpContentMediator.DescParam param = new HelpContentMediator.DescParam();
		param.key = key;
		param.param = new Dictionary<string, object>();
		param.param.Add("time", WorldBossProxy.Instance.Config.begin_time);
		param.param.Add("max_buff", WorldBossProxy.Instance.Config.max_attack_buff);
		proxy.OpenDialog("helpContentDialog", param, false);
	}
}
