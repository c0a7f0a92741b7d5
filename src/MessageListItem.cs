/*
 * Shows one MessageVO as a row of the message list and forwards user actions as ItemEventArgs
 * events. The table calls SetHandlers once on a new cell, then sets Data on every reuse, which
 * runs SetData to fill the labels, the status sprite and the edit-mode checkbox. The static
 * IsEditStatus flag is shared by all rows, so recycled cells take the current layout. A row's
 * selected state is stored on the MessageVO, so it survives cell reuse.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MessageListItem : ErasableItem
{
	/// <summary>
	/// Subject and body longer than this are cut to this many characters plus "..."; a 60-character
	/// subject shows its first 50 followed by the ellipsis.
	/// </summary>
	private const int MESSAGESUMMARYLEN = 50;

	public UISprite Background;
	public UILabel CreatedTime;
	public UILabel MessageFrom;
	public UILabel MessageSubject;
	public UILabel MessageContent;
	public UISprite MailStatusImage;

	public static string TypeName = "messageListItem";
	public MessageVO messageVo;
			
	/// <summary>
	/// Static, so one value covers every row; SetData reads it to lay out reused cells.
	/// </summary>
	public static bool IsEditStatus = false;

	public event EventHandler<ListItem.ItemEventArgs> OpenDetailsHandler;
	public event EventHandler<ListItem.ItemEventArgs> DeleteMessageButtonClicked;
	public event EventHandler<ListItem.ItemEventArgs> clickHandler;
	public event EventHandler<ListItem.ItemEventArgs> checkHandler;
	public event EventHandler<ListItem.ItemEventArgs> updateDataHandler;
	
	protected override void Awake()
	{
		base.Awake ();
		// Puts the labels, status sprite and arrow under tweenGroup, so the group's position moves
		// them together in edit mode.
		AddToGroup (tweenGroup.gameObject, CreatedTime.gameObject);
		AddToGroup (tweenGroup.gameObject, MessageFrom.gameObject);
		AddToGroup (tweenGroup.gameObject, MessageSubject.gameObject);
		AddToGroup (tweenGroup.gameObject, MailStatusImage.gameObject);
		AddToGroup (tweenGroup.gameObject, arrow.gameObject);
		AddToGroup (tweenGroup.gameObject, MessageContent.gameObject);
	}

	void Start ()
	{
	
	}
	
	public override string Type { get { return TypeName; } }

	//进入编辑态
	public override void EnterEditMod(bool needAnimation=true)
	{
		// Acts only while the checkbox is hidden, so repeated calls don't replay the tween. It
		// passes ShowDeletingComplete by name and turns off bDrag.
		if (!checkDelete.gameObject.activeInHierarchy) {
			PlayTween (true, "ShowDeletingComplete");
			bDrag = false;
		}
	}
	//退出编辑态
	public override void QuitEditMod(bool needAnimation=true)
	{
		// Hides the checkbox at once, then tweens back and turns drag on again; it does nothing if
		// the checkbox is already hidden.
		if (checkDelete.gameObject.activeInHierarchy) {
			checkDelete.gameObject.SetActive (false);
			PlayTween (false, "HideDeletingComplete");
			bDrag = true;
		}
	}
	// Get the details of mssage content view
	public void OpenDetails()
	{
		OpenDetailsHandler (this, new ListItem.ItemEventArgs(messageVo.id, (int)MessageSwapPanel.Type.Open_Detail));
	}
	/// <summary>
	/// Writes the checkbox state back to the MessageVO so SetData can restore it on reuse, then
	/// reports the change through checkHandler with messageVo as payload.
	/// </summary>
	void OnActive()
	{
		/*这块代码专门为编辑状态而设*/
		(rowData as MessageVO).Selected = checkDelete.isChecked;
		OnCheck(checkDelete.isChecked);          /*这里选中或退出编辑态时会调用*/
		checkHandler (this, new ListItem.ItemEventArgs (messageVo, (int)MessageSwapPanel.Type.Open_Detail));
	}

	public override object Data
	{
		get {
			return rowData;
		}
		set
		{
			// Every assignment repaints through SetData, which receives null when the value is not
			// a MessageVO.
			rowData = null;
			rowData = value;
			SetData (rowData as MessageVO);
		}
	}

	public override int ItemIndex 
	{
		get {
			return itemIndex; 
		}
		set {
			itemIndex = value;
		}
	}

	/// <summary>
	/// Fires updateDataHandler before filling the row. Sent messages show the recipient and all
	/// others show the sender. A report whose content message is null gets an empty body.
	/// </summary>
	public void SetData(MessageVO messageVo)
	{
		updateDataHandler (this, new ListItem.ItemEventArgs (messageVo, (int)MessageSwapPanel.Type.Open_Detail));

		string description = string.Empty;
		MessageContent messageContent = messageVo.MessageDetailVo<MessageContent> ();
		if (messageContent != null) {
			description = messageContent.message;
		}

		string subject = messageVo.message_subject;
		this.messageVo = messageVo;
		if (messageVo.message_category == MessageProxy.CATEGORY_SENT_MESSAGE_TYPE) {
			MessageFrom.text = messageVo.to_player_name;
		} else {
			MessageFrom.text = messageVo.FromPlayerName;
		}
		MessageSubject.text = subject.Length > MESSAGESUMMARYLEN ? subject.Substring(0, MESSAGESUMMARYLEN) + "..." : subject;
		if (description == null && messageVo.message_category == MessageProxy.CATEGOY_REPORT_TYPE) {			
			MessageContent.text = string.Empty;
		} else {
			this.MessageContent.text = description.Length > MESSAGESUMMARYLEN ? description.Substring(0, MESSAGESUMMARYLEN) + "..." : description;
		}
		CreatedTime.text = messageVo.LongSendTimeString();
		checkDelete.isChecked = messageVo.Selected;
		
		if (messageVo.IsRead()) {
			MailStatusImage.spriteName = "mail_open";
		} else {
			MailStatusImage.spriteName = "mail_normal";
		}

		// Edit layout shows the checkbox, hides the arrow and shifts tweenGroup 40 units right;
		// normal layout hides the checkbox and puts the group back at the origin.
		if (IsEditStatus) {
			
			checkDelete.gameObject.SetActive (true);
			arrow.gameObject.SetActive (false);	
			tweenGroup.transform.localPosition = new Vector3(40,0,0);
		}else{
			checkDelete.gameObject.SetActive(false);
			tweenGroup.transform.localPosition = new Vector3(0,0,0);
		}
	}

	public override void UpdateContent()
	{
	}
	
	public void OnDeleteMessageButtonClicked()
	{
		Hashtable hasht = new Hashtable ();
		hasht ["messageVo"] = messageVo;
		DeleteMessageButtonClicked(this, new ListItem.ItemEventArgs(hasht ,(int)MessageSwapPanel.Type.Open_Detail));
	}

	/// <summary>
	/// Requires the keys OpenMessageDetail, CheckStateChange and UpdateData; a missing key makes
	/// the dictionary indexer throw. Handlers are added, so a second call subscribes them twice.
	/// </summary>
	public override void SetHandlers(Dictionary<string, EventHandler<ListItem.ItemEventArgs>> handlers)
	{
		OpenDetailsHandler += handlers["OpenMessageDetail"];
		checkHandler += handlers ["CheckStateChange"];
		updateDataHandler += handlers ["UpdateData"];
	}

	private void ShowDeletingComplete()
	{
		checkDelete.gameObject.SetActive(true);
		checkDelete.isChecked = false;
		arrow.gameObject.SetActive(false);
	}

	private void SetGroupPos(){
		messageVo.GroupPos = tweenGroup.transform.localPosition;
	}

	/// <summary>
	/// Outside edit mode, the click is reported with rowData. While the checkbox is shown, a click
	/// plays the hide tween and turns drag on again instead.
	/// </summary>
	protected void OnClick(GameObject go)
	{
		if (!checkDelete.gameObject.activeInHierarchy) {
			clickHandler(this, new ListItem.ItemEventArgs(rowData, (int)MessageSwapPanel.Type.Open_Detail));
		}else{
			PlayTween (false, "HideDeletingComplete");
			bDrag = true;
		}
	}
	/// <summary>
	/// When the ItemPress, set bDrag = false to unable scrollView drag event.
	/// </summary>
	protected override void ItemPressed(){
		bDrag = false;
	}
}
