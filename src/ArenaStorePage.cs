/*
 * Drives the arena store header: owned points, a countdown to the arena end, and a countdown to
 * the store's next refresh. Both countdowns are updated once per second from Awake. When the
 * refresh countdown expires, requestItems is called. Item lists passed to SetData go on to
 * ArenaStoreDetail for display. Each new item list clears the pending-request flag, so the next
 * expiry can request again.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using UnityEngine;

public class ArenaStorePage : MonoBehaviour, IUIPage
{
	private object data;
	
	public Action requestItems;
	
	public UILabel lblLeftRefreshTime;
	
	public UILabel lblTimeLeft;
	
	public UILabel lblTimeLeftValue;
	
	public UILabel lblPoint;
	
	public UISprite sprMetal;
	
	public GameObject goLeftRefresh;
	
	public ArenaStoreDetail storeDetail;
	
	private List<ArenaProxy.ArenaStoreItemVO> _items;
	
	private Dictionary<string, int> _usedTimes;
	
	/// <summary>
	/// Set when requestItems is called, so an expired countdown sends only one request until new
	/// items arrive.
	/// </summary>
	private bool _requesting;
	
	private int _endAt = -1;
	
	private int _refreshAt = -1;

	private bool _limit = true;

	public event EventHandler OpeningComplete;

	public event EventHandler ClosingComplete;

	public event EventHandler GoBack;

	public object Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}

	public void Open()
	{
	}

	public void Close()
	{
	}

	public void Awake()
	{
		lblLeftRefreshTime.text = "[000000]" + DI18n.T("dialogs.arena.store.storelefttime");
		lblTimeLeft.text = DI18n.T("dialogs.arena.reward.timeleft");
		AdjustUIToAnchor();
		InvokeRepeating("UpdateTime", 0f, 1f);
	}

	/// <summary>
	/// Lays out two widget pairs through UIAnchorAdjustor, one with flag true and offsets 621 and
	/// 5, the other with false and 24 and 5. It runs again after the point label's text is set, so
	/// the layout follows the new text.
	/// </summary>
	private void AdjustUIToAnchor()
	{
		List<UIWidget> list = new List<UIWidget>();
		List<float> offsetList = new List<float>();
		list.Add(lblPoint);
		list.Add(sprMetal);
		offsetList.Add(621f);
		offsetList.Add(5f);
		UIAnchorAdjustor.AdjustUIToAnchor(true, list, offsetList);
		list.Clear();
		offsetList.Clear();
		list.Add(lblTimeLeft);
		list.Add(lblTimeLeftValue);
		offsetList.Add(24f);
		offsetList.Add(5f);
		UIAnchorAdjustor.AdjustUIToAnchor(false, list, offsetList);
	}

	public void SetData(List<ArenaProxy.ArenaStoreItemVO> items, Dictionary<string, int> usedTimes, int endAt, int refreshAt)
	{
		this._items = items;
		this._usedTimes = usedTimes;
		this._endAt = endAt;
		// The refresh target is 120 past the server's value, e.g. refreshAt 1000 makes the
		// countdown end at 1120. A refreshAt of zero or less turns the refresh countdown off, even
		// though _refreshAt is then positive.
		this._refreshAt = refreshAt + 120;
		this._requesting = false;
		this._limit = ((refreshAt > 0) ? true : false);
		RefreshStoreItems();
	}

	public void SetData(int point, int endAt)
	{
		this._endAt = endAt;
		lblPoint.text = DI18n.T("dialogs.arena.store.ownedpoint") + ": " + point;
		AdjustUIToAnchor();
	}

	public void RefreshStoreItems()
	{
		if (_items != null)
		{
			storeDetail.SetData(_items, _usedTimes);
		}
	}

	private void UpdateTime()
	{
		if (_endAt > 0)
		{
			int secondsToEnd = _endAt - ApplicationVO.CurrentServerTime;
			if (secondsToEnd < 0)
			{
				lblTimeLeftValue.text = string.Empty;
			}
			else
			{
				lblTimeLeftValue.text = StringFormatter.FormatTime4(secondsToEnd, 3u);
			}
		}
		else
		{
			lblTimeLeftValue.text = string.Empty;
		}
		// At zero or below only the caption is shown, and requestItems fires if no request is
		// outstanding. The bracketed hex prefixes are NGUI color tags.
		if (_limit && _refreshAt > 0)
		{
			goLeftRefresh.SetActive(true);
			int secondsToRefresh = _refreshAt - ApplicationVO.CurrentServerTime;
			if (secondsToRefresh <= 0)
			{
				lblLeftRefreshTime.text = "[000000]" + DI18n.T("dialogs.arena.store.storelefttime");
				if (requestItems != null && !_requesting)
				{
					_requesting = true;
					requestItems();
				}
				return;
			}
			lblLeftRefreshTime.text = "[000000]" + DI18n.T("dialogs.arena.store.storelefttime") + "[d41111]" + StringFormatter.FormatTime4(secondsToRefresh, 3u);
		}
		else
		{
			lblLeftRefreshTime.text = "[000000]" + DI18n.T("dialogs.arena.store.storelefttime");
			goLeftRefresh.SetActive(false);
		}
	}
}
