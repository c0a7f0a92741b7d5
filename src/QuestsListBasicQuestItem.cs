/*
 * Quest row in the quests list that turns clicks on its background, claim and goto buttons into
 * ShowDetails, Claim and Goto events. Rows receive an ItemData through Data, which swaps in that
 * entry's three handlers and then applies its quest. A row reused for another entry therefore
 * reports to the new handlers only. Applying a quest sets the label to its title and picks which
 * button shows.
 */
using System;
using UnityEngine;

public class QuestsListBasicQuestItem : QuestsListBasicItem
{
    /// <summary>
    /// Bundle a list passes as a row's Data: the quest plus the handlers to attach for details,
    /// claim and goto.
    /// </summary>
    public class ItemData
    {
        public QuestVO Quest;
        public EventHandler ShowDetailsHandler;
        public EventHandler ClaimHandler;
        public EventHandler GotoHandler;

        public ItemData(QuestVO quest, EventHandler showDetailsHandler, EventHandler claimHandler, EventHandler gotoHandler)
        {
            Quest = quest;
            ShowDetailsHandler = showDetailsHandler;
            ClaimHandler = claimHandler;
            GotoHandler = gotoHandler;
        }
    }

    private QuestVO quest;

  #region Mono
    
    public event EventHandler Goto;
    public event EventHandler ShowDetails;
    public event EventHandler Claim;

    public GameObject BackgroundButton;
    
    public UIImageButton gotoButton;
    public UIImageButton ClaimButton;

	public void Awake()
    {
        if (arrow != null)
        {
            arrow.gameObject.SetActive(false);
        }
        
        // Outside play mode only the arrow is hidden; the button wiring is left for runtime.
        if (!Application.isPlaying)
        {
            return;
        }
        
        UIButtonMessage backgroundMessage = BackgroundButton.GetComponentInChildren<UIButtonMessage>();
        if (backgroundMessage == null)
        {
            backgroundMessage = BackgroundButton.AddComponent<UIButtonMessage>();
        }
        
        // UIButtonMessage calls the named method on the target by name, so renaming the private
        // click handlers below breaks these links.
        backgroundMessage.target = gameObject;
        backgroundMessage.functionName = "OnShowDetailsClick";
        
        UIButtonMessage claimMessage = ClaimButton.GetComponentInChildren<UIButtonMessage>();
        if (claimMessage == null)
        {
            claimMessage = ClaimButton.gameObject.AddComponent<UIButtonMessage>();
        }
        
        claimMessage.target = gameObject;
        claimMessage.functionName = "OnClaimButtonClick";
        
        // Goto clicks are wired only when guidance tasks are switched on, the same condition that
        // gates showing the goto button.
        if (ApplicationVO.isOpenGuidanceTask)
        {
            UIButtonMessage gotoMessage = gotoButton.GetComponentInChildren<UIButtonMessage>();
            if (gotoMessage == null)
            {
                gotoMessage = gotoButton.gameObject.AddComponent<UIButtonMessage>();
            }

            gotoMessage.target = gameObject;
            gotoMessage.functionName = "OnGotoButtonClick";
        }
	}
	#endregion Mono

	#region Data

    public virtual QuestVO Quest
    {
        get { return quest; }
        set 
        {
            quest = value;
            UpdateFromQuest();
        }
    }

    private void UpdateFromQuest()
    {
        Label = Quest.title;

        HasClaimButton = Quest.completed;
        HasGotoButton = !Quest.completed && ApplicationVO.isOpenGuidanceTask  && GuidanceTaskMeditor.Instance.IstHaveQuest(Quest);
    }

    public virtual bool HasGotoButton
    {
        get{ return gotoButton.gameObject.activeInHierarchy; }
        set{ gotoButton.gameObject.SetActive( value ); }
    }

    private void OnGotoButtonClick(GameObject target)
    {
        if(Goto != null)
        {
            Goto(this, new EventArgs());
        }
    }

    public override System.Object Data
    {
        get { return base.Data; }
        set
        {
            // Stored straight into the field, skipping the base setter that would put ToString
            // into the label; the title is set from the quest instead.
            data = value;
            
            // Clearing first drops handlers from earlier data, so each event holds at most the
            // handler from the latest ItemData.
            ShowDetails = null;
            Claim = null;
            Goto = null;
            
            ShowDetails += CurrentData.ShowDetailsHandler;
            Claim += CurrentData.ClaimHandler;
            Goto += CurrentData.GotoHandler;
            
   
            // A Data value that is not an ItemData makes CurrentData null, and this line then
            // throws.
            Quest = CurrentData.Quest;
        }
    }

    protected ItemData CurrentData
    {
        get { return Data as ItemData; }
    }

    #endregion Data
    
    private void OnShowDetailsClick(GameObject target)
    {
        if(ShowDetails != null)
        {
            ShowDetails(this, new EventArgs());
        }
    }
  
    public virtual bool HasClaimButton
    {
        get{ return ClaimButton.gameObject.activeInHierarchy; }
        set{ ClaimButton.gameObject.SetActive( value ); }
    }
    
    private void OnClaimButtonClick(GameObject target)
    {
        if(Claim != null)
        {
            Claim(this, new EventArgs());
        }
    }
}
