/*
 * Fills the alliance info page from an AllianceVO: flag, message of the day or a localized
 * placeholder, name, power, chancellor, rank and id, plus a rebuilt list of clickable rows.
 * UpdateContent destroys the previous rows and instantiates new ones from itemTemplate. After each
 * addition, AddItem re-stacks every row downward inside itemContainer and resizes the background.
 * Row clicks and the private button handlers are forwarded to public delegate fields that the
 * owner must assign, since invoking an unassigned delegate throws. Awake must run first, because
 * it creates itemsList and looks up the ScrollView.
 */
using UnityEngine;
using System.Collections.Generic;
using PrivetorUtilities;

public class AvAAllianceInfoContent : BasicUIPage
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
    /// <summary>
    /// Y position of the first row inside itemContainer. AddItem starts stacking here and moves
    /// down by each row's measured height.
    /// </summary>
    public float ItemContainerBackgroundYOffset = -10f;
    public UIImageButton messageButton;
    public UIImageButton leaveButton;
    public UIImageButton messageEditButton;
    public UIImageButton descriptionDisplayButton;
    public UILabel requestNumLabel;
    public UILabel messageButtonLabel;
    public UILabel leaveButtonLabel;
    public List<GameObject> itemsList;
    public ScrollView scrollView;
    public AllianceInfoListItem itemTemplate;

    public delegate void ClickItemCallBack (AllianceInfoListItemType s);

    public delegate void MessageCallBack ();

    public delegate void LeaveCallBack ();

    public delegate void MessageEditHandler ();

    public delegate void MessageEditAllianceNameHandler ();

    public delegate void DescriptionEditHandler (bool edit);

    public delegate void AllianceFlagDIYHandler ();

    public delegate void AllianceSignInHandler ();

    public ClickItemCallBack clickItemHandler;
    public MessageCallBack messageCallBack;
    public LeaveCallBack leaveCallBack;
    public MessageEditHandler messageEditHandler;
    public DescriptionEditHandler descriptionEditHandler;
    public MessageEditAllianceNameHandler messageEditAllianceNameHandler;
    UILabel currentGiftLabel;
    UILabel currentResourceLabel;
    UILabel currentReinforceLabel;
    AllianceInfoListItem reinforceItem;
    AllianceInfoListItem resourceItem;

    public AllianceFlagView flagView;
    public AllianceFlagDIYHandler DIYAllianceFlagHandler;
    public AllianceSignInHandler DIYAllianceSignHandler;
    public UIImageButton flagButton;
    public UIImageButton allianceSignInBtn;
    public UISprite allianceSignMaskBox;
    public GameObject btnEditAllianceName;


    void Awake ()
    {
        base.Awake ();
        messageEditButton.gameObject.SetActive (false);

        messageTitleLabel.text = DI18n.T ("dialogs.alliance.message-of-day");
        allianceInfoTitleLabel.text = DI18n.T("dialogs.alliance.alliance-info");

        flagButton.label.text = DI18n.T ("alliancebanner.diy.title");
        
        itemsList = new List<GameObject> ();
        scrollView = GetComponent<ScrollView> ();

    }

    public void UpdateContent (AllianceVO vo, string role)
    {
        flagView.SetFlag (vo.flag);
        // Clears the rows from any previous call, so repeated updates do not accumulate entries.
        RemoveItems ();
        if (string.IsNullOrEmpty (vo.message))
        {
            allianceMessage.gameObject.SetActive(false);
            lblNoMessage.gameObject.SetActive(true);
            lblNoMessage.text = DI18n.T ("dialogs.alliance.no-message");
        }
        else
        {
            allianceMessage.gameObject.SetActive(true);
            lblNoMessage.gameObject.SetActive(false);
            allianceMessage.text = vo.message;
        }

        StringFormatter.FormatTextFieldString (allianceName, DI18n.T ("common.name") + ": " + vo.name);

        // Power is read from AvAProxy's current alliance rather than from vo, so this label does
        // not depend on the passed object.
        alliancePower.text = DI18n.T ("common.power") + ": " + Utils.FormattedNumber (AvAProxy.Instance.GetMyAlliance ().might) + string.Empty;
        StringFormatter.FormatTextFieldString (allianceChancellor, DI18n.T ("dialogs.alliance.chancellor") + ": " + vo.overlord.name);
        allianceRank.text = DI18n.T ("dialogs.alliance.ranking") + ": " + vo.rank + string.Empty;
        allianceId.text = DI18n.T ("user.id.alliance") + " " + vo.id;
        // Only the "overlord" and "lord" role strings show the message edit button. Any other
        // value, including null, hides it.
        if (role == "overlord" || role == "lord")
        {
            messageEditButton.gameObject.SetActive (true);
        }
        else
        {
            messageEditButton.gameObject.SetActive (false);
        }

        btnEditAllianceName.SetActive (false);
        
        // The row is appended to itemsList before AddItem runs, so that the layout pass positions
        // it together with the earlier rows.
        AllianceInfoListItem allianceOfficerItem = Instantiate (itemTemplate) as AllianceInfoListItem;
        itemsList.Add (allianceOfficerItem.gameObject);
        AddItem ();
        allianceOfficerItem.label.text = DI18n.T ("dialogs.alliance.alliance-officer");
        allianceOfficerItem.clickItemCallBack = ClickItemHandler;
        allianceOfficerItem.id = AllianceInfoListItemType.OFFICER;

        // The callback shows the sign-in button and turns the mask box on only when
        // IsHaveRewardCanClaim returns true; otherwise the mask stays hidden.
        AllianceSignInProxy.Instance.RequireState (() => {
            allianceSignInBtn.gameObject.SetActive (true);
            allianceSignMaskBox.gameObject.SetActive (false);
            if (AllianceSignInProxy.Instance.IsHaveRewardCanClaim())
            {
                allianceSignMaskBox.gameObject.SetActive (true);
            }
        });
        AllianceInfoListItem messageItem = Instantiate (itemTemplate) as AllianceInfoListItem;
        itemsList.Add (messageItem.gameObject);
        AddItem ();
        messageItem.label.text = DI18n.T ("dialogs.alliance.message-everyone");
        messageItem.clickItemCallBack = ClickMessageButton;

        // Recomputes the scroll limits now that the row set has changed.
        scrollView.UpdateBounds ();
        

    }

    public void UpdateAllianceName (AllianceVO vo)
    {
        StringFormatter.FormatTextFieldString (allianceName, DI18n.T ("common.name") + ": " + vo.name);
    }

    public void UpdateAllianceGiftNum (int num)
    {
    }

    public void UpdateRequestLabel (int coolDownTime)
    {
    }

    /// <summary>
    /// Re-lays out every row in itemsList, not just the newest. Each row is parented to
    /// itemContainer, placed at the running yOffset, and yOffset then drops by the row's measured
    /// height. For example, with the default offset of -10 and two rows 60 units tall, the rows sit
    /// at y -10 and y -70. The background's y scale is then set to the measured height of the
    /// container.
    /// </summary>
    public void AddItem ()
    {
        float yOffset = ItemContainerBackgroundYOffset;
        int count = itemsList.Count;
        for (int i = 0; i < count; i++)
        {
            // Local position and scale are saved and restored around reparenting, so the row keeps
            // its template scale inside itemContainer.
            Vector3 tempPosition = itemsList [i].transform.localPosition;
            Vector3 tempScale = itemsList [i].transform.localScale;
            itemsList [i].transform.parent = itemContainer.transform;
            itemsList [i].transform.localPosition = tempPosition;
            itemsList [i].transform.localScale = tempScale;
            itemsList [i].transform.localPosition = new Vector3 (0, yOffset, 0);
            yOffset -= NGUIMath.CalculateRelativeWidgetBounds (itemsList [i].transform).size.y;
            bool isLast = (i == count - 1);
            // Every row needs a child named "line". It is hidden on the last row and shown on the
            // others, giving separators only between rows.
            itemsList [i].transform.Find("line").gameObject.SetActive(!isLast);
        }
        Transform bgT = itemContainerBackground.transform;
        Vector3 scale = bgT.localScale;
        scale.y = NGUIMath.CalculateRelativeWidgetBounds (this.transform, itemContainer.transform, true).size.y;
        bgT.localScale = scale;
    }

    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame. The list is cleared immediately, so
    /// AddItem no longer sees the old rows.
    /// </summary>
    private void RemoveItems ()
    {
        int count = itemsList.Count;
        for (int i = 0; i < count; i++)
        {
            Destroy (itemsList [i]);
        }
        itemsList.Clear ();
    }

    /// <summary>
    /// Refreshes only the message section, using the same show/hide switch as UpdateContent. In the
    /// empty case, lblNoMessage is only made visible; its text stays whatever an earlier
    /// UpdateContent set.
    /// </summary>
    public void UpdateDescription (AllianceVO vo)
    {
        if (string.IsNullOrEmpty (vo.message))
        {
            allianceMessage.text = DI18n.T ("dialogs.alliance.no-message");
            allianceMessage.gameObject.SetActive(false);
            lblNoMessage.gameObject.SetActive(true);
        }
        else
        {
            allianceMessage.text = vo.message;
            allianceMessage.gameObject.SetActive(true);
            lblNoMessage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing when requestNumLabel is unassigned. The count is passed to the localized string
    /// as its "num" parameter.
    /// </summary>
    public void UpdateRequestNum (int num)
    {
        if (requestNumLabel != null)
        {
            Dictionary<string, object> dict = new Dictionary<string, object> ();
            dict.Add ("num", num);
            requestNumLabel.text = DI18n.T ("dialogs.alliance.alliance-request", dict);
        }
    }

    /// <summary>
    /// Row click handlers forward to the owner's delegates. Only this one passes the row type on;
    /// the message and leave handlers ignore it.
    /// </summary>
    private void ClickItemHandler (AllianceInfoListItemType s)
    {
        clickItemHandler (s);
    }

    private void ClickMessageButton (AllianceInfoListItemType s)
    {
        messageCallBack ();
    }

    private void ClickLeaveButton (AllianceInfoListItemType s)
    {
        leaveCallBack ();
    }

    /// <summary>
    /// Parameterless button handlers forward to the matching delegates. DisplayDescription always
    /// passes false.
    /// </summary>
    private void EditMessage ()
    {
        messageEditHandler ();
    }

    private void EditAllianceNameMessage ()
    {
        messageEditAllianceNameHandler ();
    }

    private void DisplayDescription ()
    {
        descriptionEditHandler (false);
    }

    private void DIYAllianceFlag ()
    {
        DIYAllianceFlagHandler ();
    }

    private void DIYAllianceSignIn ()
    {
        DIYAllianceSignHandler ();
    }
}
