/*
 * A list row that passes its own id to clickItemCallBack when ClickHandler runs; its arrow sprite,
 * if assigned, starts hidden.
 */
using UnityEngine;

public class AllianceInfoListItem : MonoBehaviour {
	public UILabel label;
	public UISprite arrow;
	public AllianceInfoListItemType id;
	public GameObject giftGroup; 
	public UILabel lblGiftNum; 
	public UIButton btnBg;

	public delegate void ClickItemCallBack(AllianceInfoListItemType s);
	public ClickItemCallBack clickItemCallBack;
	
	void Awake ()
	{
		if(this.arrow != null)
		{
			this.arrow.gameObject.SetActive(false);
		}
	}
	
	public void ClickHandler()
	{
		clickItemCallBack(id);
	}
}
