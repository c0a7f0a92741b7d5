/*
 * IUIPage shell around a BuffinfoSwapPanel: Data is only stored, and Open and Close do nothing.
 */
using UnityEngine;

public class BuffInfoDialog : MonoBehaviour,IUIPage
{
	public BuffinfoSwapPanel swapPanel;

	private object data;
	
	public event System.EventHandler OpeningComplete;
	public event System.EventHandler ClosingComplete;
	public event System.EventHandler GoBack;
	
	public object Data {
		get {
			return data;
		}
		set {
			data = value;
		}
	}

	public void Open ()
	{
	}
	
	public void Close()
	{
	}
}
