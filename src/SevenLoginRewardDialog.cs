/*
 * Shows the seven-day sign-in reward list. Assigning Data stores the sign-in response and calls
 * UpdateState with the proxy's reward table. UpdateState shows the loading screen, clears the grid
 * and starts a coroutine that creates one SevenLoginRewardItem per table entry. After
 * repositioning the grid, the coroutine registers a callback with the proxy, and
 * SetLoginRewardInfo, run through that callback, writes the description and hides the loading
 * screen. Start moves the surrounding frame elements down. Close may open the claimed-reward
 * dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SevenLoginRewardDialog : DialogContent 
{
    public UIGrid grid;
    public SevenLoginRewardItem itemTemplate;
    private SignInInfiRes loginRewarddata;
    public UILabel desLabel;
    /// <summary>
    /// Set in the inspector and compared with the data's day in Close.
    /// </summary>
    public int maxSpecialItemDay;
    #region GET & SET
    public SignInInfiRes Data
    {
        get
        {
            return loginRewarddata;
        }
        set
        {
            loginRewarddata = value;
            UpdateState(SevenLoginRewardProxy.Instance.SevenLoginDataInfoTable);
        }
    }
    #endregion
    #region MonoBehaviour Messages

    /// <summary>
    /// Runs only when the proxy invokes the callback registered at the end of the coroutine. For
    /// day 2 it inserts a fixed localized set name instead of the name passed in.
    /// </summary>
    void SetLoginRewardInfo(int sevenInfoDay, string itemSpecialName)
    {                
        Dictionary<string, object> temp = new Dictionary<string, object>();
        temp.Add("days", SevenLoginRewardProxy.Instance.sevenGetInfo.getDay);
        if (sevenInfoDay == 2)
        {
            temp.Add("item", PrivetorUtilities.DI18n.T("setarmors.name.set.waterdragon-setarmor-3"));
            desLabel.text = PrivetorUtilities.DI18n.T("sevendayrewards.description", temp);
        }
        else
        {
            temp.Add("item", itemSpecialName);
            desLabel.text = PrivetorUtilities.DI18n.T("sevendayrewards.description", temp);
        }
        // When the response day is 6, the description label is hidden.
        if (loginRewarddata.day == 6)
        {
            desLabel.gameObject.SetActive(false);
        }

        SevenLoginRewardProxy.Instance.SetLabelPivot(desLabel);

        // This hides the loading screen that UpdateState showed. If the grid is inactive,
        // UpdateState returns early, before it shows the screen.
        MainContainer.Instance.screenLoading.Visible = false ; 
    }
    #endregion
    #region IMPLEMENTATIONS    
    public void UpdateState(Dictionary<string,SevenloginRewardTable> infoSeven)
    {
        // With the grid inactive, nothing is rebuilt and the loading screen is never shown.
        if(!grid.gameObject.activeSelf  )
            return ; 
        MainContainer.Instance.screenLoading.Visible = true;
        // Object.Destroy takes effect later in the frame, and the coroutine's WaitForEndOfFrame
        // lets that happen before the new rows are added.
        foreach (Transform  child  in  grid.transform )
        {
            GameObject.Destroy(child .gameObject );
        }
        StartCoroutine(ShowSevenLogininRewardItem(infoSeven)) ; 
    }    
    #endregion    
    private IEnumerator ShowSevenLogininRewardItem(Dictionary<string,SevenloginRewardTable> infoSeven)
    {
        yield return new WaitForEndOfFrame() ; 
        // The table must hold the keys "0" to Count-1, because a missing key throws
        // KeyNotFoundException. Each row receives i as its day index and the frame's "Background"
        // transform for popup placement.
        for (int i = 0; i < infoSeven .Count ; i++)
        {
            SevenLoginRewardItem item = Instantiate(itemTemplate ) as  SevenLoginRewardItem ; 
            item.transform.parent = grid.transform;
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;
            item .SetData (infoSeven[i.ToString()]. reward ,infoSeven [i.ToString()].special,i,transform.parent.parent.Find("Background").gameObject.transform);            
        }
        grid.repositionNow = true;
        grid.Reposition();
        // The callback is registered only after all rows exist, so the description is written
        // after the grid is built.
        System.Action<int, string> setLoginRewardGetVo = (sevenInfoDay, itemSpecialName) =>
        {
            SetLoginRewardInfo(sevenInfoDay, itemSpecialName);
        };
        SevenLoginRewardProxy.Instance.SetLoginRewardGetVO(setLoginRewardGetVo);
    }
    void Start()
    {
        // Only the parent is null-checked. The grandparent and its named children are assumed
        // present. Background moves down 130, the close button and title 80, the header decoration
        // 90, and the title is tinted (255, 255, 40)/255.
        if (transform.parent != null)
        {
            GameObject background = transform.parent.parent.Find("Background").gameObject;
            GameObject closeButton = transform.parent.parent.Find("CloseButton").gameObject;
            GameObject title = transform.parent.parent.Find("Title").gameObject;
            GameObject bandGound = transform.parent.parent.Find("HeaderDecoration").gameObject;
            background.transform.localPosition = new Vector3(background.transform.localPosition.x, background.transform.localPosition.y - 130f, background.transform.localPosition.z);
            closeButton.transform.localPosition = new Vector3(closeButton.transform.localPosition.x, closeButton.transform.localPosition.y - 80f, closeButton.transform.localPosition.z);
            title.transform.localPosition = new Vector3(title.transform.localPosition.x, title.transform.localPosition.y - 80f, title.transform.localPosition.z);
            bandGound.transform.localPosition = new Vector3(bandGound.transform.localPosition.x, bandGound.transform.localPosition.y - 90f, bandGound.transform.localPosition.z);

            title.transform.GetComponent<UILabel>().color = new Color((255f/255f),(255f/255f),(40f/255f));
        }
    }
    private DialogsProxy DialogsProxy
    {
        get
        {
            return (DialogsProxy)PureMVC.Patterns.Facade.Instance.RetrieveProxy("dialogs");
        }
    }
    /// <summary>
    /// Waits 0.2 seconds, then hides the child named "HeardTitle".
    /// </summary>
    IEnumerator setTitleSprite()
    {
        yield return new WaitForSeconds(0.2f);
        if (this.transform != null)
        {
            this.transform.Find("HeardTitle").gameObject.SetActive(false);
        }
    }
    public override void Close()
    {
        base.Close();
        StartCoroutine(setTitleSprite());

        // After the base close, the get dialog opens only when JudgeHaveSevenSignInReward returns
        // false, ShouldSevenSigninPop is true, and either the day is below maxSpecialItemDay or
        // the get info has normal items.
        if (!SevenLoginRewardProxy.Instance.JudgeHaveSevenSignInReward() && SevenLoginRewardProxy.Instance.ShouldSevenSigninPop)
        {
            if (loginRewarddata.day < maxSpecialItemDay || SevenLoginRewardProxy.Instance.sevenGetInfo.normalItems != null)
            {
                DialogsProxy.OpenDialog("loginrewardgetdialog", SevenLoginRewardProxy.Instance.sevenGetInfo, false);
            }
            
        }
    }
        
}
