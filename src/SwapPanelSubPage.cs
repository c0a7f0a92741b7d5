/*
 * Sub-page that runs Init, and through it initHandler, only on the first BeforeOpen call.
 */
using UnityEngine;
using System;

public class SwapPanelSubPage : MonoBehaviour, ISwapPanelSubPage {

	protected bool _inited = false;

	public Action initHandler;

	public virtual void BeforeOpen()
	{
		if(!_inited)
		{
			_inited = true;
			Init();
		}
	}
	
	
	public virtual void Init()
	{
		if(initHandler != null)
		{
			initHandler();
		}
	}
}
