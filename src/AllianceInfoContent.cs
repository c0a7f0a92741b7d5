/*
 * Builds and refreshes the alliance information page: a header with flag, name, power, chancellor,
 * rank, id and message of the day, then a vertical list of clickable rows cloned from
 * itemTemplate. UpdateContent must run first. It destroys the previous rows, rebuilds them from
 * the member's role and the haveGift, haveRequest and haveAllianceBase flags, and keeps the row
 * labels that the later Update methods write to. Each new row is appended to itemsList, and
 * AddItem restacks every row and resizes the background. Row clicks pass through ClickItemHandler,
 * which drops request rows during a cooldown, and otherwise reach the delegates set by the owning
 * panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;


public class AllianceInfoContent : BasicUIPage
{
    public UILabel allianceMessage;
    public UILabel lblNoMessage;
    public UILabel allianceName;
    public UILabel alliancePower;
    public UILabel allianceChancellor;
    public UILabel allianceRank;
	public UILabel allianceId;
    public UILabel messageTitleLabel;
    public UILabel allianceInfoTitleLabel;

    public GameObject itemContainer;
    public GameObject itemContainerBackground;
    public UIImageButton messageButton;
    public UIImageButton leaveButton;
    public UIImageButton messageEditButton;
    public UIImageButton descriptionDisplayButton;
	public UILabel requestNumLabel;
	public UILabel messageButtonLabel;
	public UILabel leaveButtonLabel;
	/// <summary>
	/// Y position of the first row inside itemContainer; each following row sits one row-height
	/// lower, so a more negative value pushes the whole list down.
	/// </summary>
	public float ItemContainerBackgroundYOffset = -10;

    /// <summary>
    /// Rows currently shown, in display order; AddItem lays them out from this list and RemoveItems
    /// destroys and empties it.
    /// </summary>
    public List<GameObject> itemsList;

    public ScrollView scrollView;

    public AllianceInfoListItem itemTemplate;

    public delegate void ClickItemCallBack(AllianceInfoListItemType s);
    public ClickItemCallBack clickItemHandler;

    public delegate void MessageCallBack();
    public MessageCallBack messageCallBack;

    public delegate void LeaveCallBack();
    public LeaveCallBack leaveCallBack;

    public delegate void MessageEditHandler();
    public MessageEditHandler messageEditHandler;

	public delegate void MessageEditAllianceNameHandler();
	public MessageEditAllianceNameHandler messageEditAllianceNameHandler;

    public delegate void DescriptionEditHandler(bool edit);
    public DescriptionEditHandler descriptionEditHandler;

    /// <summary>
    /// Labels kept from the last UpdateContent so later calls can rewrite row text without
    /// rebuilding; each stays null if its row was never built.
    /// </summary>
    private UILabel currentGiftLabel;
    private UILabel currentResourceLabel;
    private UILabel currentReinforceLabel; 

    /// <summary>
    /// Rows whose arrow and button UpdateRequestLabel toggles; set only when UpdateContent ran with
    /// haveRequest true.
    /// </summary>
    private AllianceInfoListItem reinforceItem;
    private AllianceInfoListItem resourceItem;
	
	public AllianceFlagView flagView;

    public delegate void AllianceFlagDIYHandler();
    public AllianceFlagDIYHandler DIYAllianceFlagHandler;

    public UIImageButton flagButton;
    public delegate void AllianceSignInHandler();
    public AllianceSignInHandler DIYAllianceSignHandler;
    public UIImageButton allianceSignInBtn;
    public UISprite allianceSignMaskBox;
    public GameObject btnEditAllianceName;

	/// <summary>
	/// Hides the edit button until UpdateContent shows it for overlord or lord, sets the fixed
	/// titles, and takes the ScrollView from this same GameObject, which UpdateContent needs for
	/// UpdateBounds.
	/// </summary>
	private void Awake() {
        base.Awake();
        this.messageEditButton.gameObject.SetActive(false);
        this.messageTitleLabel.text = DI18n.T("dialogs.alliance.message-of-day");
        this.allianceInfoTitleLabel.text = DI18n.T("dialogs.alliance.alliance-info");
        this.flagButton.label.text = DI18n.T("alliancebanner.diy.title");
        this.itemsList = new List<GameObject>();
        this.scrollView = base.GetComponent<ScrollView>();
	}

    public void UpdateContent(AllianceVO vo, string role, bool haveGift, bool haveRequest,bool haveAllianceBase)
    {
        this.flagView.SetFlag(vo.flag);
        // Destroys the previous rows first so repeated calls do not stack duplicates.
        RemoveItems();
        if (String.IsNullOrEmpty(vo.message))
        {
            this.allianceMessage.gameObject.SetActive(false);
            this.lblNoMessage.gameObject.SetActive(true);
            this.lblNoMessage.text = DI18n.T("dialogs.alliance.no-message");
        }
        else
        {
            this.allianceMessage.gameObject.SetActive(true);
            this.lblNoMessage.gameObject.SetActive(false);
            this.allianceMessage.text = vo.message;
        }
        StringFormatter.FormatTextFieldString(this.allianceName, DI18n.T("common.name") + ": " + vo.name);
        this.alliancePower.text = DI18n.T("common.power") + ": " + Utils.FormattedNumber(vo.might) + "";
        StringFormatter.FormatTextFieldString(this.allianceChancellor, DI18n.T("dialogs.alliance.chancellor") + ": " + vo.overlord.name);
        this.allianceRank.text = DI18n.T("dialogs.alliance.ranking") + ": " + vo.rank + "";
		this.allianceId.text = DI18n.T("user.id.alliance") + " " + vo.id;
        // Only overlord and lord may edit the message of the day; renaming is limited to overlord
        // just below.
        if (role == "overlord" || role == "lord" )
        {
            messageEditButton.gameObject.SetActive(true);
        }
        else
        {
            messageEditButton.gameObject.SetActive(false);
        }

        this.btnEditAllianceName.SetActive(role == "overlord");

        AllianceInfoListItem item;
        // Rows are added in a fixed order: alliance base, officers, gift, reinforcement and
        // resources, join requests, recruitment, message everyone, leave. Optional rows are
        // skipped rather than hidden.
        if(haveAllianceBase)
        {
           item = Instantiate(itemTemplate) as AllianceInfoListItem;
           this.itemsList.Add(item.gameObject);
	        // AddItem runs right after each Add, so the new row is parented and placed before its
	        // label text and callback are set.
	        this.AddItem();
            string label = DI18n.T("dialogs.alliance.alliancebase");
	
            // A coordinate of -1 on either axis counts as no base. Otherwise the label gains the
            // position, so x 12 and y 34 give the text followed by [12, 34].
            if(vo.has_alliance_base && vo.alliance_base_coordinates!= null  && vo.alliance_base_coordinates.x!= -1 &&  vo.alliance_base_coordinates.y != -1)
            {
                label =  label +" ["+vo.alliance_base_coordinates.x +", "+vo.alliance_base_coordinates.y +"]";
            }
            item.label.text = label;
	        item.clickItemCallBack = this.ClickItemHandler;
	        item.id = AllianceInfoListItemType.ALLIANCEBASE;
        }
       //officer
        item = Instantiate(itemTemplate) as AllianceInfoListItem;
        this.itemsList.Add(item.gameObject);
        this.AddItem();
        item.label.text = DI18n.T("dialogs.alliance.alliance-officer");
        item.clickItemCallBack = this.ClickItemHandler;
        item.id = AllianceInfoListItemType.OFFICER;
        

        //gift
        if (haveGift)
        {
            item = Instantiate(itemTemplate) as AllianceInfoListItem;
            this.itemsList.Add(item.gameObject);
            this.AddItem();
            item.label.text = DI18n.T("dialogs.alliance.alliance-gift");
            item.clickItemCallBack = this.ClickItemHandler;
            item.id = AllianceInfoListItemType.GIFT;
            item.giftGroup.gameObject.SetActive(true);
            // Places the gift counter 10 units right of the label's rendered end, so a label at x
            // 20 with width 100 puts it at x 130. currentGiftLabel then becomes the target of
            // UpdateAllianceGiftNum.
            Vector3 pos = item.giftGroup.transform.localPosition;
            pos.x = item.label.transform.localPosition.x + Utils.GetUILabelScreenWidth(item.label) + 10.0f;
            item.giftGroup.transform.localPosition = pos;
            this.currentGiftLabel = item.lblGiftNum;
        }

        if (haveRequest)
        {
            item = Instantiate(itemTemplate) as AllianceInfoListItem;
			reinforceItem = item;
            this.itemsList.Add(item.gameObject);
            this.AddItem();
            this.currentReinforceLabel = item.label;
            // Encoding lets the color codes written by UpdateRequestLabel render as colors; this
            // row's text stays empty until that method runs.
            this.currentReinforceLabel.supportEncoding = true;
            item.clickItemCallBack = this.ClickItemHandler;
            item.id = AllianceInfoListItemType.REINFORCEMENT;

            item = Instantiate(itemTemplate) as AllianceInfoListItem;
			resourceItem = item;
            this.itemsList.Add(item.gameObject);
            this.AddItem();
            this.currentResourceLabel = item.label;
            this.currentResourceLabel.supportEncoding = true;
            item.clickItemCallBack = this.ClickItemHandler;
            item.id = AllianceInfoListItemType.RESOURCES;
        }
        
        // Leaders also see the join request row with the unapproved member count; requestNumLabel
        // keeps it so UpdateRequestNum can change the number later.
        if (role == "overlord" || role == "lord" || role == "leader")
        {
            item = Instantiate(itemTemplate) as AllianceInfoListItem;
            this.itemsList.Add(item.gameObject);
            this.AddItem();
            this.requestNumLabel = item.label;
            Dictionary<string, object> conditionNum = new Dictionary<string, object>();
            conditionNum.Add("num", vo.unapproved_members_size);
            item.label.text = DI18n.T("dialogs.alliance.alliance-request", conditionNum);
            item.clickItemCallBack = this.ClickItemHandler;
            item.id = AllianceInfoListItemType.REQUEST;
        }

        if (role == "overlord" || role == "lord")
        {
            item = Instantiate(itemTemplate) as AllianceInfoListItem;
            this.itemsList.Add(item.gameObject);
            this.AddItem();
            item.label.text = DI18n.T("dialogs.alliance.alliance-recruitment");
            item.clickItemCallBack = this.ClickItemHandler;
            item.id = AllianceInfoListItemType.RECRUIMENT;
        }


        // The message and leave rows use their own click methods instead of ClickItemHandler and
        // keep the template's id.
        item = Instantiate(itemTemplate) as AllianceInfoListItem;
        this.itemsList.Add(item.gameObject);
        this.AddItem();
        item.label.text = DI18n.T("dialogs.alliance.message-everyone");
        item.clickItemCallBack = this.ClickMessageButton;

        // The callback posts the alliance_signin_btn notification; when it fires is decided by
        // AllianceSignInProxy.
        AllianceSignInProxy.Instance.RequireState(delegate
        {
            ApplicationFacade.Instance.SendNotification("alliance_signin_btn");
        }
           );

        item = Instantiate(itemTemplate) as AllianceInfoListItem;
        this.itemsList.Add(item.gameObject);
        this.AddItem();
        item.label.text = DI18n.T("dialogs.alliance.leave-alliance");
        item.clickItemCallBack = this.ClickLeaveButton;

        // Recomputes scroll limits after all rows are stacked, so the scroll range matches the new
        // list length.
        scrollView.UpdateBounds();
    }

    /// <summary>
    /// Shows the sign-in button, and shows the mask box only when the proxy reports a reward that
    /// can be claimed.
    /// </summary>
    public void UpdateAllianceSignInState()
    {
        this.allianceSignInBtn.gameObject.SetActive(true);
        allianceSignMaskBox.gameObject.SetActive(false);
        if (AllianceSignInProxy.Instance.IsHaveRewardCanClaim())
        {
            allianceSignMaskBox.gameObject.SetActive(true);
        }
    }

    public void UpdateAllianceGiftNum(int num)
    {
        // Needs a gift row built by UpdateContent; otherwise currentGiftLabel is null.
        currentGiftLabel.text = num.ToString();
    }

    private int _coolDownTime;

    /// <summary>
    /// Stores the cooldown that ClickItemHandler checks and rewrites both request rows, so the last
    /// UpdateContent must have had haveRequest true. A positive value such as 90 appends a ready-in
    /// note with the formatted time in red, where [503018] switches back to the normal text color.
    /// It also hides both arrows and disables both buttons. Zero or less restores the plain text
    /// and re-enables the buttons but leaves arrow visibility as it was.
    /// </summary>
    public void UpdateRequestLabel(int coolDownTime)
    {
        _coolDownTime = coolDownTime;
        string reinforce = DI18n.T("dialogs.alliance.request-reinforce");
        string resource = DI18n.T("dialogs.alliance.request-resources");

        if (coolDownTime > 0)
        {
            string timeText = StringFormatter.FormatTime5(coolDownTime, false);
            Dictionary<string,object> conds = new Dictionary<string, object>();
            conds["time"] = "[ff0000]" + timeText + "[503018]";
            string readyin = String.Format(" ({0})", DI18n.T("common.readyin", conds)); 
            currentReinforceLabel.text = reinforce + readyin;
            currentResourceLabel.text = resource + readyin;
			reinforceItem.arrow.gameObject.SetActive(false);
			resourceItem.arrow.gameObject.SetActive(false);
			reinforceItem.btnBg.isEnabled = false;
			resourceItem.btnBg.isEnabled = false;
        }
        else
        {
            currentReinforceLabel.text = reinforce;
            currentResourceLabel.text = resource;
			reinforceItem.btnBg.isEnabled = true;
			resourceItem.btnBg.isEnabled = true;
        }
    }

	
    public void AddItem()
    {
		// Restacks every row from the top on each call: with an offset of -10 and rows 60 high,
		// rows land at y -10, -70 and -130.
		float num = ItemContainerBackgroundYOffset;
		int count = this.itemsList.Count;
		for (int i = 0; i < count; i ++) {
			Vector3 pos = this.itemsList[i].transform.localPosition;
			Vector3 localScale = itemsList[i].transform.localScale;
			// The local position and scale are saved and put back around the reparenting, so the
			// move into itemContainer keeps the row's scale; the position is then replaced by the
			// stacked one.
			this.itemsList[i].transform.parent = this.itemContainer.transform;
			this.itemsList[i].transform.localPosition = pos;
			this.itemsList[i].transform.localScale = localScale;
			this.itemsList[i].transform.localPosition = new Vector3(0, num, 0);
			num -= NGUIMath.CalculateRelativeWidgetBounds(this.itemsList[i].transform).size.y;
			// Every row except the last shows its separator. Each row needs a child named line, or
			// Find returns null and this line throws.
			bool flag = i == (count - 1);
			this.itemsList[i].transform.Find("line").gameObject.SetActive(!flag);
		}
		
		Transform background = this.itemContainerBackground.transform;
		Vector3 backgroundPos = background.localScale;
		// The background's y scale is set to the height of itemContainer's contents measured in
		// this page's space, so it grows with the row count.
		backgroundPos.y = NGUIMath.CalculateRelativeWidgetBounds(base.transform, this.itemContainer.transform, true).size.y;
		background.localScale = backgroundPos;
    }

    private void RemoveItems()
    {
        int count = this.itemsList.Count;

        for (int i = 0; i < count; i++)
        {
            // Unity's Destroy takes effect at the end of the frame, but the list is emptied at
            // once so the next AddItem lays out only new rows.
            UnityEngine.Object.Destroy(this.itemsList[i]);
        }
        this.itemsList.Clear();
    }

    /// <summary>
    /// Refreshes only the message area after an edit. When the message is empty it writes the
    /// no-message text into the hidden allianceMessage and leaves lblNoMessage with the text
    /// UpdateContent gave it.
    /// </summary>
    public void UpdateDescription(AllianceVO vo)
    {
        if (String.IsNullOrEmpty(vo.message))
        {
            this.allianceMessage.text = DI18n.T("dialogs.alliance.no-message");
            this.allianceMessage.gameObject.SetActive(false);
            this.lblNoMessage.gameObject.SetActive(true);
        }
        else
        {
            this.allianceMessage.text = vo.message;
            this.allianceMessage.gameObject.SetActive(true);
            this.lblNoMessage.gameObject.SetActive(false);
        }
    }

    public void UpdateAllianceName(AllianceVO vo)
    {
        StringFormatter.FormatTextFieldString(this.allianceName, DI18n.T("common.name") + ": " + vo.name);
    }

    public void UpdateRequestNum(int num)
    {
		// Null until a request row has been built; in that case the call does nothing.
		if (this.requestNumLabel != null)
		{
	        Dictionary<string, object> conditionNum = new Dictionary<string, object>();
	        conditionNum.Add("num", num);
	        this.requestNumLabel.text = DI18n.T("dialogs.alliance.alliance-request", conditionNum);
		}
    }

    private void ClickItemHandler(AllianceInfoListItemType s)
    {
		// Reinforcement and resource clicks are swallowed while the last cooldown passed to
		// UpdateRequestLabel is above zero. _coolDownTime is not counted down here, so the gate
		// lifts only when that method is called again with zero or less. All other row types go
		// straight to clickItemHandler, which must be assigned.
		if(s == AllianceInfoListItemType.REINFORCEMENT || s == AllianceInfoListItemType.RESOURCES)
		{
			if(_coolDownTime <= 0)
			{
				this.clickItemHandler(s);
			}
		}
		else {
			this.clickItemHandler(s);
		}
    }

    private void ClickMessageButton(AllianceInfoListItemType s)
    {
        // The message and leave rows ignore the row type and invoke their parameterless delegates,
        // which must be set beforehand.
        this.messageCallBack();
    }

    private void ClickLeaveButton(AllianceInfoListItemType s)
    {
        this.leaveCallBack();
    }

    /// <summary>
    /// Each of these methods forwards to its delegate, which must be assigned before the method is
    /// called.
    /// </summary>
    private void EditMessage()
    {
        this.messageEditHandler();
    }

	private void EditAllianceNameMessage()
	{
		this.messageEditAllianceNameHandler ();
	}

    private void DisplayDescription()
    {
        // Always passes false to the description handler.
        this.descriptionEditHandler(false);
    }

    private void DIYAllianceFlag()
    {
        this.DIYAllianceFlagHandler();
    }
    private void DIYAllianceSignIn()
    {
        this.DIYAllianceSignHandler();
    }
}
