/*
 * Shows the quest avatar and a tip bubble beside it. SetAvatar maps an avatar name to a texture
 * and loads it only when the name differs from the last one. SetLabel fills the bubble, stretches
 * its background to fit the text, and records whether the text is a new-quest tip rather than the
 * claim prompt. OnQuestClick passes the click to OnQuestClickHandler and hides that new-quest tip
 * once the handler returns true, while InitTween makes the bubble slide back and forth.
 */
using UnityEngine;
using System;

public class ChromeQuest : MonoBehaviour
{
	TweenPosition tween;
	public UITexture AvatarTexture;
	public UISprite BackGround;
	public UISprite ReelTail;
	public UILabel TipsLabel;
	public GameObject Tips;
	private bool  isNewQuestLabel = false;
	
	private string _avatar;//目前quest_Avatar的路径有时会变，先加一个每次进mainchrome的时候重新赋值一次
	
	/// <summary>
	/// 这个Handler用于让chromequest可以一起做事，不过同时任务还是ChapterQuestMgr在跑。
	/// </summary>
	public Func<bool> OnQuestClickHandler = null;
	
	/// <summary>
	/// 这个东西用来 说明每条约定说多少次。
	/// </summary>
	public int tipLoopTimes = 5;
	
	public void OnQuestClick()
	{
		if( OnQuestClickHandler != null )
		{
			bool ret = OnQuestClickHandler();
			// Only a new-quest tip is hidden; the claim prompt stays visible after a handled
			// click.
			if (ret && isNewQuestLabel)
			{
				this.Tips.gameObject.SetActive(false);
				this.isNewQuestLabel = false;
			}
		}
	}
	
	public void SetAvatar(string avatar)
	{
		if (_avatar != avatar)
		{
			_avatar = avatar;
			string name = "daedalus_chrome";
			// Unknown names fall back to daedalus_chrome, the same texture used for "daedalus".
			switch (avatar)
			{
			case "cassandra" :
				name = "upsell";
				break;
			case "allecto" :
				name = "allecto_chrome";
			break;
			case "daedalus" :
				name = "daedalus_chrome";
				break;
			}
			AssetManager.Instance.LoadTexture(name, delegate(Texture2D tex){
				// If the loader returns no texture, the previous one stays in place.
				if(tex)
				{
					AvatarTexture.mainTexture = tex;
					AvatarTexture.gameObject.SetActive(false);
					AvatarTexture.gameObject.SetActive(true);
				}
			}, AvatarTexture, "UITextures/quest_avatar/" + name);
		}
	}
	
	public void SetLabel(bool shouldshow, string context)
	{
		if( !shouldshow )
		{
			this.Tips.gameObject.SetActive(false);
			return;
		}
		
		// Null text with shouldshow true leaves the bubble in its current state.
		if( context == null ) return;
		
		
		this.Tips.gameObject.SetActive(true);
		this.TipsLabel.text = context;
		float width = TipsLabel.relativeSize.x * TipsLabel.transform.localScale.x;
		Vector3 scale = BackGround.transform.localScale;
		// The background is the label's rendered width plus 50, and the tail sits 5 units inside
		// its right end. Example: text 100 wide gives a background of 150 and a tail at +145 on x.
		scale.x = width + 50;
		BackGround.transform.localScale = scale;
		scale.x -= 5;
		scale.y = 0;
		scale.z = 0;
		ReelTail.transform.localPosition = BackGround.transform.localPosition + scale;
		
		// Any text other than the localized claim string counts as a new-quest tip.
		if (context != PrivetorUtilities.DI18n.T("common.claimequest"))
		{
			isNewQuestLabel = true;
		}
		else
		{
			isNewQuestLabel = false;
		}
	}
	
	public void Awake()
	{
		Tips.gameObject.SetActive(false);
	}
	
	public void InitTween()
	{
		// Only one tween is created; later calls do nothing.
		if( tween != null ) return;
		
		tween = UITweener.Begin<TweenPosition>(Tips, 0.4f);
		tween.style = UITweener.Style.PingPong;
		tween.from = Tips.gameObject.transform.localPosition;
		// The bubble ping-pongs between its current position and 40 units to the right, taking 0.4
		// seconds each way.
		tween.to = tween.from;
		tween.to.x += 40f;
	}
	
	public void ResetTips()
	{
	}
	
	void Update()
	{
	}
}
