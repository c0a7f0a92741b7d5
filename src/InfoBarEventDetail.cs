/*
 * Shows a dialog for one info-bar event. Assigning Data fills the icon, the translated title and
 * the first detail row of the scroll list, then calls syncTime to set the status label, the
 * countdown and the go-to button from the current server time. Show opens the dialog by its key
 * through the dialogs proxy, unless a dialog with that key is already open. GoTo passes the button
 * press on to GotoHandler listeners.
 */
using UnityEngine;
using PrivetorUtilities;
using System;

public class InfoBarEventDetail : DialogContent
{
	public UILabel lblTitle;
	public LoadTexture icon;
	public UILabel lblReady;
	public GameObject countDown;
	public UILabel lblCD;
	public DScrollList lstDetails;
	public InfoBarEventContent detailItemTemplate;
	public UIImageButton btnGoTo;

	public event EventHandler GotoHandler;

	public InfoBarProxy.EventInfo Data
	{
		get { return base.Data as InfoBarProxy.EventInfo; }
		set
		{
			base.Data = value;
			icon.spriteName = value.icon;
			lblTitle.text = DI18n.T(value.title);
			// Only the first item of the list gets the details text, and only when it has an
			// InfoBarEventContent child.
			var content = lstDetails.GetItem(0).GetComponentInChildren<InfoBarEventContent>();
			if(content != null)
				content.SetContent(DI18n.T(value.event_details));
			
			syncTime ();
		}
	}

	public override void Open ()
	{
	}

	public override void Close ()
	{
	}

	public override void Awake ()
	{
		if(!Application.isPlaying)
			return;

		base.Awake();

		lblReady.text = DI18n.T("infobar.name.inprogress");
		btnGoTo.label.text = DI18n.T("infobar.name.goto");
	}

	public void Update ()
	{
		if(!Application.isPlaying)
			return;
	}

	public static void Show(object userData)
	{
		DialogsProxy proxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;

		if(!proxy.IsDialogOpened("INFOBAR_EVENT_DETAIL"))
		{
			proxy.OpenDialog("INFOBAR_EVENT_DETAIL", userData, false);
		}
	}

	public bool syncTime()
	{
		// Server-merge events skip the time checks: the countdown label shows a fixed translated
		// title, the button stays hidden and the result is false.
		if(Data.event_type == "servermerge")
		{
			lblReady.gameObject.SetActive(true);
			countDown.SetActive(true);
			lblCD.text = DI18n.T ("dialogs.offer.persistent-title");
			btnGoTo.gameObject.SetActive(false);
			return false;
		}


		// Returns true only once the event has ended. For example, with begin_at 100, end_at 200
		// and now 150, the dialog shows the in-progress state, counts down the remaining 50 and
		// shows the go-to button.
		var now = ApplicationVO.CurrentServerTime;
		if(now < Data.begin_at)
		{
			lblReady.gameObject.SetActive(false);
			countDown.SetActive(true);
			lblCD.text = StringFormatter.FormatTime5D(Data.begin_at - now);
			btnGoTo.gameObject.SetActive(false);
		}
		else
		if(now < Data.end_at)
		{
			lblReady.gameObject.SetActive(true);
			countDown.SetActive(true);
			lblCD.text = StringFormatter.FormatTime5D(Data.end_at - now);
			btnGoTo.gameObject.SetActive(true);
		}
		else
		{
			lblReady.gameObject.SetActive(true);
			// After end_at the countdown is hidden and the ready label shows the ended text.
			lblReady.text = DI18n.T("infobar.name.ood");
			countDown.SetActive(false);
			btnGoTo.gameObject.SetActive(false);

			return true;
		}
		return false;
	}

	void GoTo()
	{
		if(GotoHandler != null)
			GotoHandler(this, EventArgs.Empty);
	}
}
