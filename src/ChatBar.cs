using System;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;


/// <summary>
/// Expandable chat bar showing the newest player messages; the expander button toggles it and a
/// tween slides it between two positions computed in Layout.
/// </summary>
public class ChatBar : MonoBehaviour, MainchromeMediator.IExpandable
{
	public ChatBarMainContainer MainContainer; // Main container holding only the chat.
	public GameObject ExpanderButtonContainer;
	public UISprite ExpanderButton;
	public UISprite ExpanderButtonBg;
	public UISprite ExpandButton; // Sprite to use when the actor can expand the chat bar
	public UISprite CollapseButton; // Sprite to use when the actor can collapse the chat bar
	public UISprite MessageBackground;
	public UISprite glowBg;
	public UIImageButton OpenPanelButton;
	private bool isExpanded = true;
	[NonSerialized] public TweenPosition ExpandTween;
	
	public event EventHandler ExpandButtonClicked;
	public event EventHandler MessagesContainerClicked;
	
	public Action afterExpandFinished;
	
	public void Awake()
	{	
		// This logic requires a running game object (not just constructed) to check
		// prefab or modal state, so we know whether to hook up button handlers.
		if (!Application.isPlaying)
			return;
		
		
		// Without an expander button no click handler is wired, and the glow and background-click
		// hooks below are skipped too.
		if (ExpanderButton == null)
			return;

		// Handle expander button click
		UIButtonMessage msg = ExpanderButtonBg.gameObject.GetComponent<UIButtonMessage>();
		
		if ( msg == null)
			msg = ExpanderButtonBg.gameObject.AddComponent<UIButtonMessage>();
		
		// UIButtonMessage calls the method by name, so renaming OnExpanderButtonClicked silently
		// breaks the expander.
		msg.target = this.gameObject;
		msg.functionName = "OnExpanderButtonClicked";
		
		// The glow starts hidden; SetExpanded shows it only while the bar is collapsed.
		glowBg.GetComponent<TweenAlpha>().enabled = false;
		glowBg.gameObject.SetActive(false);
		
		MainContainer.BackgroundButtonClicked += delegate
		{
			RaiseMessagesContainerClicked();
		};
	}
	
	void OnExpanderButtonClicked()
	{
		SetExpanded(!isExpanded);			
				
		if (ExpandButtonClicked != null)
			ExpandButtonClicked(this, EventArgs.Empty);
	}
	
	public bool IsExpanded 
	{
		get { return isExpanded; }
	}
	
	/// <summary>
	/// Layout must run first, since it creates ExpandTween; calling this earlier dereferences a
	/// null tween.
	/// </summary>
	public void SetExpanded(bool isExpanded)
	{
		this.isExpanded = isExpanded;
		
		// Update the expander sprite
		ExpanderButton.spriteName = isExpanded ? CollapseButton.spriteName : ExpandButton.spriteName;

		// Install animation hook
		ExpandTween.onFinished = delegate(UITweener t) {
			if (afterExpandFinished != null)
				afterExpandFinished();
		};
		
		// Play(true) runs from the collapsed position to the expanded one, Play(false) runs back.
		ExpandTween.Play(isExpanded);
		
		// Until fte_complete is set, toggling leaves the glow in whatever state it already had.
		if(ApplicationVO.fte_complete)
		{		
			glowBg.GetComponent<TweenAlpha>().enabled = !isExpanded;
			glowBg.gameObject.SetActive(!isExpanded);
		}
	}
	
	public string ExpandStatusPlayerPrefsKey 
	{
		get { return "isChatBarExpanded"; }
	}
	
	private ChatBarMessagesContainer MessagesContainer
	{
		get { return MainContainer.MessagesContainer; }
	}
	
	public void PushMessage(ChatMessageVO message)
	{
		// A message that is not a PlayerChatMessageVO arrives as null, and the Signature lookup in
		// the container then fails.
		MessagesContainer.PushMessage(message as PlayerChatMessageVO);
	}
	
	public void Clear()
	{
		MessagesContainer.Clear();	
	}
	
	protected void RaiseMessagesContainerClicked()
	{
		if (MessagesContainerClicked != null)
			MessagesContainerClicked(this, EventArgs.Empty);
	}
	
	/// <summary>
	/// When in chrome the parent is tweened, so the whole parent moves with the bar; otherwise the
	/// bar itself is scaled and tweened.
	/// </summary>
	public virtual void Layout(float width, float height, bool isInChrome = false)
	{
		GameObject parentObj;
		if (isInChrome)
		{
			parentObj = transform.parent.gameObject;
		
		}
		else
		{
			transform.localScale = Mainchrome.Scale;
		
			parentObj = gameObject;
		}

		ExpandTween = parentObj.GetComponent<TweenPosition>();
		if(ExpandTween == null)
			ExpandTween = parentObj.AddComponent<TweenPosition>();
		
		Vector3 vectOffset = Vector3.zero;
		
		// The current position becomes the expanded target, so calling Layout while the bar is
		// mid-tween or collapsed shifts both endpoints.
		Vector3 expandedPos = parentObj.transform.localPosition + vectOffset;
		
		ExpandTween.duration = 0.1f;
		ExpandTween.to = expandedPos;
				
		// Collapsed position sits one scaled background height lower, e.g. height 60 at scale 0.5
		// moves the bar down 30.
		float h = MessageBackground.gameObject.transform.localScale.y * transform.localScale.y;
		expandedPos.y = ExpandTween.to.y - h;
		ExpandTween.from = expandedPos;
		
		// Position the lower left right over the background
		ExpanderButtonContainer.transform.localPosition = new Vector3(ExpanderButtonBg.gameObject.transform.localScale.x/2,
			ExpanderButtonBg.gameObject.transform.localScale.y/2 + MessageBackground.gameObject.transform.localScale.y,
			0);
		
	
		// Adjust the width and height of the background, and in effect the chat bar as a whole
		MessageBackground.gameObject.transform.localScale = new Vector3(width, Height(), 1);
	
		
		// Open panel button is anchored at the right edge of the background
		Vector3 pos = OpenPanelButton.gameObject.transform.localPosition;
		pos.x = width;
		OpenPanelButton.gameObject.transform.localPosition = pos;
		
		// Resize the box collider that defines the clickable part and
		// determines where the panel drops from
		BoxCollider box = OpenPanelButton.GetComponent<BoxCollider>();
		// The collider sits at the button's right-edge pivot, so its center is shifted left by
		// half the width to cover the bar.
		box.size = new Vector3(width, Height(), 0);
	
		Vector3 center = box.center;
		center = new Vector3(-width/2, Height()/2, center.z);
		
		box.center = center;
		
		// Background transparency should have its center offset as well
		Transform t = OpenPanelButton.gameObject.transform.FindChild("Background");
		pos = t.localPosition;
		pos.y = Height()/2;
		t.localPosition = pos;
	}
	
	public float Height()
	{
		return MessageBackground.gameObject.transform.localScale.y;
	}
}
