/*
 * Fills the detail view of a single AvA mail and raises events for its buttons. SetContent takes
 * the mail from a hashtable and sets the subject, date, sender and recipient labels according to
 * the report type and category. It then hands the body text to a single lazily created
 * MessageContentItem inside the scroll list. After SetContent only the delete button is visible,
 * moved to a fixed position. Each button handler wraps the current mail in a hashtable under
 * "mailVo" and raises the matching event, so handlers act on the mail last passed to SetContent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class AvAMailDetail : UIPanel
{
    const int BG_WIDTH =640;
    const int BTN_WIDTH0 =160;
    const int BTN_WIDTH1 =230;

    public UILabel Subject;
    public UILabel SenderName;
    public UILabel SendTime;
    public UILabel lblFrom;
    public UILabel lblTo;
    public UILabel ToName;

    public UISprite MessageIcons;
    public UIImageButton nextMessageButton;
    public UIImageButton prevMessageButton;
    public UIImageButton DeleteButton;
    public UIImageButton ReplayButton;
    public UIImageButton GoToAllianceButton;
    public UIImageButton BlockButton;
    public UIImageButton ForwardButton;
    public UILabel lblReply;
    public UILabel lblForward;
    public UILabel lblDelete;
    public UILabel lblBlock;
    public UILabel lblGotoAlliance;
    public DScrollList contentList;
    public MessageContentItem itemTemplate;

    public event EventHandler<ListItem.ItemEventArgs> DeleteButtonPressed;

    public event EventHandler<ListItem.ItemEventArgs> ReplyButtonPressed;

    public event EventHandler<ListItem.ItemEventArgs> ForwardButtonPressed;

    public event EventHandler<ListItem.ItemEventArgs> BlockButtonPressed;

    public event EventHandler<ListItem.ItemEventArgs> GoToAllianceButtonPressed;

    public event EventHandler OpenNextMessageButtonClicked;

    public event EventHandler OpenPrevMessageButtonClicked;

    public event EventHandler<ListItem.ItemEventArgs> OnClickLinkHandler;

    /// <summary>
    /// Start sets this to false and no shown code sets it to true, so the content item is told not
    /// to show a link.
    /// </summary>
    bool ShowLinkButton;
    string MessageBody;
    string linkText = string.Empty;

    /// <summary>
    /// Created on the first SetContent call and reused for every later mail.
    /// </summary>
    MessageContentItem msgItem;

    AvAMailVO mailVo;

    /// <summary>
    /// Button captions are localised once, in Awake.
    /// </summary>
    public void Awake()
    {
        lblReply.text = DI18n.T("dialogs.message.reply");
        lblForward.text = DI18n.T("common.forward");
        lblDelete.text = DI18n.T("common.delete");
        lblBlock.text = DI18n.T("dialogs.message.block");
        lblGotoAlliance.text = DI18n.T("common.gotoalliance");
    }


    void Start()
    {
        lblFrom.text = string.Empty;
        lblTo.text = string.Empty;
        MessageIcons.transform.gameObject.SetActive(false);
        ShowLinkButton = false;
    }

   

    void InitMessageContntItem()
    {
        if (msgItem == null)
        {
            // Cleared with null data before it is added to the list; SetContent fills it right
            // after.
            msgItem = UnityEngine.Object.Instantiate(itemTemplate) as MessageContentItem;
            msgItem.SetData(null);
            // Adds the handlers subscribed to OnClickLinkHandler at this moment. Delegates are
            // immutable, so handlers added to this panel's event later are not passed on to the
            // item.
            msgItem.OnClickLinkHandler += OnClickLinkHandler;
            contentList.AddItem(msgItem.gameObject);
        }
    }

    public void SetContent(Hashtable messageHash)
    {
        // The hashtable must hold an AvAMailVO under "currentMailVo"; otherwise mailVo is null and
        // the next line throws.
        mailVo = messageHash["currentMailVo"] as AvAMailVO;

        // Sentinel warnings have no sender or recipient, so both name labels are hidden and the
        // subject is a fixed localised title.
        if (mailVo.report_type == "Ava::Report::SentinelWarning")
        {
            AvASentinelWarningVO avaMailDetailVo = mailVo.GetDetailVO<AvASentinelWarningVO>();

            Subject.text = DI18n.T("common.subject") + " : " + DI18n.T("messages.sentinel-warning-title");

            SenderName.gameObject.SetActive(false);
            SendTime.text = DI18n.T("common.date") + " : " + mailVo.LongSendTimeString();

            ToName.gameObject.SetActive(false);

         

            // Each warning becomes one line: ["A", "B"] gives "A\nB".
            MessageBody = string.Join("\n", avaMailDetailVo.details.warnings.ToArray());

           
        }
        else
        {
            AvAMailContentVO avaMailDetailVo = mailVo.GetDetailVO<AvAMailContentVO>();

            Subject.text = DI18n.T("common.subject") + " : " + avaMailDetailVo.title.ToString();

            // Re-shown here because a previously shown sentinel warning may have hidden them.
            SenderName.gameObject.SetActive(true);
            ToName.gameObject.SetActive(true);
            SendTime.text = DI18n.T("common.date") + " : " + mailVo.LongSendTimeString();
            // For sent mail, SenderName holds the recipient line and ToName holds the sender line;
            // for received mail the order is the other way round.
            if(mailVo.report_category == AvAMailProxy.CATEGORY_SENT_MESSAGE_TYPE)
            {
                SenderName.text = DI18n.T("common.to") +" : Player"+avaMailDetailVo.to_ava_player_id;
                ToName.text = DI18n.T("common.from") +" : "+avaMailDetailVo.from_ava_player_name;
            }
            // Categories other than these two leave both name labels with their previous text.
            if (mailVo.report_category == AvAMailProxy.CATEGORY_MESSAGE_TYPE)
            {
                SenderName.text = DI18n.T("common.from") + " : " + avaMailDetailVo.from_ava_player_name;
                ToName.text = DI18n.T("common.to") + " : " + PlayerProxy.Instance.PlayerVO.name;
            }

            MessageBody = avaMailDetailVo.desc.ToString();
        }

        // The content item reads all these keys; the ones that have no meaning for AvA mail are
        // set to null.
        Dictionary<string, object> data = new Dictionary<string, object>();
        data["link"] = ShowLinkButton;
        data["linktxt"] = linkText;
        data["sysvo"] = null;
        data["content"] = MessageBody;
        data["items"] = null;
        data["arena_title"] = null;
        data["points"] = null;

        InitMessageContntItem();
        msgItem.SetData(data);

        // The scroll position is reset before the bounds are recalculated for the new body.
        contentList.ResetPosition();
        contentList.UpdateBounds();

        // Only the delete button stays available for AvA mail.
        ReplayButton.gameObject.SetActive(false);
        BlockButton.gameObject.SetActive(false);
        ForwardButton.gameObject.SetActive(false);
        GoToAllianceButton.gameObject.SetActive(false);

        Vector3 pos = DeleteButton.transform.localPosition;
        // Delete is moved to x 240 because the other buttons are hidden.
        pos.x = 240;
        DeleteButton.transform.localPosition = pos;

    }

    void OnDeleteButtonPressed()
    {
        if (DeleteButtonPressed != null)
        {
            // Every button handler passes the current mail under "mailVo" with ItemEventArgs value
            // 1.
            Hashtable item = new Hashtable();
            item["mailVo"] = mailVo;
            DeleteButtonPressed(this, new ListItem.ItemEventArgs(item, 1));
        }
    }

    void OnReplyButtonPressed()
    {
        if (ReplyButtonPressed != null)
        {
            Hashtable item = new Hashtable();
            item["mailVo"] = mailVo;
            ReplyButtonPressed(this, new ListItem.ItemEventArgs(item, 1));
        }
    }

    void OnBlockButtonPressed()
    {
        if (BlockButtonPressed != null)
        {
            Hashtable item = new Hashtable();
            item["mailVo"] = mailVo;
            BlockButtonPressed(this, new ListItem.ItemEventArgs(item, 1));
        }
    }

    void OnForwardButtonPressed()
    {
        if (ForwardButtonPressed != null)
        {
            Hashtable item = new Hashtable();
            item["mailVo"] = mailVo;
            ForwardButtonPressed(this, new ListItem.ItemEventArgs(item, 1));
        }
    }

    void OnGoToAllianceButtonPressed()
    {
        // Raised only when a listener exists and PlayerInAllianceOfMessageAlliance approves the
        // current mail.
        if (GoToAllianceButtonPressed != null && PlayerInAllianceOfMessageAlliance(mailVo))
        {
           
            Hashtable item = new Hashtable();
            item["mailVo"] = mailVo;
            GoToAllianceButtonPressed(this, new ListItem.ItemEventArgs(item, 1));
        }
    }

    void OnOpenNextMessageButtonClicked()
    {
        // Next and previous are raised with null event args, not EventArgs.Empty.
        OpenNextMessageButtonClicked(this, null);
    }

    void OnOpenPrevMessageButtonClicked()
    {
        OpenPrevMessageButtonClicked(this, null);
    }

    bool PlayerInAllianceOfMessageAlliance(AvAMailVO mailVo) {
        return false;
    }
}
