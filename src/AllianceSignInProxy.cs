/*
 * Keeps a client-side copy of the player's alliance sign-in state and works out from local reward
 * tables whether anything is left to claim. RequireState, SignIn and AllianceSignInClaimReward
 * each send a protobuf request. HandleAllianceSignInResponse deserializes the matching reply by
 * feature code and passes it to the request's success callback, whose lambda rebuilds signInfoVO.
 * A server push with the update code changes only the counter and broadcasts a notification.
 * Reward thresholds come from CSV tables chosen by realm and month; IsHaveRewardCanClaim needs
 * both signInfoVO and allianceSignInVO to be filled.
 */
using System;
using System.IO;
using System.Collections.Generic;

using UnityEngine;
using PureMVC.Patterns;

using ProtoBuf;

using alliance_sign_in;
using KBN;

public class AllianceSignInProxy : Proxy
{
    public const string NAME = "allianceSignInProxy";
	public SignInInfoRes signInfoVO;
	public SignInRes signOnclickVO;
	public AllianceSignInClaimRewardRes signInRewardVO;
	/// <summary>
	/// Cached facade lookup; Clear resets it so the next Instance call queries the facade again.
	/// </summary>
	private static AllianceSignInProxy _allianceSignInProxy;
	public List<string> rewardLevel;

	public AllianceSignInProxy(): base(NAME)
	{

	}

	/// <summary>
	/// Resolved lazily from the facade; if no proxy is registered under NAME yet, this returns null
	/// and the lookup is retried on the next access.
	/// </summary>
	public static AllianceSignInProxy Instance
	{
		get
		{
			if(_allianceSignInProxy == null)
			{
				_allianceSignInProxy = ApplicationFacade.Instance.RetrieveProxy(NAME) as AllianceSignInProxy;
			}
			return _allianceSignInProxy;
		}
	}

	/// <summary>
	/// Loads the reward config before the request goes out, so allianceSignInVO is already built
	/// when the callback runs and IsHaveRewardCanClaim is called.
	/// </summary>
	public void RequireState(Action callback = null)
	{
		LoadAllianceSigninConfig();
		MainContainer.Instance.socket.SendProtobufNotCommonRequest((int)ActionCode.AllianceSignIn, (int)FeatureFunCode.AllianceSignInInfo, 
		                                        (mode) => 
		 {

		 	alliance_sign_in.SignInInfoRes info = mode as alliance_sign_in.SignInInfoRes;
			 signInfoVO = SetSignInInfo(info);
			 if(callback != null)
			 {
			 	callback();
			 }

		 });
	}

	/// <summary>
	/// Has a side effect: it replaces the signInfoVO field and also returns that new object. The
	/// server's claimed value becomes alliance_sign_in_step, a bit mask with one bit per reward
	/// tier.
	/// </summary>
	private SignInInfoRes SetSignInInfo(alliance_sign_in.SignInInfoRes infoRes)
	{
		signInfoVO = new SignInInfoRes();
		signInfoVO.sign_in_at = (long)infoRes.sign_in_at;
		signInfoVO.alliance_sign_in_counter = (int)infoRes.sign_in_counter;
		signInfoVO.alliance_sign_in_step =  (int)infoRes.claimed;
		
		
		return signInfoVO;
	}

	public void SignIn(Action callback = null)
	{

		MainContainer.Instance.socket.SendProtobufNotCommonRequest((int)ActionCode.AllianceSignIn, (int)FeatureFunCode.AllianceSignIn,
		                                        (mode) => 
		{
			alliance_sign_in.SignInRes res = mode as alliance_sign_in.SignInRes;

			signOnclickVO = new SignInRes();
			signOnclickVO.sign_in_info = SetSignInInfo(res.sign_in_info);
			signOnclickVO.reward = res.reward;
			signOnclickVO.player_items = res.player_items;

			// Keeps the shared state in step with the latest reply, so a later
			// IsHaveRewardCanClaim sees the new counter and claimed bits.
			signInfoVO = signOnclickVO.sign_in_info;

			if(callback != null)
			{
				callback();
			}
		});
	}

