/*
 * Drives a MinigameItem's box-and-item animations with NGUI tweens on child transforms found by
 * path ("ItemContainer", "Box", "Box/Container/Top"). The constructor captures the container's
 * scale and the lid's position so Reset can restore them, stop the lid's looping tween and drop
 * CloseBoxAnimComplete handlers. PlayWaitForOpeningAnim pulses a glow and then bobs the lid.
 * PlayCloseBoxAnim shrinks the item and then drops the lid, signalling completion through the
 * event.
 */
using UnityEngine;
using System;

public class MinigameItemAnim
{
	public event EventHandler CloseBoxAnimComplete;
	
	public MinigameItemAnim(MinigameItem item)
	{
		this.item = item;
		// These values are captured when the object is constructed, and Reset returns the
		// container and lid to exactly these values.
		itemContainerOriginalScale = ItemContainerTransform.localScale;
		boxTopOriginalPosition = BoxTopPosition;
	}

	private Transform ItemTransform
	{
		get 
		{
			return item.transform;
		}
	}

	private Transform ItemContainerTransform
	{
		get 
		{
			return ItemTransform.Find ("ItemContainer");
		}
	}

	private Transform BoxTransform
	{
		get 
		{
			return ItemTransform.Find ("Box");
		}
	}

	private Transform BoxTopTransform
	{
		get 
		{
			return BoxTransform.Find ("Container/Top");
		}
	}

	private Vector3 BoxTopPosition
	{
		get 
		{
			return BoxTopTransform.localPosition;
		}
		set 
		{
			BoxTopTransform.localPosition = value;
		}
	}
	
	private float BoxTopZ 
	{	
		get 
		{
			return BoxTopPosition.z;
		}
	}

	private GameObject BoxTopGO
	{
		get 
		{
			return BoxTopTransform.gameObject;
		}
	}
	
	public void PlayCloseBoxAnim()
	{
		const float ANIM_DURATION = 0.5f;

		item.TitleVisible = false;

		GameObject itemContainerGO = ItemContainerTransform.gameObject;

		// Shrink the item
		TweenScale tweenScale = TweenScale.Begin(itemContainerGO, ANIM_DURATION, Vector3.zero);
		// The lid only starts falling after the shrink finishes, so the whole sequence takes 1
		// second before CloseBoxAnimComplete fires.
		tweenScale.onFinished = (UITweener tween) => 
		{
			// Close the box
			UITweener.OnFinished onCloseBoxComplete = (UITweener boxTween) => {
				if (CloseBoxAnimComplete != null)
				{
					CloseBoxAnimComplete(this, EventArgs.Empty);
				}
			};
			UITweener tweenPosition = TweenPosition.Begin (BoxTopGO, ANIM_DURATION, new Vector3(0, -50, BoxTopZ));
			tweenPosition.method = UITweener.Method.BounceIn;
			tweenPosition.onFinished = onCloseBoxComplete;
		};
	}
	
	public void PlayWaitForOpeningAnim()
	{
		Transform glowEffectTransform = ((GameObject)MonoBehaviour.Instantiate(item.GlowEffectImage)).transform;
		glowEffectTransform.parent = ItemTransform;
		glowEffectTransform.localPosition = BoxTransform.localPosition;
		glowEffectTransform.localScale = Vector3.one;

		const float ANIM_DURATION = 1.0f;
		UITweener tween = TweenScale.Begin(glowEffectTransform.Find("Container").gameObject, ANIM_DURATION, 
		                               new Vector3(1.2f, 1.2f, 1.0f));
		TweenAlpha.Begin(glowEffectTransform.Find("Container/SubContainer/Top").gameObject, ANIM_DURATION, 0);
		TweenAlpha.Begin(glowEffectTransform.Find("Container/SubContainer/Bottom").gameObject, ANIM_DURATION, 0);
		tween.onFinished = (UITweener t) =>
		{
			// Runs once the glow finishes: the lid tweens in ping-pong style between its current
			// position and y -30 until Reset destroys this tween.
			boxTopTweenPosition = TweenPosition.Begin (BoxTopGO, 0.5f, new Vector3(0, -30, BoxTopZ));
			boxTopTweenPosition.method = UITweener.Method.EaseIn;
			boxTopTweenPosition.style = UITweener.Style.PingPong;

			MonoBehaviour.Destroy(glowEffectTransform.gameObject);
		};
		
		// This runs immediately, before any tween callback, so the lid already sits at y -21 when
		// the ping-pong later starts from there.
		BoxTopPosition = new Vector3(0, -21, BoxTopZ);
	}

	public void Reset()
	{
		MonoBehaviour.Destroy (boxTopTweenPosition);
		CloseBoxAnimComplete = null;
		ItemContainerTransform.localScale = itemContainerOriginalScale;
		BoxTopPosition = boxTopOriginalPosition;
	}

	private MinigameItem item;
	private Vector3 itemContainerOriginalScale;
	private Vector3 boxTopOriginalPosition;
	private TweenPosition boxTopTweenPosition;
}
