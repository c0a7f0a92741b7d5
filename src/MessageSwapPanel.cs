/*
 * Holds the message screens as three sliding pages: the list dialog, a message detail view and a
 * report view. Awake creates the report view and registers the pages at indexes 0 to 2, matching
 * the Type values. The list and detail views are created from prefabs the first time their
 * properties are read. OpenPageAt slides only when the index changes, but pushes data to the
 * detail or report view on every call.
 */
using System;
using System.Collections;
using UnityEngine;

public class MessageSwapPanel : SliderSwapPanel
{

	public GameObject reportViewPrefab;
	public GameObject reportviewWrapper;

	[HideInInspector]
	public ReportView Report;

	public GameObject defaultMessageDetailPrefab;
	private DefaultMessageDetails _instance;
	public GameObject messageListDialogPrefab;
	private MessageListDialog _messageListDialog;

	public event EventHandler BackHomeHandler;

	/// <summary>
	/// These values double as page indexes; All (3) has no registered page.
	/// </summary>
	public enum Type
	{
		All = 3,
		Open_List = 0,
		Open_Detail = 1,
		Open_Report = 2
	}
	
	override public void Awake()
	{
		base.Awake();
		
		// Skipped outside play mode, so no child objects are created in the editor.
		if (Application.isPlaying) {
			//create a report
			Report = NGUITools.AddChild(reportviewWrapper, reportViewPrefab).GetComponent<ReportView>();
			Report.transform.localPosition = new Vector3(0, 107, 0);
			// Reading MessageListDialog and Message here instantiates both prefabs.
			AddPageAt(0, "messageList", this.MessageListDialog.gameObject);
			AddPageAt(1, "messageDetails", Message.gameObject);
			AddPageAt(2, "reportDetails", reportviewWrapper);				
		}
	}

	private int currentIndex = -1;

	public DefaultMessageDetails Message 
	{
		get 
		{
			if (_instance == null) 
			{
				GameObject ob = (GameObject)GameObject.Instantiate(defaultMessageDetailPrefab);
				_instance = ob.GetComponent<DefaultMessageDetails>() ;
			}
			return _instance;
		}
	}

	public MessageListDialog MessageListDialog
	{
		get
		{
			if (_messageListDialog == null)
			{
				GameObject obj = (GameObject) GameObject.Instantiate(messageListDialogPrefab);
				_messageListDialog = obj.GetComponent<MessageListDialog>();
			}
			return _messageListDialog;
		}
	}

	override public void OpenPageAt(int index, object data = null, bool haveTween = true)
	{
		// Prevents replaying the slide for a page that is already open. The switch below still
		// runs, so reopening Open_Detail with new data refreshes the view with no transition.
		if (this.currentIndex !=index)
		{
			base.OpenPageAt(index, data, haveTween);
			currentIndex = index;
		}
		switch ((Type)index) {
		case Type.All:
				break;
		case Type.Open_List:
				break;
		case Type.Open_Detail:
				Message.SetContent(data as Hashtable);
				break;
		case Type.Open_Report:
				Report.SetData(data as Hashtable);
				break;
		default:
				break;
		}
	}

	public void BackHome()
	{
		BackHomeHandler(this, new EventArgs());
	}
}