	/// <summary>
	/// rewardListLevel is sent as claim_for after a cast to uint, so a negative value wraps to a
	/// large number.
	/// </summary>
	public void AllianceSignInClaimReward(Action callback = null, int rewardListLevel = 0)
	{
		alliance_sign_in.ClaimRewardReq body = new alliance_sign_in.ClaimRewardReq();
		body.claim_for = (uint)rewardListLevel;
		MainContainer.Instance.socket.SendProtobufRequest<alliance_sign_in.ClaimRewardReq>((int)ActionCode.AllianceSignIn, 
		                                                (int)FeatureFunCode.AllianceSignInClaimReward,
		                                                body,
		                                        (mode) =>
		{
			alliance_sign_in.ClaimRewardRes res = mode as alliance_sign_in.ClaimRewardRes;

			signInRewardVO = new AllianceSignInClaimRewardRes();
			signInRewardVO.sign_in_info = SetSignInInfo(res.sign_in_info);
			signInRewardVO.reward = res.reward;
			signInRewardVO.player_items = res.player_items;
			
			signInfoVO = signInRewardVO.sign_in_info;
			
			if(callback != null)
			{
				callback();
			}
		});
	}

	/// <summary>
	/// Pushes that arrive before any state has been fetched are dropped. Only the counter is
	/// changed; the date and the claimed bits stay as they were.
	/// </summary>
	public void UpdateSignInCounter(alliance_sign_in.SignInUpdateRes resChange)
	{
		if(signInfoVO != null)
		{
			signInfoVO.alliance_sign_in_counter = (int)resChange.sign_in_counter;
			ApplicationFacade.Instance.SendNotification("alliance_signin_update", signInfoVO);
		}
	}

	/// <summary>
	/// Returns true if the last sign-in was not on today's server date, or if some reward tier the
	/// counter has reached lacks its claimed bit. It relies on rewardLevel holding the step1, step2
	/// and step3 counts at indices 0, 1 and 2, in the order UpdateAllianceSigninVO adds them. Fewer
	/// than three keys would make the indexing throw.
	/// </summary>
	public bool IsHaveRewardCanClaim()
	{
		if(signInfoVO == null)
		{
			return false;
		}
		else
		{
			if((allianceSignInVO == null || allianceSignInVO.sign_count == null))
			{
				return false;
			}
			rewardLevel = new List<string>(allianceSignInVO.sign_count.Keys);
			DateTime serverTime = PrivetorUtilities.Utils.FromUnixTime(ApplicationVO.CurrentServerTime);
			DateTime signInDate = PrivetorUtilities.Utils.FromUnixTime((int)signInfoVO.sign_in_at);
			// Compares only the calendar year, month and day, so two sign-ins an hour apart on
			// either side of midnight count as different dates.
			bool isNotSameDate = !((serverTime.Year == signInDate.Year)
				&& serverTime.Month == signInDate.Month
				&& serverTime.Day == signInDate.Day);

			bool isRewardCanClaim = false;

			// The highest tier reached is tested first, and every lower tier's bit is checked too.
			// Example with thresholds 5, 10 and 20, a counter of 12 and a step of 1: the second
			// branch applies, bit 0x002 is missing, so the result is true. With a counter under 5,
			// only the date test can make the result true.
			if(signInfoVO.alliance_sign_in_counter >= int.Parse(rewardLevel[2]))
			{
				isRewardCanClaim = !(((signInfoVO.alliance_sign_in_step & 0x004) == 0x004) 
                     && ((signInfoVO.alliance_sign_in_step & 0x001) == 0x001) 
                     && ((signInfoVO.alliance_sign_in_step & 0x002) == 0x002));

			}else if(signInfoVO.alliance_sign_in_counter >= int.Parse(rewardLevel[1]))
			{
				isRewardCanClaim = !(((signInfoVO.alliance_sign_in_step & 0x002) == 0x002) 
				    && ((signInfoVO.alliance_sign_in_step & 0x001) == 0x001));
			}else if(signInfoVO.alliance_sign_in_counter >= int.Parse(rewardLevel[0]))
			{
				isRewardCanClaim = !((signInfoVO.alliance_sign_in_step & 0x001) == 0x001);
			}

			return isNotSameDate || isRewardCanClaim;
		}
	}

	public SocketConnection GameSocket
	{
		get
		{
			return ApplicationFacade.Instance.MainContainer.socket;
		}
	}
	#region Xml configuration

	public AllianceSignInVO allianceSignInVO;
	private List<AllianceSigninRealm> signinRealmList = null;

