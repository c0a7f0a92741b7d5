/*
 * Shows text on its child named Label and keeps a callback that ClickItem runs only when one is
 * set.
 */
using System;
using UnityEngine;

public class DevelopmentItem : MonoBehaviour
{
	public System.Action action;

	void ClickItem()
	{
		if(action!=null)
			action();
	}
	
	public void SetTxt(string txt,System.Action action)
	{
		this.transform.Find("Label").GetComponent<UILabel>().text = txt;
		this.action = action;
	}
}
