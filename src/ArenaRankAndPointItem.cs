/*
 * Row that shows one sprite name on its icon and one description text, both set by SetContent.
 */
using UnityEngine;

public class ArenaRankAndPointItem : MonoBehaviour {
	public UISprite sprIcon;
	public UILabel lblDesc;

	public void SetContent(string ico, string desc){
		sprIcon.spriteName = ico;
		lblDesc.text = desc;
	}
}