	/// <summary>
	/// Runs only while allianceSignInVO is null. If the chosen row has no sign-in rewards it stays
	/// null, so the tables are searched again on the next call. A month outside 1–12 falls back to
	/// the month of the server time.
	/// </summary>
	public void LoadAllianceSigninConfig()
	{
		if(allianceSignInVO == null)
		{
			int currentMonth = ApplicationVO.month;
			if(currentMonth <= 0 || currentMonth > 12)
			{
				currentMonth = PrivetorUtilities.Utils.FromUnixTime(ApplicationVO.CurrentServerTime).Month;
			}

			SetAllianceSigninVO(currentMonth);
		}
	}

	//配置表里是以服列表，得将各个服务的数据放在一个dictionary里
	Dictionary<string, int> GetAllianceSigninVODictionary(CSV_ALLIANCE_SIGNIN_REWARD.AttrValueList tableData)
	{
		// A repeated attr in one row makes Add throw, and each value is cut to an int.
		Dictionary<string, int> signinVoAttribute = new Dictionary<string, int>();

		for(int i = 0, len = tableData.data.Length; i < len; i++)
		{
			signinVoAttribute.Add(tableData.data[i].attr, (int)tableData.data[i].value);
		}

		return signinVoAttribute;
	}

	/// <summary>
	/// The realm list is read from the table once and then kept. The first group whose realms
	/// contain the current realm id supplies the type, and type 0 is used when no group matches.
	/// </summary>
	void SetAllianceSigninVO(int currentMonth)
	{
		if(signinRealmList == null)
		{
			signinRealmList = new List<AllianceSigninRealm>();
			//读表
			if(CSVReader.DT_ALLIANCE_SIGNIN_REALM == null)
			{
				CSVReader.DT_ALLIANCE_SIGNIN_REALM = CSVReader.ReadLocal<CSV_ALLIANCE_SIGNIN_REALM>("alliance_sign_in_realm", string.Empty, new int[] { 0 });
			}
			
			CSVReader.DT_ALLIANCE_SIGNIN_REALM.Each( (item) => 
			{
				CSV_ALLIANCE_SIGNIN_REALM realm = item as CSV_ALLIANCE_SIGNIN_REALM;
				
				signinRealmList.Add(realm.GetAllianceSigninRealm());
				
			});
		}

		for(var i = 0; i < signinRealmList.Count; i++)
		{
			for(int j = 0; j < signinRealmList[i].realms.Length; j++)
			{
				// Realm ids are stored as strings, so the numeric id is compared through its text
				// form.
				if(signinRealmList[i].realms[j] == ApplicationVO.realmId.ToString())
				{
					UpdateAllianceSigninVO(signinRealmList[i].type, currentMonth);
					return;
				}
			}
		}
		//default 0
		UpdateAllianceSigninVO(0, currentMonth);
	}

	void UpdateAllianceSigninVO(int type, int currentMonth)
	{
		if(CSVReader.DT_ALLIANCE_SIGNIN_REWARD == null)
		{
			// This table is keyed on columns 0 and 1, which matches the (type, month) pair passed
			// to GetItem.
			CSVReader.DT_ALLIANCE_SIGNIN_REWARD = CSVReader.ReadLocal<CSV_ALLIANCE_SIGNIN_REWARD>("alliance_sign_in_reward", string.Empty, new int[] { 0, 1 });
		}
		CSV_ALLIANCE_SIGNIN_REWARD client = CSVReader.DT_ALLIANCE_SIGNIN_REWARD.GetItem<CSV_ALLIANCE_SIGNIN_REWARD>(type.ToString(), currentMonth.ToString());
		
		// When the row has no sign-in rewards, the earlier allianceSignInVO value is left as it
		// was.
		if(client.sign_in_reward.data != null && client.sign_in_reward.data.Length > 0)
		{
			allianceSignInVO = new AllianceSignInVO();
			allianceSignInVO.sign_count = new Dictionary<string, AllianceSignInVO.AllianceSignInContain>();
			
			allianceSignInVO.sign_in = GetAllianceSigninVODictionary(client.sign_in_reward);
			
			//step1
			AllianceSignInVO.AllianceSignInContain sign_count_step1 = new AllianceSignInVO.AllianceSignInContain();
			sign_count_step1.player = GetAllianceSigninVODictionary(client.step1_player_reward);
			sign_count_step1.alliance = GetAllianceSigninVODictionary(client.step1_alliance_reward);
			// Each step is keyed by its required sign-in count as text. IsHaveRewardCanClaim
			// parses these keys back to int, and two steps with the same count would make Add
			// throw.
			allianceSignInVO.sign_count.Add(client.step1_count.ToString(), sign_count_step1);
			//step2
			AllianceSignInVO.AllianceSignInContain sign_count_step2 = new AllianceSignInVO.AllianceSignInContain();
			sign_count_step2.player = GetAllianceSigninVODictionary(client.step2_player_reward);
			sign_count_step2.alliance = GetAllianceSigninVODictionary(client.step2_alliance_reward);
			allianceSignInVO.sign_count.Add(client.step2_count.ToString(), sign_count_step2);
			//step3
			AllianceSignInVO.AllianceSignInContain sign_count_step3 = new AllianceSignInVO.AllianceSignInContain();
			sign_count_step3.player = GetAllianceSigninVODictionary(client.step3_player_reward);
			sign_count_step3.alliance = GetAllianceSigninVODictionary(client.step3_alliance_reward);
			allianceSignInVO.sign_count.Add(client.step3_count.ToString(), sign_count_step3);

		}
		
		
	}
	#endregion

