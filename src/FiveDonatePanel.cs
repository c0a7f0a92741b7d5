/*
 * Holds the content of the donation dialog. SetData binds one FiveDonateItem row per DonateItem by
 * index and stretches the background to fit. Each row reports its score to UpdateAvailableScore,
 * which sums the rows and enables the donate button only when the total is nonzero. OnDonateCilck
 * gathers the rows with a positive score and raises DonateHandler. UpdateData then applies the
 * server's remaining counts and resets those rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PrivetorUtilities;

public class FiveDonatePanel : MonoBehaviour
{
    public event EventHandler<DonateEventArgs> DonateHandler;
    public UILabel donateLabel;
    public UISprite sprBg;
    public GameObject group;
    public UILabel availableScore;
    public UILabel myScore;
    public UILabel headerLabel;
    public GameObject donateButton;
    public List<FiveDonateItem> fiveDonateItems;

    private Dictionary<string, string> donateDic;
    private float _bgHeight;
    private int currentScore;
    private int score0;
    private int score1;
    private int score2;

    void Awake()
    {
        this.donateLabel.text = DI18n.T("common.donate");
        // The starting y scale is the background height for one row, and SetData multiplies it by
        // the number of items.
        this._bgHeight = this.sprBg.transform.localScale.y;
        this.donateDic = new Dictionary<string, string>();
    }

    void OnDonateCilck()
    {
        for (int i = 0;i<this.fiveDonateItems.Count;i++)
        {
            // Only rows with a positive score are sent. Each value is the row's input text, which
            // the row has already capped at the owned count.
            if(this.fiveDonateItems[i].currentScore>0)
            this.donateDic.Add(this.fiveDonateItems[i].item_name, this.fiveDonateItems[i].inputText.text);
        }

        // If no row is selected, no event is raised.
        if(this.donateDic.Count<1)
            return;

        this.DonateHandler(this,new DonateEventArgs(donateDic));
        // DonateEventArgs holds this same dictionary instance, so the dictionary is emptied as
        // soon as the handlers return.
        this.donateDic.Clear();
    }

    public void SetData(List<DonateItem> donate,long player_score)
    {
        // The button stays disabled until some row reports a nonzero score.
        this.donateButton.GetComponent<UIImageButton>().isEnabled = false;
        for (int i = 0; i < donate.Count; i++)
        {
            var shopItemVO = ItemProxy.getInstance().GetShopItemByName(donate[i].item_name, string.Empty, false);
            // The row's type is its index, and UpdateAvailableScore only stores types 0, 1 and 2.
            this.fiveDonateItems[i].SetData(shopItemVO.ownedNum, donate[i].score, i);
            this.fiveDonateItems[i].updateScoreHandler = UpdateAvailableScore;
            this.fiveDonateItems[i].gameObject.SetActive(true);
            this.fiveDonateItems[i].description.text = shopItemVO.title;
            this.fiveDonateItems[i].item_name = donate[i].item_name;
            this.fiveDonateItems[i].ownedNum.text = DI18n.T("common.items-owned")+":"+shopItemVO.ownedNum;
            this.fiveDonateItems[i].score.text = donate[i].score + " " + DI18n.T("dialogs.dragonarena.score");
            this.fiveDonateItems[i].Icon.spriteName = shopItemVO.icon;
            this.fiveDonateItems[i].sprite.spriteName = shopItemVO.icon;
            
        }
        // For example, a base height of 40 and 3 items gives a scale of 120. The group then moves
        // down by 120 from wherever it currently sits.
        var height =  _bgHeight * donate.Count;
        this.SetScaleY(this.sprBg.transform, height);
        this.SetPosY(this.group.transform, this.group.transform.localPosition.y - height);
        this.myScore.text = DI18n.T("pointevent.mypoint.common") + ":" + player_score;
    }

    public void UpdateData(DonateResponse donate)
    {
        for(int i=0;i<this.fiveDonateItems.Count;i++)
        {
            var item_name = this.fiveDonateItems[i].item_name;
            // Rows whose item is missing from the response keep their old count and input.
            if(donate.remain.ContainsKey(item_name))
            {
                this.fiveDonateItems[i].ownedNum.text = DI18n.T("common.items-owned")+ ":" + donate.remain[item_name];
                // The player's stored item count is updated too, so other views see the new
                // amount.
                PlayerProxy.Instance.PlayerVO.UpdateItem(item_name, donate.remain[item_name]);
                this.fiveDonateItems[i].UpdateData(donate.remain[item_name]);
            }
        }
        this.myScore.text = DI18n.T("pointevent.mypoint.common") + ":" + donate.player_score;
    }

    public void UpdateAvailableScore(int score,int type)
    {
        switch(type)
        {
            case 0:
                this.score0 = score;
                break;
            case 1:
                this.score1 = score;
                break;
            case 2:
                this.score2 = score;
                break;
        }
        // The total is the sum of the latest score each of the three slots reported.
        this.currentScore = this.score0 + this.score1 + this.score2;

        this.donateButton.GetComponent<UIImageButton>().isEnabled = (this.currentScore == 0 ? false : true);

        this.availableScore.text = DI18n.T("pointevent.getpoint.common")+":" + this.currentScore;
    }

    private void SetScaleY(Transform t, float y)
    {
        Vector3 vec3 = t.localScale;
        vec3.y = y;
        t.localScale = vec3;
    }

    private void SetPosY(Transform t, float y)
    {
        Vector3 vec3 = t.localPosition;
        vec3.y = y;
        t.localPosition = vec3;
    }
}

public class DonateEventArgs : EventArgs
{
    public Dictionary<string, string> donateDic;

    public DonateEventArgs(Dictionary<string,string> donatDic)
    {
        this.donateDic = donatDic;
    }
}
