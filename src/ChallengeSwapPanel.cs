/*
 * Two-page slider panel for listing challenges. Awake registers a list page and a detail page and
 * hooks the TableView to this class's row callbacks. SetData stores the ChallengeVO list and
 * reloads the table, and clicking a row opens the detail page and then forwards the click through
 * OnSelectedHandler. Open raises tabOpened and goes back to the list page if another page is
 * showing. The challenge button opens the friends dialog and starts loading friends with lower
 * scores, and the troops button raises OnOpenTroopsDialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class ChallengeSwapPanel : SliderSwapPanel , IUIPage {
    public event EventHandler OnOpenTroopsDialog;
    public EventHandler<ListItem.ItemEventArgs> OnSelectedHandler;

    public GameObject challengeList;
    public GameObject challengeDetail;
    public TableView tableView;
    public ChallengeListItem itemTemplate;

    public EventHandler tabOpened;
    public event EventHandler OpeningComplete;
    public event EventHandler ClosingComplete;
    public event EventHandler GoBack;

	public UILabel lblChallenge;
	public UILabel lblTroop;
	public UILabel lblNoChallenge;
	
	List<ChallengeVO> list;

    private object data = null;
    public virtual object Data
    {
        get
        {
            return this.data;
        }
        set
        {
            this.data = value;
        }
    }

    public override void Awake()
    {
        base.Awake();

        if (!Application.isPlaying)
            return;  // When in editor and running in editor mode, don't do anything
        
        lblChallenge.text = DI18n.T("gamecenter.challenge.challenge-friends");
        lblTroop.text = DI18n.T("chrome.train");
        lblNoChallenge.text = DI18n.T("gamecenter.challenge.no-challenge");

        AddPageAt(0, "challengeList", challengeList);
        AddPageAt(1, "challengeDetail", challengeDetail);

        // The table asks CellOfList for each row on demand and GetTotalNum for the count, and both
        // read the list field set by SetData.
        tableView.itemForRowAtIndexPath = CellOfList;
        tableView.numOfRows = GetTotalNum;
    }

    void ClickTroopListItemHandler(object sender, ListItem.ItemEventArgs e)
    {
        OpenPageAt(1, null, true);
        if (OnSelectedHandler != null)
        {
            OnSelectedHandler(this, e);
        }
    }
    
    public virtual void Open()
    {
        if (tabOpened != null)
        {
            tabOpened(this, EventArgs.Empty);
        }
        
        if (this.CurrentPageID != "challengeList")
            OpenPageAt(0, null, true);
    }
    
    public virtual void Close()
    {
        
    }
    
    public void OnChallenge()
    {
        DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;

        // The dialog is opened only if it is not already open, but the friends load runs on every
        // call.
        if (!dialogsProxy.IsDialogOpened("challenge_friends_dialog"))
        {
            dialogsProxy.OpenDialog("challenge_friends_dialog", null, false, null);
        }

        GameCenterChallengeManager.LoadFriendsWithLowerScore();
    }
    
    public void OnTroopsDialog()
    {
        OnOpenTroopsDialog(this, EventArgs.Empty);
    }
    
    public void SetEmpty(bool empty)
    {
        lblNoChallenge.gameObject.SetActive(empty);
    }
    
    public void SetData(List<ChallengeVO> vos)
    {
        list = vos;
        // With a null list the empty label keeps its previous state, and GetTotalNum reports zero
        // rows.
        if(list != null)
            SetEmpty(list.Count == 0);
        if(tableView != null)
       	 	tableView.ReloadData();
    }
    
    ListItem CellOfList(TableView tableView, int index)
    {
        // Reused cells already carry the click handler, and only newly created cells subscribe, so
        // no cell receives the click twice.
        ChallengeListItem cell = tableView.DequeueReusableItem(ChallengeListItem.TypeName) as ChallengeListItem;
        if (cell == null)
        {
            cell = tableView.CreatNewItem(itemTemplate) as ChallengeListItem;
            cell.clickHandler += ClickTroopListItemHandler;
        }
        // For an index outside the list, the cell is returned without new data.
        if(index >= 0 && index < list.Count)
        {
            cell.Data = list[index];
            cell.UpdateContent();
        }
        
        return cell;
    }
    
    int GetTotalNum(TableView tableView)
    {
        return (list == null) ? 0 : list.Count;
    }
}