	#region Net Response
	/// <summary>
	/// For the three request codes, the deserialized message goes to the pending request's
	/// callback, which casts it back to the concrete type. The update code is handled as a server
	/// push with no request, so it is applied here directly.
	/// </summary>
	public void HandleAllianceSignInResponse(NetMessage message, SocketRequestVO request, MemoryStream stream)
	{
		switch(message.featureFunCode)
		{
		case (byte)FeatureFunCode.AllianceSignInInfo:
			
			alliance_sign_in.SignInInfoRes info = Serializer.Deserialize<alliance_sign_in.SignInInfoRes>(stream);
			if(request != null && request.onSucCallBack != null)
			{
				request.onSucCallBack(info);
			}
			break;
		case (byte)FeatureFunCode.AllianceSignIn:
			
			alliance_sign_in.SignInRes res = Serializer.Deserialize<alliance_sign_in.SignInRes>(stream);
			if(request != null && request.onSucCallBack != null)
			{
				request.onSucCallBack(res);
			}
			break;
		case (byte)FeatureFunCode.AllianceSignInClaimReward:
			
			alliance_sign_in.ClaimRewardRes claimRes = Serializer.Deserialize<alliance_sign_in.ClaimRewardRes>(stream);
			if(request != null && request.onSucCallBack != null)
			{
				request.onSucCallBack(claimRes);
			}
			break;
		case (byte)FeatureFunCode.AllianceSignInUpdate:
			alliance_sign_in.SignInUpdateRes counterRes = Serializer.Deserialize<alliance_sign_in.SignInUpdateRes>(stream);
			UpdateSignInCounter(counterRes);
			break;
				
		default:
			break;
		}
	}
	#endregion
	
	public static void Clear()
	{
		_allianceSignInProxy = null;
	}
}

#region VO Data
/// <summary>
/// Local copy of the sign-in state. sign_in_at is a Unix time that IsHaveRewardCanClaim casts to
/// int. alliance_sign_in_step holds bits 0x001, 0x002 and 0x004 for the three reward tiers.
/// </summary>
public class SignInInfoRes
{
	public long sign_in_at;
	public int alliance_sign_in_counter;
	public int alliance_sign_in_step;
}

public class SignInRes
{
	public SignInInfoRes sign_in_info;
	public List<item.ItemPair> reward;
	public List<item.ItemPair> player_items;
}

public class AllianceSignInClaimRewardReq
{
	public int alliance_sign_in_step;
}

public class AllianceSignInClaimRewardRes
{
	public SignInInfoRes sign_in_info;
	public List<item.ItemPair> reward;
	public List<item.ItemPair> player_items;
}

public class SignInUpdateRes
{
	public int alliance_sign_in_counter;
}

/// <summary>
/// One row of the realm table: type selects the reward row, and realms lists the realm ids as text.
/// </summary>
public class AllianceSigninRealm
{
	public int type;
	public string[] realms;
}
#endregion
