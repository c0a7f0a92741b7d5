/*
 * Filter bar for the custom bookmark list. Each tag callback swaps its sprite and, only when
 * checked, raises OnTag with a filter index in ItemEventArgs: 0 for all, 1 for star, 2 for sword
 * and 3 for pigeon. Unchecking raises nothing, so the subscriber sees only the newly chosen
 * filter. Open just raises OpeningComplete.
 */
using UnityEngine;
using PrivetorUtilities;

public class CusomizeBookMarks : MonoBehaviour,IUIPage
{
	public event System.EventHandler OnTag;
	
	public UISlicedSprite spStar;
	public UISlicedSprite spPigeon;
	public UISlicedSprite spSword;
	
	object data;
	public object Data {
		get {
			return data;
		}
		set {
			data = value;
		}
	}
	
	void OnSword(bool check){
		spSword.spriteName = check ? "Type_Hostility2" : "Type_Hostility";
		if(check) OnTag(this, new ListItem.ItemEventArgs(2, 1));
	}
	
	void OnStar(bool check){
		spStar.spriteName = check ? "Type_xingdi2" : "Type_xingdi";
		if(check) OnTag(this, new ListItem.ItemEventArgs(1, 1));
	}
	
	void OnPigeon(bool check){
		spPigeon.spriteName = check ? "Type_Peace2" : "Type_Peace";
		if(check) OnTag(this, new ListItem.ItemEventArgs(3, 1));
	}
	
	void OnAll(bool check){
		if(check) OnTag(this, new ListItem.ItemEventArgs(0, 1));
	}
	
	public event System.EventHandler OpeningComplete;
	public event System.EventHandler ClosingComplete;
	public event System.EventHandler GoBack;
	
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
