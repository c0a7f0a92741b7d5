/*
 * A list row for one info-bar event. Setting Data fills the icon, the translated title and the
 * description, then calls syncTime. syncTime picks one of three states from the server time: not
 * started with a countdown to begin_at, running with the go-to button, or ended. It returns true
 * only in the ended state and false when Data is null. The More and Go To buttons raise
 * OpenDetailsHandler and GotoHandler for the list that owns the row.
 */
using UnityEngine;
using System;
using PrivetorUtilities;

public class InfoBarEventItem : ListItem
{
	/// <summary>
	/// Returned by Type so the list can tell this row kind apart from the other info-bar rows.
	/// </summary>
	public static string TypeName = "InfoBarEventItem";

	public const string ITEM_SALE = "ItemSale";
	public const string TOURNAMENT = "Tournament";
	public const string MINI_GAME = "MiniGame";
	public const string WHEEL_GAME = "WheelGame";
	public const string GENERAL_GACHA = "GeneralGacha";
	/// <summary>
	/// Holds the same string that the detail dialog checks to choose its server-merge display.
	/// </summary>
	public const string SERVER_MERGE = "servermerge";

	public LoadTexture _icon;
	public UILabel lblTitle;
	public UILabel lblDesc;
	public UILabel lblReady;
	public GameObject NotReady;
	public UILabel lblCD;
	public UIImageButton btnGoTo;
	public UIImageButton btnMore;

	public event EventHandler OpenDetailsHandler;
	public event EventHandler GotoHandler;

	override public string Type
	{
		get { return TypeName; }
	}

	void Awake()
	{
		lblReady.text = DI18n.T("infobar.name.inprogress");
		btnMore.label.text = DI18n.T("infobar.name.checkmore");
		btnGoTo.label.text = DI18n.T("infobar.name.goto");
	}

	void Update()
	{
	}

	public InfoBarProxy.EventInfo Data
	{
		get { return base.Data as InfoBarProxy.EventInfo; }
		set
		{
			base.Data = value;
			_icon.spriteName = value.icon;
			lblTitle.text = DI18n.T(value.title);
			lblDesc.text = DI18n.T(value.event_details);

			syncTime();
		}
	}

	public bool syncTime()
	{
		if(Data == null)
			return false;

		var now = ApplicationVO.CurrentServerTime;
		if(now < Data.begin_at)
		{
			lblReady.gameObject.SetActive(false);
			NotReady.SetActive(true);
			// Before the start, for example with begin_at 1000 and now 940, the countdown shows
			// the remainder of 60 and the go-to button stays hidden.
			lblCD.text = StringFormatter.FormatTime5D(Data.begin_at - now);
			btnGoTo.gameObject.SetActive(false);
		}
		else
		if(now < Data.end_at)
		{
			NotReady.SetActive(false);
			lblReady.text = DI18n.T("infobar.name.inprogress");
			lblReady.gameObject.SetActive(true);
			btnGoTo.gameObject.SetActive(true);
		}
		else
		{
			lblReady.gameObject.SetActive(true);
			// Replaces the in-progress text; the running branch above sets it back.
			lblReady.text = DI18n.T("infobar.name.ood");
			NotReady.SetActive(false);
			btnGoTo.gameObject.SetActive(false);
			
			return true;
		}
		return false;
	}

	void OpenDetails()
	{
		if(OpenDetailsHandler != null)
			OpenDetailsHandler(this, EventArgs.Empty);
	}

	void Goto()
	{
		if(GotoHandler != null)
			GotoHandler(this, EventArgs.Empty);
	}
}
