/*
 * Binds one mail or report record to a list row and switches the row between normal and edit
 * (checkbox) layouts. The dialog's CellOfMessageList sets Data, which runs SetData to fill the
 * labels and status icon. Row clicks, checkbox changes and detail requests are reported through
 * events that SetHandlers connects to a shared handler dictionary. The static IsEditStatus applies
 * the same edit layout to every row as it is bound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AvAMailListItem : ErasableItem
{
    public UISprite Background;
    public UILabel CreatedTime;
    public UILabel MessageFrom;
    public UILabel MessageSubject;
    public UILabel MessageContent;
    public UISprite MailStatusImage;
    private const int MESSAGESUMMARYLEN = 50;

    public AvAMailVO mailVo;
    /// <summary>
    /// Key used for the table's reuse pool, so it must differ from other item types' TypeName.
    /// </summary>
    public static new string TypeName = "mailListItem";
    public event System.EventHandler <ListItem.ItemEventArgs> OpenDetailsHandler;
    public event System.EventHandler<ListItem.ItemEventArgs> DeleteMessageButtonClicked;
    public event System.EventHandler<ListItem.ItemEventArgs> clickHandler;
    public event System.EventHandler<ListItem.ItemEventArgs> checkHandler;
    public event System.EventHandler<ListItem.ItemEventArgs> updateDataHandler;
    /// <summary>
    /// Shared by all rows. SetData reads it each time a row is bound, so recycled rows follow the
    /// current mode.
    /// </summary>
    public static bool IsEditStatus = false;
    protected override void Awake()
    {
        base.Awake();
        // Adds the row's labels, status image and arrow to tweenGroup, whose localPosition SetData
        // shifts for edit mode.
        this.AddToGroup(tweenGroup.gameObject, CreatedTime.gameObject);
        this.AddToGroup(tweenGroup.gameObject, MessageFrom.gameObject);
        this.AddToGroup(tweenGroup.gameObject, MessageSubject.gameObject);
        this.AddToGroup(tweenGroup.gameObject, MailStatusImage.gameObject);
        this.AddToGroup(tweenGroup.gameObject, arrow.gameObject);
        this.AddToGroup(tweenGroup.gameObject, this.MessageContent.gameObject);
    }
    
    // Use this for initialization
    void Start()
    {
    }

    public override string Type
    {
        get
        {
            return AvAMailListItem.TypeName;
        }
    }

    public override void EnterEditMod(bool needAnimation = true)
    {
        // Acts only while the checkbox is hidden, so repeated calls do not replay the tween. bDrag
        // is cleared while editing.
        if (!this.checkDelete.gameObject.activeInHierarchy)
        {
            this.PlayTween(true, "ShowDeletingComplete");
            this.bDrag = false;
        }
    }

    public override void QuitEditMod(bool needAnimation = true)
    {
        if (this.checkDelete.gameObject.activeInHierarchy)
        {
            this.checkDelete.gameObject.SetActive(false);
            PlayTween(false, "HideDeletingComplete");
            this.bDrag = true;
        }
    }

    public void OpenDetails()
    {
        this.OpenDetailsHandler(this, new ListItem.ItemEventArgs(mailVo.id));
    }
    private void OnActive()
    {
        // Passes the checkbox state to OnCheck, then raises checkHandler with the bound mail
        // record.
        this.OnCheck(this.checkDelete.isChecked);
        this.checkHandler(this, new ListItem.ItemEventArgs(this.mailVo));
    }

    public override object Data
    {
        get
        { 
            return this.rowData;
        }
        set
        {
            // Stores the raw value and binds it as an AvAMailVO. SetData reads its fields
            // directly.
            this.rowData = null;
            this.rowData = value;
            SetData(this.rowData as AvAMailVO);
        }
    }

    public override int ItemIndex
    {
        get
        {
            return itemIndex;
        }
        set { 
            this.itemIndex = value;
        }
    }

   

    public void SetData(AvAMailVO mailVo)
    {
        this.mailVo = mailVo;
        // updateDataHandler is raised before any label is filled, with the new record as its
        // argument.
        this.updateDataHandler(this, new ListItem.ItemEventArgs(mailVo));

        string from = string.Empty;
        string content = string.Empty;
        string description = string.Empty;
        // Report records show a system sender and a title chosen by report_type. A report type not
        // listed here leaves the subject empty.
        if(mailVo.report_category == AvAMailProxy.CATEGOY_REPORT_TYPE){
            from = PrivetorUtilities.DI18n.T("common.message.system-title");
            if(mailVo.report_type == "Ava::Report::Attack")
                content = PrivetorUtilities.DI18n.T("messages.battle-report-title");
            else if(mailVo.report_type == "Ava::Report::Spy")
                content = PrivetorUtilities.DI18n.T("messages.spy-report-title");
            else if(mailVo.report_type == "Ava::Report::Reinforce")
                content = PrivetorUtilities.DI18n.T("messages.reinforcements-report-title");
            else if(mailVo.report_type == "Ava::Report::SentinelWarning")
                content = PrivetorUtilities.DI18n.T("messages.sentinel-warning-title");
            description= string.Empty;
        }
        // Player mail takes sender, title and description from the record's detail object.
        if(mailVo.report_type == "Ava::Report::Mail"){
            AvAMailContentVO mailContentVO = mailVo.GetDetailVO<AvAMailContentVO>();
            from = mailContentVO.from_ava_player_name;
            content = mailContentVO.title;
            description = mailContentVO.desc;
        }
        this.MessageFrom.text = from;
        // Longer texts are cut to 50 characters plus "...". Example: a 60-character subject shows
        // its first 50 characters followed by "...". A text of exactly 50 stays whole.
        this.MessageSubject.text = content.Length >MESSAGESUMMARYLEN? content.Substring(0, MESSAGESUMMARYLEN) + "...":content;
        this.MessageContent.text = description.Length >MESSAGESUMMARYLEN? description.Substring(0, MESSAGESUMMARYLEN) + "...":description;
        this.CreatedTime.text = mailVo.LongSendTimeString();

        this.checkDelete.isChecked = false;
  
        if (mailVo.IsRead())
            this.MailStatusImage.spriteName = "mail_open";
        else
            this.MailStatusImage.spriteName = "mail_normal";

        // In edit mode the checkbox replaces the arrow and the group shifts 40 units right.
        // Otherwise the group returns to the origin.
        if(IsEditStatus)
        {
            this.checkDelete.gameObject.SetActive(true);
            this.arrow.gameObject.SetActive(false);
            this.tweenGroup.transform.localPosition = new Vector3(40,0,0);
        }
        else
        {
            this.checkDelete.gameObject.SetActive(false);
            this.tweenGroup.transform.localPosition = new Vector3(0,0,0);
        }
      
    }

    public override void UpdateContent() {  

    }
    public void OnDeleteMessageButtonClicked()
    {
        Hashtable data = new Hashtable();
        data["mailVo"] = mailVo;
        this.DeleteMessageButtonClicked(this, new ListItem.ItemEventArgs(data));
    }
    
 
    /// <summary>
    /// Subscribes only the detail, check and data-update events. All three keys must exist in the
    /// dictionary, because the indexer throws on a missing key.
    /// </summary>
    public override void SetHandlers(Dictionary<string,System.EventHandler<ListItem.ItemEventArgs>> handlers)
    {
        OpenDetailsHandler += handlers["OpenMessageDetail"];
        checkHandler += handlers["CheckStateChange"];
        updateDataHandler += handlers["UpdateData"];
    }

    private void ShowDeletingComplete()
    {
        checkDelete.gameObject.SetActive(true);
        checkDelete.isChecked = false;
        arrow.gameObject.SetActive(false);
    }
    private void SetGroupPos()
    {
       
    }

    protected  void OnClick(GameObject go)
    {
        // Outside edit mode a click raises clickHandler with the row data. With the checkbox
        // showing it instead plays the hide tween and sets bDrag again.
        if(!this.checkDelete.gameObject.activeInHierarchy)
        {
            this.clickHandler(this, new ListItem.ItemEventArgs(rowData));
        }
        else
        {
            PlayTween(false, "HideDeletingComplete");
            this.bDrag = true;
        }
    }

    protected override void ItemPressed()
    {
        this.bDrag = false;
    }
}
