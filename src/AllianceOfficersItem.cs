/*
 * Shows one alliance role as a list row: its localized title and description, the number of
 * members holding it, and a layout that stacks the two texts. A click hands the role key to
 * clickItemCallBack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class AllianceOfficersItem : MonoBehaviour {

	public UILabel title;
	public UILabel description;
	public UILabel num;
    public ClickItemCallBack clickItemCallBack;
    public delegate void ClickItemCallBack(string s ); 

	public string key;
    public UISprite arrow;

	// Use this for initialization
    void Awake()
    {
        if (arrow != null)
        { 
            arrow.gameObject.SetActive(false);
        }
    }

    public void UpdateContent(string key)
    {
        this.key = key;
        title.text = DI18n.T("alliances.role." + key.ToLower()+"s");
        description.text = DI18n.T("dialogs.alliance." + key.ToLower() + ".description");
        List<AllianceMemberVO> members = PlayerProxy.Instance.PlayerVO.alliance.GetSpecialPostList(key);
        num.text = DI18n.T("dialogs.alliance.members") + ": " + members.Count + "";

        float title_height_scale = this.title.relativeSize.y * this.title.transform.localScale.y + this.description.relativeSize.y * this.description.transform.localScale.y;
        // Centers the stacked title and description around y = -83. A title 20 high and a
        // description 40 high sum to 60, so the title goes to -(83 - 30) = -53. The description
        // goes one title height lower, to -73, at the title's x.
        this.title.transform.localPosition = new Vector3(this.title.transform.localPosition.x, -(83f - title_height_scale / 2f), this.title.transform.localPosition.z);
        this.description.transform.localPosition = new Vector3(this.title.transform.localPosition.x, this.title.transform.localPosition.y - this.title.relativeSize.y * this.title.transform.localScale.y, this.description.transform.localPosition.z);
        this.num.transform.localPosition = new Vector3(this.num.transform.localPosition.x, this.title.transform.localPosition.y, this.num.transform.localPosition.z);
    }
   
	void ClickHandler()
	{
        clickItemCallBack(key);	
	}
}
