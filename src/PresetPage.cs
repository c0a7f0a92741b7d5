/*
 * IUIPage used by the bookmark dialog for the preset type chooser and the preset list. Awake hides
 * whichever arrow sprites are assigned, Data is only stored, and Open raises OpeningComplete when
 * a listener is attached.
 */
using UnityEngine;

public class PresetPage : MonoBehaviour,IUIPage
{
	public UISprite arrow1;
	public UISprite arrow2;
	public UISprite arrow3;
			
	public event System.EventHandler OpeningComplete;
	public event System.EventHandler ClosingComplete;
	public event System.EventHandler GoBack;
	
	void Awake()
	{
		if(arrow1 != null){
			arrow1.gameObject.SetActive(false);
		}
		if(arrow2 != null){
			arrow2.gameObject.SetActive(false);
		}
		if(arrow3 != null){
			arrow3.gameObject.SetActive(false);
		}
	}
	
	object data;
	public object Data {
		get {
			return data;
		}
		set {
			data = value;
		}
	}
	
	public void Open()
	{
		if(OpeningComplete != null) {
			OpeningComplete(this, System.EventArgs.Empty);
		}
	}
	
	public void Close()
	{
	}
	
	
}
