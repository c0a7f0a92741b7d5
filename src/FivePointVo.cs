using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Response wrapper. Each event section may be absent when that event is not running.
/// </summary>
public class PointEventResult
{
    public FivePointVo point_event;
    public ExclusiveRealmTimeVO exclusive_realm_activity;
    public OfferEventVO purchase_event;
}

[System.Serializable] public class FivePointVo
{

    /// <summary>
    /// 活动ID
    /// </summary>
    public int id;

    /// <summary>
    /// 活动名称
    /// </summary>
    public string name;

    /// <summary>
    /// 活动标题
    /// </summary>
    public string title;

    /// <summary>
    /// 活动描述
    /// </summary>
    public string description;

    /// <summary>
    /// 活动内容
    /// </summary>
    public string content;

    /// <summary>
    /// 活动开始时间
    /// </summary>
    public int begin_at;

    /// <summary>
    /// 活动结束时间
    /// </summary>
    public int end_at;

    /// <summary>
    /// 活动图片
    /// </summary>
    public string picture;
    
    /// <summary>
    /// 联盟成就列表以及奖励
    /// </summary>
    public List<PrizeItem> realm_prize_datas;

    /// <summary>
    /// 个人成就以及奖励
    /// </summary>
    public List<PrizeItem> player_prize_datas;
    
    /// <summary>
    /// 个人和集体积分兑换的物品
    /// </summary>
    public List<DonateItem> donate_item_datas;

    /// <summary>
    /// 个人累计积分
    /// </summary>
    public long player_score;

    /// <summary>
    /// 联盟累计积分
    /// </summary>
    public long realm_score;
}

[System.Serializable] public class FivePointResponseVO : NewBaseVO
{
    public PointEventResult result;
}

[System.Serializable] public class PrizeItem
{
    /// <summary>
    /// 成就积分
    /// </summary>
    public string score;

    /// <summary>
    /// 奖励物品
    /// </summary>
    public List<prizeItemList> reward;
}

public class prizeItemList
{
    public string item_name;
    public int quantity;
}
/// <summary>
/// 兑换物品数据
/// </summary>
public class DonateItem
{
    /// <summary>
    /// 物品名称
    /// </summary>
    public string item_name;

    /// <summary>
    /// 兑换积分
    /// </summary>
    public int score;                            
}

//兑换后服务器响应数据
public class DonateResponse
{
    public int player_score;  //我的积分
    public int realm_score; //联盟积分
    public int score; //兑换积分
    /// <summary>
    /// Remaining counts keyed by item name after the exchange.
    /// </summary>
    public Dictionary<string, int> remain;  
}
//获取积分服务器响应数据
public class ScoreResponse
{
    /// <summary>
    /// These are long while DonateResponse uses int, so a value that fits here may not fit there.
    /// </summary>
    public long player_score;  //我的积分
    public long realm_score; //联盟积分 
}







//http请求获取联盟信息
public class GetAllianceResponseVO : BaseVO
{
	public AllianceVO alliance;
	public string alliance_role;
	/// <summary>
	/// Null when no alliance request is pending.
	/// </summary>
	public int? alliance_request_end_at;
	public int gift_num;
}
