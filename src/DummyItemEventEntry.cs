/*
 * Drives one entry in the list of item-trade events, showing its banner, title, a "new" badge and
 * a countdown to the event's end. SetData fills the entry and starts a once-a-second
 * UpdateLeftTime loop, which raises TimeLeftHandler when the event ends. A click raises
 * ClickItemHandler and records a PlayerPrefs key, so the badge is not shown again. An event whose
 * begin_at and end_at are both 0 is treated as having no time limit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class DummyItemEventEntry : ListItem
{
	public static string TypeName = "dummyItemEventEntry";
	public override string Type { get { return TypeName; } }

	private const string DUMMY_EVENT_ITEM_ = "dummy_event_item_";

	public UITexture bg;
	public GameObject newGroup;
	public UILabel lblNew;
	public UILabel lblTitle;
	public UILabel lblLeftTime;
	
	public event EventHandler TimeLeftHandler;
	public event EventHandler<ItemEventArgs> ClickItemHandler;
	private DummyItemProxy.DummyItemResponseVO.DummyItemEventVO dummyItemEventVO;
	private string prefsKey = string.Empty;

	private static Dictionary<string, int> cac;

	public void SetData(DummyItemProxy.DummyItemResponseVO.DummyItemEventVO dummyItemEventVO)
	{
		this.dummyItemEventVO = dummyItemEventVO;
		int remainTime = dummyItemEventVO.end_at - ApplicationVO.CurrentServerTime;
		// The key is unique to each event id, so the badge is dismissed separately for each event.
		this.prefsKey = DUMMY_EVENT_ITEM_ + this.dummyItemEventVO.id.ToString().ToUpper();
		
		// The badge needs all three: the event began less than 24 hours ago, it has a time limit,
		// and it has never been clicked.
		bool showNew = (ApplicationVO.CurrentServerTime - this.dummyItemEventVO.begin_at) < 24*60*60 &&
						(this.dummyItemEventVO.begin_at != 0 || this.dummyItemEventVO.end_at != 0) &&
						!PlayerPrefs.HasKey(this.prefsKey);
		
		if(showNew)
		{
			this.newGroup.SetActive(true);
			this.lblNew.text = DI18n.T("dummyevent.tablenew");
		}
		else
		{
			this.newGroup.SetActive(false);
		}
		
		this.lblTitle.text = DI18n.T(this.dummyItemEventVO.title);
		AssetManager.Instance.LoadTexture(this.dummyItemEventVO.icon, t => {
			if (t) {
				bg.mainTexture = t;
			}
		}, this);
		
		// The title colours follow the banner icon, and unknown icons get the same colours as
		// "dummy_normal".
		switch (this.dummyItemEventVO.icon) {
		case "dummy_normal":
			this.lblTitle.color = new Color(0.9607843f, 1f, 0.5294118f);
			this.lblTitle.effectColor = new Color(0.2117647f, 0.3686275f, 0.3333333f);
			break;
		case "dummy_festival":
			this.lblTitle.color = new Color(1f, 0.9215686f, 0.2666667f);
			this.lblTitle.effectColor = new Color(0.5686275f, 0.1254902f, 0.1137255f);
			break;
		case "dummy_tech":
			this.lblTitle.color = new Color(1f, 1f, 1f);
			this.lblTitle.effectColor = new Color(0.1607843f, 0.2078431f, 0.3450981f);
			break;
		case "dummy_troop":
			this.lblTitle.color = new Color(1f, 1f, 1f);
			this.lblTitle.effectColor = new Color(0.2509804f, 0.1529412f, 0.3882353f);
			break;
		default:
			this.lblTitle.color = new Color(0.9607843f, 1f, 0.5294118f);
			this.lblTitle.effectColor = new Color(0.2117647f, 0.3686275f, 0.3333333f);
			break;
		}
		
		// Stops a countdown left over from earlier data so that two loops never run on one entry.
		if (IsInvoking("UpdateLeftTime"))
		{
			CancelInvoke("UpdateLeftTime");
		}
		if (this.dummyItemEventVO.begin_at == 0 && this.dummyItemEventVO.end_at == 0)
		{
			this.lblLeftTime.gameObject.SetActive(false);
		}
		else
		{
			this.lblLeftTime.gameObject.SetActive(true);
			this.lblLeftTime.text = DI18n.T("dialogs.offer.timeleft") + StringFormatter.FormatTime5(remainTime, true);
			// Starts with no delay, then repeats every second.
			InvokeRepeating("UpdateLeftTime", 0f, 1f);
		}
	}
	
	public void UpdateLeftTime()
	{
		int remainTime = this.dummyItemEventVO.end_at - ApplicationVO.CurrentServerTime;
		// At or past the end, the loop stops and the owner is told the event has ended.
		if (remainTime <= 0)
		{
			CancelInvoke("UpdateLeftTime");
			if (TimeLeftHandler != null)
			{
				this.TimeLeftHandler(this, EventArgs.Empty);
			}
		}
		else
		{
			this.lblLeftTime.text = DI18n.T("dialogs.offer.timeleft") + StringFormatter.FormatTime5(remainTime, true);
		}
	}
	
	public void OnClickItem()
	{
		if(ClickItemHandler != null)
		{
			this.ClickItemHandler(this, new ListItem.ItemEventArgs(this.dummyItemEventVO, 1));
			
			// Only time-limited events can show the badge, so only they record the dismissal.
			bool isTimeLimitedEvent = this.dummyItemEventVO.begin_at != 0 || this.dummyItemEventVO.end_at != 0;
			if(isTimeLimitedEvent)
			{
				PlayerPrefs.SetInt(this.prefsKey, 1);
			}
		}
	}
}
