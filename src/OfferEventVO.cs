/*
 * Holds a daily offer event: its id, time window, ruby package, per-day rewards and claim state.
 * The title and description start as fixed string keys until data overrides them. Claim and sync
 * classes carry updated claim_state lists and the joined flags back from the server.
 */
using System.Collections.Generic;

public class OfferEventVO
{
	public int id;
	public string title = "common.offerevent.title";
    public string description = "common.offerevent.desc";
	public int begin_at;
	public int end_at;
	public int ruby_package;
	public List<OfferEventDaily> rewards;
	public bool today_joined;
	public List<int> claim_state;
	public bool all_joined;
}
public class OfferEventClaim : NewBaseVO
{
	public List<int> claim_state;
}

public class OfferEventSyncClaimData
{
	public List<int> claim_state;
	public bool today_joined;
	public bool all_joined;
}

public class OfferEventItemVO
{
	public string item_name;
	public int quantity;
}
/// <summary>
/// One entry per day: a tip and the item rewards, each given as a name and quantity.
/// </summary>
public class OfferEventDaily
{
	public string tip;
	public List<OfferEventItemVO> rewards;
}
