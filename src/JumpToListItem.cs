/*
 * Holds one row's icon, label and callback; JumpTo runs the stored callback and does nothing when
 * none was given.
 */
using UnityEngine;

public class JumpToListItem : MonoBehaviour {
	public LoadTexture icon;
	public UILabel lblDesc;
	public System.Action gotoAction;

	public void Init(string icon, string desc, System.Action action){
		this.icon.spriteName = icon;
		this.lblDesc.text = desc;
		this.gotoAction = action;
	}

	public void JumpTo(){
		if(this.gotoAction != null){
			this.gotoAction();
		}
	}
}
