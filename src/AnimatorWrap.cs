/*
 * Wraps an Animator and forwards trigger names to it; Update does nothing.
 */
using UnityEngine;
using KBN;

public class AnimatorWrap 
{
	Animator mAnim;

	public AnimatorWrap(Animator anim)
	{
		mAnim=anim;
	}

	public void Update()
	{
	}

	public void SetTrigger(string name)
	{
		mAnim.SetTrigger(name);
	}
}
