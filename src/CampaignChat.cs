/*
 * Plays a short conversation between a boss and NPCs, one message per speaker turn.
 * BeginWithChatMessage stores parallel arrays of avatar keys and messages, then starts the first
 * turn. Each turn fades out the previous speaker, fades in the next one, then its speech bubble,
 * then types its text one character at a time. Timing runs through DelayRun and Update, a
 * frame-counted queue of pending actions. OnClick first completes the typing, and otherwise moves
 * to the next turn only once the queue is empty. After the third message it asks the owning
 * CampaignDialog to destroy the chat.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class CampaignChat : MonoBehaviour
{
	public UISprite Backgroud;
	public UITexture Boss;
	public UITexture Npc;
	public UILabel BossLabel;
	public UILabel NpcLabel;
	public UISprite BossMsgSprite;
	public UISprite NpcMsgSprite;
	public CampaignDialog CampaignDialog;
    private UILabel TypingLabel;
    private string ObjText;
	
	/// <summary>
	/// Length of every fade or slide, in seconds; DelayRun turns 0.4 into 12 frame ticks.
	/// </summary>
	private const float duration = 0.4f;
	private Vector3 NpcDismissPosition = new Vector3(-300,0,0);
	private Vector3 NpcShowPosition = new Vector3(0,0,0);

	private string[] avatars;
	private string[] messages;
	private int messageIndex;

    /// <summary>
    /// Clears the label and appends one character of words every 0.03 s until NextChar cancels
    /// itself; OnClick reads TypingLabel and ObjText to tell whether typing is still running.
    /// </summary>
    private void SetTypingLabel(UILabel label, string words)
    {
        TypingLabel = label;
        ObjText = words;
		TypingLabel.text = string.Empty;
        InvokeRepeating ("NextChar", 0.0f, 0.03f);
    }

    private void NextChar()
    {
        if (TypingLabel.text.Length < ObjText.Length)
        {
            TypingLabel.text += ObjText[TypingLabel.text.Length];
        }
        else
        {
            CancelInvoke("NextChar");
        }
    }

    private void CompletTextAnim()
    {
		TypingLabel.text = ObjText;
	}

	/// <summary>
	/// Loads the NPC portrait from the quest_avatar texture folder. The avatar slides in from x =
	/// -300 while fading in over 0.4 s. The bubble fades in at 0.4 s, and the label fades in and
	/// starts typing at 0.8 s.
	/// </summary>
	private void NpcShow(string npcimg, string npcwords)
	{
		AssetManager.Instance.LoadTexture(npcimg,(tex) =>
		                          {
			if(tex)
			{
				this.Npc.mainTexture = tex;
			}
			
		},this.Npc,"UITextures/quest_avatar/" + npcimg);
		this.NpcMsgSprite.alpha = 0;
		this.NpcLabel.text = string.Empty;
		this.NpcLabel.alpha = 0;
		
		var position = UITweener.Begin<TweenPosition>(this.Npc.gameObject, duration);
		position.from = NpcDismissPosition;
		position.to = NpcShowPosition;
		var alpha = UITweener.Begin<TweenAlpha>(this.Npc.gameObject, duration);
		alpha.from = 0;
		alpha.to = 1;
		DelayRun(duration, () =>
		         {
			alpha = UITweener.Begin<TweenAlpha>(this.NpcMsgSprite.gameObject, duration);
			alpha.to = 1;
		});
		DelayRun(duration+0.4f, () =>
		         {
			alpha = UITweener.Begin<TweenAlpha>(this.NpcLabel.gameObject, duration);
			alpha.to = 1;
			SetTypingLabel(this.NpcLabel,npcwords);
		});
	}

	private void NpcDismiss()
	{
		var alpha = UITweener.Begin<TweenAlpha>(this.Npc.gameObject, duration);
		alpha.to = 0;
		alpha = UITweener.Begin<TweenAlpha>(this.NpcMsgSprite.gameObject, duration);
		alpha.to = 0;
		alpha = UITweener.Begin<TweenAlpha>(this.NpcLabel.gameObject, duration);
		alpha.to = 0;
	}

	/// <summary>
	/// Same staging as NpcShow, but the boss does not slide in; it only fades up from whatever
	/// alpha BossDismiss left.
	/// </summary>
	private void BossShow(string bosswords)
	{
		this.BossLabel.text = string.Empty;
		var alpha = UITweener.Begin<TweenAlpha>(this.Boss.gameObject, duration);
		alpha.to = 1;
		DelayRun(duration, () =>
		         {
			alpha = UITweener.Begin<TweenAlpha>(this.BossMsgSprite.gameObject, duration);
			alpha.to = 1;
		});
		DelayRun(duration+0.4f, () =>
		         {
			alpha = UITweener.Begin<TweenAlpha>(this.BossLabel.gameObject, duration);
			alpha.to = 1;
			SetTypingLabel(this.BossLabel,bosswords);
		});
    }
	/// <summary>
	/// Dims the boss to half alpha instead of hiding it, so the boss stays visible behind NPC
	/// turns.
	/// </summary>
	private void BossDismiss()
	{
		var alpha = UITweener.Begin<TweenAlpha>(this.Boss.gameObject, duration);
		alpha.to = 0.5f;
		alpha = UITweener.Begin<TweenAlpha>(this.BossMsgSprite.gameObject, duration);
		alpha.to = 0;
		alpha = UITweener.Begin<TweenAlpha>(this.BossLabel.gameObject, duration);
		alpha.to = 0;
	}



	
	/// <summary>
	/// Hides every element so the first turn's fades start from invisible.
	/// </summary>
	private void Awake()
	{
		this.Boss.alpha = 0;
		this.Npc.alpha = 0;
		this.BossMsgSprite.alpha = 0;
		this.NpcMsgSprite.alpha = 0;
		this.BossLabel.text = string.Empty;
		this.NpcLabel.text = string.Empty;
	}

	public void BeginWithChatMessage(string[] avatars, string[] messages)
	{
		this.avatars = avatars;
		this.messages = messages;	
		NextAnimation();
	}

	public void OnClick ()
	{
        // A click during typing only completes the text. Clicks while delayed actions are still
        // queued are ignored, so a turn cannot start mid-transition.
        if (TypingLabel != null && ObjText != null && TypingLabel.text.Length < ObjText.Length)
        {
			TypingLabel.text = ObjText;
		}
		else if (delayActions.Count == 0)
		{
			// messageIndex has already been incremented, so 3 means the third message is on
			// screen.
			if (messageIndex == 3)
			{
                CampaignDialog.DestroyCampaignChat();
			}
			else
			{
				NextAnimation();
			}
		}
	}

	/// <summary>
	/// Avatar key "boss" selects the boss; any other key is used as the NPC texture name.
	/// currentIndex is captured for the delayed lambdas because messageIndex is incremented before
	/// they run. After a dismiss, a boss appears after 0.4 s and an NPC after 0.8 s.
	/// </summary>
	public void NextAnimation()
	{
		bool needDismiss = false;
		int currentIndex = this.messageIndex;
		if(messageIndex > 0)
		{
			if (avatars[currentIndex-1] == "boss") 
			{
				this.BossDismiss();
				needDismiss = true;
			} 
			else 
			{
				this.NpcDismiss();
				needDismiss = true;
			}
		}
		if (avatars[currentIndex] == "boss")
		{
			if(needDismiss)
			{
				DelayRun(duration , () => {
					this.BossShow(messages[currentIndex]);
				});
			}
			else
			{
				this.BossShow(messages[currentIndex]);
			}
		} 
		else
		{
			if(needDismiss)
			{
				DelayRun(duration+0.4f, () => {
					this.NpcShow(avatars[currentIndex],messages[currentIndex]);
				});
			}
			else
			{
				this.NpcShow(avatars[currentIndex],messages[currentIndex]);
			}
		}
		messageIndex ++;
	}


	public class DelayAction {
		public int ticks;
		public Action action;
	}
	
	private void DelayRun(float duration, Action action)
	{
		var delayAction = new DelayAction();
		// Converts seconds to frame ticks at 30 per second; the fraction is truncated.
		delayAction.ticks = (int)(30 * duration);
		delayAction.action = action;
		delayActions.Add(delayAction);
	}
	
	private List<DelayAction> delayActions = new List<DelayAction>();
	private void Update()
	{
		// Ticks down every pending action once per frame. An action whose ticks reached 0 runs on
		// the next frame. Due actions are collected first and run after the loop, because removing
		// entries or queuing new ones with DelayRun cannot happen while delayActions is being
		// enumerated.
		if (delayActions != null && delayActions.Count > 0) {
			List<DelayAction> removes = null;
			foreach (var d in delayActions) {
				if (d.ticks <= 0) {
					if (removes == null)
						removes = new List<DelayAction>();
					removes.Add (d);
				}
				else
					--d.ticks;
			}
			
			if (removes != null) {
				foreach (var d in removes) {
					d.action ();
					delayActions.Remove(d);
				}
			}
		}
	}
}
