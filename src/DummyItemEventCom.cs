/*
 * Drives one list row of an item-trade event, showing the item it produces, up to three required
 * materials, the remaining trade count and either a claim button or a running job. SetData stores
 * the trade, event and job data, then Seed fills the widgets and calls UpdateJobvo to pick the
 * claim or job view. Assigning jobvo later re-runs UpdateJobvo, and the click callbacks pass the
 * row index or the job out to the owner.
 */
using System;
using UnityEngine;
using PrivetorUtilities;

public class DummyItemEventCom : ListItem
{
	public static string TypeName = "DummyItemEventCom";
	public override string Type { get { return TypeName; } }
	/// <summary>
	/// Shows the first entry of target_items only.
	/// </summary>
	public DummyItemEventItem target;
	/// <summary>
	/// Seed fills these slots in order and hides unused ones, up to index 2.
	/// </summary>
	public DummyItemEventItem[] materials;
	public UILabel lblRemains;
	public ClickHandler onClickHandler;
	public ClickSpeedHandler onClickSpeedHandler;

	public delegate void ClickHandler(int i);
	public delegate void ClickSpeedHandler(JobVO vo);

	private int no;
	private DummyItemProxy.DummyItemResponseVO.TradeInInfoVO vo;
	private DummyItemProxy.DummyItemResponseVO.DummyItemEventVO eventVo;

	public UIImageButton btnClaim;
	public GameObject jobGO;
	public UIImageButton speedButton;
	public UISlider progressBar;
	public UITimer timer;
	public UILabel remiantime;
	private JobVO _jobvo;
	public UISprite sprArrow;
	public UILabel lblSpeedRuby;
	public UILabel lblProduce;
	public UITimer JobTimer;
	public UILabel lblSpeedup;

	public void SetData(DummyItemProxy.DummyItemResponseVO.TradeInInfoVO vo,DummyItemProxy.DummyItemResponseVO.DummyItemEventVO eventVo, int i, JobVO jobvo)
	{
		no = i;
		this.vo = vo;
		this.eventVo = eventVo;
		this._jobvo = jobvo;
		Seed ();
	}

	/// <summary>
	/// Spreads n materials across a 360-wide span, 120 apart and centred; for n=2, extra is
	/// (360-240)/2=60, so x is 326 and 446.
	/// </summary>
	void BannerReLine(int n)
	{
		int star = 360;
		int width = 120;
		int posX = 40 + 226;
		
		int extra = (star - width * n) / 2;
		for(int i = 0;i<n;i++)
		{
			var vec = materials[i].transform.localPosition;
			vec.x = posX + (width) * i + extra;
			materials[i].transform.localPosition = vec;
		}
	}

	public void Seed()
	{
		foreach(var item in vo.target_items)
		{
			string desc = string.Empty;
			long count = 0;
			string description = string.Empty;
			DummyItemProxy.GetDummyItemDesc(item.name, item.type, ref desc, ref count, ref description);

			target.UpdateContent(item.name, item.type, desc, item.amount, description);
			break;
		}

		// Starts at a large value so that the first request item always lowers it; with no request
		// items it stays large and claiming stays enabled.
		int i = 0;
		long times = 999999999;
		foreach(var item in vo.request_items)
		{				
			string desc = string.Empty;
			long count = 0;
			DummyItemProxy.GetDummyItemDesc(item.name, item.type, ref desc, ref count);
			// How many times the player's stock covers this item, with an amount of 0 treated as
			// 1; a count of 7 for an amount of 3 gives 2.
			long temp = count / (item.amount== 0 ? 1 : item.amount);
			times = times <= temp ? times : temp;

			materials[i].UpdateContent(item.name, item.type, desc, item.amount, string.Empty);
			materials[i].gameObject.SetActive(true);
			// A material the player cannot afford once is dimmed and its count turned red.
			if(temp == 0)
			{
				materials[i].icon.alpha = 0.56f;
				materials[i].lblCount.color = NGUITools.ParseColor("ff0000", 0);
			}
			else
			{
				materials[i].icon.alpha = 1f;
				materials[i].lblCount.color = NGUITools.ParseColor("22ea15", 0);
			}
			i++;
		}

		for(;i<3;i++)
		{
			materials[i].gameObject.SetActive(false);
		}

		if(vo.times == 0)
		{
			lblRemains.gameObject.SetActive(false);
		}
		else
		{
			lblRemains.gameObject.SetActive(true);
		}
	
		// Reads the remaining count from the event's player info, keyed by the trade id as a
		// string.
		lblRemains.text = DI18n.T("dummyevent.remainingtimes") + ":" + eventVo.dummy_item_player_info.remain_times[vo.id.ToString()];

		// Claiming is allowed only when every material covers at least one trade.
		if(times <= 0)
		{
			sprArrow.spriteName = "jiantou_unable";
			btnClaim.isEnabled = false;
		}
		else
		{
			sprArrow.spriteName = "jiantou_able";
			btnClaim.isEnabled = true;
		}

		lblProduce.text = DI18n.T("dummyevent.button-produce");
		lblSpeedup.text = DI18n.T("common.speedup");
		UpdateJobvo();
	}

	void OnClickClaim()
	{
		if(onClickHandler != null)
		{
			onClickHandler(no);
		}
	}

	void OnClickSpeed()
	{
		if(onClickSpeedHandler != null)
		{
			// Passes the current job rather than the row index.
			onClickSpeedHandler(jobvo);
		}
	}

	public JobVO jobvo
	{
		get{return _jobvo;}
		set
		{
			_jobvo = value;
			UpdateJobvo();
		}
	}

	public void UpdateJobvo()
	{
		if(jobvo != null && jobvo.IsRunning())
		{
			btnClaim.gameObject.SetActive(false);
			jobGO.SetActive(true);
			JobTimer.gameObject.SetActive(false);
			remiantime.text = DI18n.T("dummyevent.button-produce")  + ": " + jobvo.FormattedRemainningTime();
			// Progress() is divided by 100 to fit the slider's 0 to 1 range.
			progressBar.sliderValue = jobvo.Progress() / 100f;
			lblSpeedRuby.text = CityProxy.GetInstance().GetInstantTimeRubies(jobvo.RemainingTime()) + "";
		}
		else
		{
			btnClaim.gameObject.SetActive(true);
			jobGO.SetActive(false);
			// When no job is running, the timer shows the trade's duration, or is hidden if the
			// duration is 0.
			if(vo.duration == 0)
			{
				JobTimer.gameObject.SetActive(false);
			}
			else
			{
				JobTimer.gameObject.SetActive(true);
				this.JobTimer.Time = vo.duration;
			}
		}
	}

	public int GetTradeId()
	{
		return vo.id;
	}
}
