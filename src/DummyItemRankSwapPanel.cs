using System;
using UnityEngine;

/// <summary>
/// The ranking tab of the dummy-item dialog: page 0 the ranking (or a note when nobody ranked),
/// page 1 the rewards, which it asks for when opened and then calls openDetailHandler.
/// </summary>
public class DummyItemRankSwapPanel : SliderSwapPanel
{
	public DummyItemRankPage dummyItemRankPage;
	public DummyItemRewardPage dummyItemRewardPage;
	public GameObject rankContent;
	public UILabel lblNoData;

	public Action openDetailHandler;

	public override void Awake()
	{
		base.Awake();

		if (Application.isPlaying)
		{
			AddPageAt(0, "dummyItemRank", rankContent);
			AddPageAt(1, "dummyItemReward", dummyItemRewardPage.gameObject);
		}
	}

	public void OnOpenReward()
	{
		DummyItemProxy proxy = ApplicationFacade.Instance.RetrieveProxy(DummyItemProxy.NAME) as DummyItemProxy;
		OpenPageAt(1, null);
		if (proxy.CurrentEvent != null)
		{
			proxy.RequestReward(proxy.CurrentEvent.id);
		}
		if (openDetailHandler != null)
		{
			openDetailHandler();
		}
	}

	/// <summary>
	/// Back from the rewards to the ranking.
	/// </summary>
	public void OnLeaveReward()
	{
		OpenPageAt(0, null);
	}
}
