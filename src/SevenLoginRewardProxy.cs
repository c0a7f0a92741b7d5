/*
 * Tracks the seven-day sign-in feature. It requests sign-in state and claims over the game socket,
 * and keeps the reward table read from JSON. From these it works out the next special-item reward
 * and whether to show the reward dialog. Socket replies come in through HandleSevenLoginResponse.
 * That method deserializes them by feature code and calls the request's success callback. The
 * callbacks here convert the protobuf reply into signInInfiResVO. The expected order is:
 * ReadSevenTables fills the table, a state request sets signInInfiResVO, SetLoginRewardGetVO fills
 * sevenGetInfo and maxSpecialItemDay, and only then OpenDialogGetReward decides on the dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Patterns;

public class SevenLoginRewardProxy : Proxy
{
    public new const string NAME = "sevenLoginRewardProxy";
    /// <summary>
    /// Bit masks for day indices 0 to 6, tested against reward_bit in JudgeHaveSevenSignInReward.
    /// </summary>
    public int[] rewardBitList = { 1, 2, 4, 8, 16, 32, 64 };
    public Dictionary<string, SevenloginRewardTable> SevenLoginDataInfoTable = new Dictionary<string, SevenloginRewardTable>();
    /// <summary>
    /// Cached facade lookup behind Instance; Clear sets it back to null so the next access fetches
    /// the proxy again.
    /// </summary>
    private static SevenLoginRewardProxy _sevenLoginRewardProxy = null;
    public SignInInfiRes signInInfiResVO = null;
    public ClaimRewardRes claimRewardStateVO = null;
    public SevenLoginGetInfo sevenGetInfo=null;
    /// <summary>
    /// Highest special-reward day at or before the current day, among the entries seen by
    /// SetLoginRewardGetVO before it stops.
    /// </summary>
    private int maxSpecialItemDay;

    //构造方法
    public SevenLoginRewardProxy() : base(NAME) { }
    //实例化单例类
    public static SevenLoginRewardProxy Instance
    {
        get
        {
            if (_sevenLoginRewardProxy == null)
                _sevenLoginRewardProxy = ApplicationFacade.Instance.RetrieveProxy(NAME) as SevenLoginRewardProxy;
            return _sevenLoginRewardProxy;
        }
    }

    //发送获取连续登陆信息的通知
    public void GetCurrentLoginRewardState(Action callBack = null,bool popuSocketDisconnect = false, bool showLoading = false, bool waitInQueueIfNotLogin = false)
    {
        GameSocket.SendProtobufNotCommonRequest(
            (int)ServiceDefine.FModCode.SEVEN_DAY, (int)ServiceDefine.FModSevenDay.INFO_FEATURE,
            (mode) =>
            {
                seven_day_sign_in.SignInInfoRes laginInfo = mode as seven_day_sign_in.SignInInfoRes;
                // The reply replaces signInInfiResVO before the caller's callback runs, so the
                // callback sees the fresh state.
                SetSignInInfoState(laginInfo);
                if (callBack != null)
                {
                    callBack();
                }
            }, null, popuSocketDisconnect, showLoading, waitInQueueIfNotLogin);
    }

    public void SetSignInInfoState(seven_day_sign_in.SignInInfoRes infores)
    {
        signInInfiResVO = new SignInInfiRes();
        signInInfiResVO.day = (int)infores.day;
        signInInfiResVO.reward_bit = (int)infores.reward_bit;
    }

    //点击某一天领取奖励发送的通知
    public void CurrentClaimRewardState(Action callback=null,int currentday=0)
    {
        var claimRewardReq = new seven_day_sign_in.ClaimRewardReq();
        // The day travels as an unsigned value; a negative currentday makes UInt32.Parse throw.
        claimRewardReq.day = UInt32.Parse(currentday.ToString());
        GameSocket.SendProtobufRequest<seven_day_sign_in.ClaimRewardReq>(
             (int)ServiceDefine.FModCode.SEVEN_DAY,(int)ServiceDefine.FModSevenDay.CLAIM_FEATURE, claimRewardReq,
             (mode) => {
                 seven_day_sign_in.ClaimRewardRes claimRewardRes = mode as seven_day_sign_in.ClaimRewardRes;
                 claimRewardStateVO = new ClaimRewardRes();
                 claimRewardStateVO.signInInfoRes = claimRewardRes.sign_in_info;
                 claimRewardStateVO.reward = claimRewardRes.reward;
                 claimRewardStateVO.player_items = claimRewardRes.player_items;
                 // A claim reply carries updated sign-in info, so claiming also refreshes the day
                 // and reward bits.
                 SetSignInInfoState(claimRewardStateVO.signInInfoRes);
                 if (callback != null)
                 {
                     callback();
                 }
             }, null, true, true, true
        );
    }

    //判断当前是否弹出的条件
    public bool ShouldSevenSigninPop
    {
        get
        {
            var defaultKey = "SevenSigninGetReward";
            // No stored time counts as never shown, so the dialog may pop.
            if (!PlayerPrefs.HasKey(defaultKey))
            {
                return true;
            }
            var playerCompleteTime = PlayerPrefs.GetInt(defaultKey);
            DateTime serverTime = PrivetorUtilities.Utils.FromUnixTime(ApplicationVO.CurrentServerTime);
            DateTime playerTime = PrivetorUtilities.Utils.FromUnixTime(playerCompleteTime);
            // Shows again only when the stored time and the server time fall on different calendar
            // days. For example, both on the same year and day of year gives false.
            return !(serverTime.Year == playerTime.Year && serverTime.DayOfYear == playerTime.DayOfYear);
        }
    }

    //返回响应消息的合集
    public void HandleSevenLoginResponse(NetMessage message, SocketRequestVO request, System.IO.MemoryStream stream)
    {
        switch (message.featureFunCode)
        {
            case (int)ServiceDefine.FModSevenDay.INFO_FEATURE:
                DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
                var commandInfo = ProtoBuf.Serializer.Deserialize<seven_day_sign_in.SignInInfoRes>(stream);
                // A reply with neither day nor reward_bit set skips the callback and lets queued
                // dialogs proceed instead.
                if (request.onSucCallBack != null && (commandInfo.daySpecified || commandInfo.reward_bitSpecified))
                {
                    request.onSucCallBack(commandInfo);
                }
                else
                {
                    dialogsProxy.CheckWaitingInQueueDialogsPermission();
                }
                break;
            case (int)ServiceDefine.FModSevenDay.CLAIM_FEATURE:
                var claimRewardRes = ProtoBuf.Serializer.Deserialize<seven_day_sign_in.ClaimRewardRes>(stream);
                if (request.onSucCallBack != null)
                {
                    request.onSucCallBack(claimRewardRes);
                }
                break;
        }
    }
    
    public void SetLabelPivot(UILabel labelPrefab)
    {
        // Labels taller than one unit of relative size anchor at the top left; all others are
        // centered.
        if (labelPrefab.relativeSize.y > 1)
        {
            labelPrefab.pivot = UIWidget.Pivot.TopLeft;
        }
        else
        {
            labelPrefab.pivot = UIWidget.Pivot.Center;
        }
    }

    public void SetLoginRewardGetVO(Action<int, string> callBack = null)
    {
        var nomalInfoStr = string.Empty;
        sevenGetInfo = new SevenLoginGetInfo();
        int currentSignInDay = 0;
        // Stops at the first entry with special items whose day key is after the current day.
        // Special entries passed on the way record their day in maxSpecialItemDay. Trace with day
        // 3 and special entries "2" then "5": maxSpecialItemDay becomes 2, then "5" gives getDay 2
        // and currentSignInDay 5.
        foreach (KeyValuePair<string, SevenloginRewardTable> kvp in SevenLoginDataInfoTable)
        {
            if (kvp.Value.special.Count != 0)
            {
                if (int.Parse(kvp.Key) > signInInfiResVO.day)
                {
                    for (int j = 0; j < kvp.Value.special.Count; j++)
                    {
                        // Overwritten on each pass, so type ends up as the type of the last
                        // special item.
                        sevenGetInfo.type = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(kvp.Value.special[j]).type;
                        // Titles are joined with " , " and no separator after the last, e.g. "A ,
                        // B".
                        if (j == kvp.Value.special.Count-1 )
                        {
                            nomalInfoStr += ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(kvp.Value.special[j]).title;
                        }
                        else
                        {
                            nomalInfoStr += ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(kvp.Value.special[j]).title + " , ";
                        }
                    }
                    sevenGetInfo.getDay = int.Parse(kvp.Key) - signInInfiResVO.day;
                    sevenGetInfo.normalItems = kvp.Value.reward;
                    sevenGetInfo.specialItems = kvp.Value.special;
                    currentSignInDay= (int.Parse(kvp.Key));
                    break;//进行到这需要退出foreach
                }
                else
                {
                    maxSpecialItemDay = int.Parse(kvp.Key);
                }
            }
        }
        // If no later special day is found, the callback gets 0 and an empty string, and
        // sevenGetInfo keeps its default fields.
        if (callBack != null)
        {
            callBack(currentSignInDay,nomalInfoStr);
        }
    }


    public bool JudgeHaveSevenSignInReward()
    {
        bool flagJudgeSignInReward = false;
        for (int i = 0; i < rewardBitList.Length; i++)
        {
            // Checks indices 0 through day inclusive; any unset bit among them means something is
            // claimable. For example, day 2 with reward_bit 3 leaves bit 4 unset, so the result is
            // true.
            if (signInInfiResVO.day >= i && (rewardBitList[i] & signInInfiResVO.reward_bit) != rewardBitList[i])
            {
                flagJudgeSignInReward = true;
            }
        }

        return flagJudgeSignInReward;
    }


    //读取7日的table
    public void ReadSevenTables(bool ota=true)
    {
        Action<Dictionary<string, SevenloginRewardTable>> readFromJson = (
            delegate (Dictionary<string, SevenloginRewardTable> table)
            {
                // The whole table is replaced, not merged.
                SevenLoginDataInfoTable = table;
            }
        );

        // With ota the table is assigned when ReadFromOTA invokes the callback; otherwise the
        // local file is read and assigned before this method returns.
        if (ota)
        {
            JsonReaderFromOut.ReadFromOTA<Dictionary<string, SevenloginRewardTable>>("seven_day_sign_in", ApplicationVO.gds_group, readFromJson, null);
        }
        else
        {
            Dictionary<string, SevenloginRewardTable> details = JsonReaderFromOut.ReadLocal<Dictionary<string, SevenloginRewardTable>>("seven_day_sign_in", ApplicationVO.gds_group);
            readFromJson(details);
        }
    }

    //判断当前是否打开登录第七天的功能
    public void OpenDialogGetReward()
    {
        // Opens only when nothing is claimable and the dialog has not been shown today. It also
        // needs the current day to be before the last recorded special day, or a found next reward
        // with normal items.
        if (!Instance.JudgeHaveSevenSignInReward() && Instance.ShouldSevenSigninPop && (signInInfiResVO.day < maxSpecialItemDay || sevenGetInfo.normalItems != null))
        {
            DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
            dialogsProxy.OpenDialog("loginrewardgetdialog", sevenGetInfo, false, null, false, true);
        }
    }

    //获取当前网络
    public SocketConnection GameSocket
    {
        // Read through the facade on each access rather than stored.
        get { return ApplicationFacade.Instance.MainContainer.socket; }
    }

    //消除实例
    public static void Clear()
    {
        _sevenLoginRewardProxy = null;
    }
}
public class ClaimRewardReq
{
    public int day;
}

/// <summary>
/// Plain copy of the protobuf sign-in state; bit i of reward_bit is tested against day index i.
/// </summary>
public class SignInInfiRes
{
    public int day;
    public int reward_bit;
}

public class ClaimRewardRes
{
    public seven_day_sign_in.SignInInfoRes signInInfoRes;
    public List<item.ItemPair> reward;
    public List<item.ItemPair> player_items;
}
/// <summary>
/// One table entry per day key: reward is passed on as normalItems, and special lists item names
/// resolved through the items manifest.
/// </summary>
public class SevenloginRewardTable
{
    public Dictionary<string, int> reward;
    public List<string> special;
}
/// <summary>
/// getDay is the number of days until the next special reward, relative to the current sign-in day.
/// </summary>
public class SevenLoginGetInfo
{
    public int getDay;
    public string type;
    public Dictionary<string, int> normalItems;
    public List<string> specialItems;
}
