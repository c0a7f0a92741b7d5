/*
 * Drives a rank-change animation: AnimationPause freezes every state of the attached Animation,
 * then either counts countLabel down from prevRank to currentRank through repeated UpdateNumber
 * calls or just waits one second. RecoverAnimation then sets the speeds back to 1. SetNumber has
 * to run before the pause so that the step and the targets are in place. The AnimationComplete
 * coroutine then hides the object, unless KeepVisibleAfterComplete is set, and calls
 * completeHandler.
 */
using System.Collections;

using UnityEngine;
using System;


public class ArenaFightAnimation:MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel countLabel;
	public UILabel rankLabel;

	public float totalTime = 200;
	public Animation animation;
	
	public int prevRank;
	public int currentRank;
	
	
	
	public int v;
	
	public bool bNeedRank = true;

	public  AnimationCompleteHandler completeHandler;
	public bool KeepVisibleAfterComplete;
	
	void Awake()
	{

		animation = GetComponent<Animation>();
		rankLabel.text = PrivetorUtilities.DI18n.T("common.ranking");
	}
	public IEnumerator  AnimationComplete()
	{
		yield return new WaitForEndOfFrame();
		this.gameObject.SetActive(KeepVisibleAfterComplete);
		if(completeHandler != null)
			completeHandler ();
	}
	
	public void SetNeedRank(bool need)
	{
		bNeedRank = need;
		rankLabel.gameObject.SetActive(need);
		countLabel.gameObject.SetActive(need);
	}
	
	public void SetNumber(int prev,int current)
	{
		bNeedRank = true;
		prevRank = prev;
		currentRank = current;
		
		// Step per tick, rounded up: prev 1000 and current 100 with totalTime 200 give ceil(4.5) =
		// 5.
		v = (int)Mathf.Ceil((float)(prevRank - currentRank) / totalTime);


		if(currentRank == prevRank)
			countLabel.text = currentRank.ToString() + "";
		else
			countLabel.text = prevRank.ToString() + "";
	}

	public void AnimationPause()
	{
		foreach(AnimationState state in animation)
		{
			state.speed = 0;
		}
	
		if(bNeedRank && currentRank != prevRank)
		{
			// The tick interval shrinks as the gap grows, clamped to 0.001–0.2 s: a gap of 900
			// gives 0.00167 s, and a gap of 5 gives 0.3, clamped to 0.2.
			float t = 1.5f / (prevRank - currentRank);
			if(t > 0.2f)
				t = 0.2f;
			if(t < 0.001f)
				t = 0.001f;
			
			InvokeRepeating("UpdateNumber",0,t);
		}
		else
		{
			// add a time delay for Low Frame Rate device
			Invoke("RecoverAnimation",1.0f);
		}
	}
	
	void UpdateNumber()
	{
		prevRank = prevRank - v;
		countLabel.text = prevRank.ToString() + "";
		
		// Because the step is rounded up, the count can pass the target, so it stops at or below
		// currentRank, shows the exact value and resumes the animation one second later.
		if(Convert.ToInt32(countLabel.text) <= currentRank)
		{
			CancelInvoke();
			countLabel.text = currentRank.ToString();
			
			Invoke("RecoverAnimation",1.0f);
		}
	}
	
	void RecoverAnimation()
	{
		foreach(AnimationState state in animation)
		{
			state.speed = 1;
		}
		
	}
	
	public delegate void AnimationCompleteHandler();
}
