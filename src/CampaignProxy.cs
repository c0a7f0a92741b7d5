/*
 * Keeps the player's campaign progress for the UI as a PureMVC proxy registered under NAME. The
 * current campaign comes from PlayerVO.current_npc_instance_id, clamped to CampaignCount, and
 * CheckCurCampaignID drops the attacking or spying status set by Attack or Spy whenever that id
 * changes. Battle reports are found through the player's npc_instance_reports map of campaign id
 * to message id, then fetched from MessageProxy. An unread report clears the pending status in
 * CheckCampaignReport, and the other members build localization keys, chat avatars, chest lookups
 * and recommended troop lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using PureMVC.Patterns;
using PrivetorUtilities;

public class CampaignProxy : Proxy {
	public new const string NAME = "CampaignProxy";

	public const int CampaignCount = 10;

	public enum kCampaignStatus
	{
		NONE = 0,
		ATTACKING = 1,
		SPYING = 2,
	}

	public int TargetCampaignID;

	public kCampaignStatus CurCampaignStatus 
	{
		get 
		{
			// Checking first makes a status set for an earlier instance read as NONE once the
			// player's current instance id has moved on.
			CheckCurCampaignID();
			return m_CurCampaignStatus;
		}
	}

	private kCampaignStatus m_CurCampaignStatus;

	public static CampaignProxy Instance {
		get {
			return ApplicationFacade.Instance.RetrieveProxy(NAME) as CampaignProxy;
		}
	}

	public CampaignProxy() : base(NAME) 
	{
	} 

	/// <summary>
	/// The campaignId argument is not stored; the status lasts until the current instance id
	/// changes or CheckCampaignReport clears it.
	/// </summary>
	public void Attack(int campaignId)
	{
		m_CurCampaignStatus = kCampaignStatus.ATTACKING;
	}

	public void Spy(int campaignId)
	{
		m_CurCampaignStatus = kCampaignStatus.SPYING;
	}

	private int m_curNpcId = 0;
	private void CheckCurCampaignID()
	{
		if (m_curNpcId != playerProxy.PlayerVO.current_npc_instance_id)
		{
			m_CurCampaignStatus = kCampaignStatus.NONE;
			// m_curNpcId starts at 0, so the first check only records the id; the dialog-opened
			// setting is reset only on a later change between instances.
			if (m_curNpcId != 0)
				GameSettings.SetCampaignDialgOpenned(false);
			m_curNpcId = playerProxy.PlayerVO.current_npc_instance_id;
		}
	}

	public int CurCampaignID
	{
		get 
		{ 
			CheckCurCampaignID();
			// Ids above the campaign count are clamped, e.g. an instance id of 12 yields 10.
			return Mathf.Min(playerProxy.PlayerVO.current_npc_instance_id, CampaignCount);
		} 
	}

	/*
		获取龙类型对应的军营宝箱名字
	*/
	private string Dragon2NpcDragonChest(string dragonType)
	{
		// A dragon type X gives the item name NpcInstanceXChest.
		return "NpcInstance" + dragonType + "Chest";
	}

	/*
		统计在各条龙的宝箱数量
	*/
	public int CampaignArmorChestCount
	{
		get
		{
			int cout = 0;
			foreach(string key in DragonConstants.DRAGONS)
			{
				cout += PlayerProxy.Instance.PlayerVO.GetItemQuantity(Dragon2NpcDragonChest(key));
			}

			return cout;
		}
	}

	public string GetChestName()
	{
		foreach(string key in DragonConstants.DRAGONS)
		{
			string dragonChestName = Dragon2NpcDragonChest(key);
			// Returns the first chest in DragonConstants.DRAGONS order that the player holds, or
			// an empty string when none is held.
			if (PlayerProxy.Instance.PlayerVO.GetItemQuantity(dragonChestName) > 0) 
			{
				return dragonChestName;
			}
		}
		return string.Empty;
	}

	public bool FirstMeetBossCampaign()
	{
		// True once the clamped id reaches the last campaign and no report for campaign 10 exists;
		// this switches titles, avatars and chat keys to their first-meet variants.
		return CurCampaignID>=CampaignCount && GetReportMessage(CampaignCount) == null;
	}

	public MessageVO GetReportMessage(int campaignId)
	{
		if (messageProxy != null) 
		{
			// GetReportID returns -1 when no report is recorded, so that case falls through to
			// null.
			int messageId = GetReportID(campaignId);
            if (messageId > 0) 
			{
				return messageProxy.SelectMessageById(messageId.ToString());
			}
		}
		return null;
	}

	public void CheckCampaignReport()
	{
		if (playerProxy.PlayerVO.npc_instance_reports != null && messageProxy != null && CurCampaignStatus != kCampaignStatus.NONE && TargetCampaignID != 0)
		{
			MessageVO message = GetReportMessage(TargetCampaignID);
			// A report with read_at of 0 is unread; its arrival ends the pending attack or spy on
			// the target campaign.
			if (message != null && message.read_at == 0)
			{
				m_CurCampaignStatus = kCampaignStatus.NONE;
				TargetCampaignID = 0;
			}
		}
	}

	public int GetReportID(int campaignId)
	{
		int messageId = -1;
		if (playerProxy.PlayerVO.npc_instance_reports != null && playerProxy.PlayerVO.npc_instance_reports.ContainsKey(campaignId.ToString()))
		{
			var m = playerProxy.PlayerVO.npc_instance_reports[campaignId.ToString()];
			if (m != null)
			{
				// The stored value is a message id string; int.Parse throws FormatException if it
				// is not numeric.
				messageId = int.Parse(m);
				m = null;
			}

		}
		return messageId;
	}

	private bool[] reportStatus = new bool[10];
		
	public bool[] ReportStatus {
		get{
			// Slot i holds whether campaign i + 1 has an unread report; the same array is refilled
			// and returned on each read, so callers share it.
			for(int i = 0; i <CampaignCount;i++)
			{
				MessageVO message = GetReportMessage(i+1);
				reportStatus[i] = message != null && message.read_at == 0;
			}
			return reportStatus;
		}
	}

	public string CampaignTitle()
	{
		if (FirstMeetBossCampaign()) 
		{
			string firstMeetKey = string.Format("quests.instance-{0}.title-firstmeet",CurCampaignID);
			return DI18n.T(firstMeetKey);
		}
		string key = string.Format("quests.instance-{0}.title",CurCampaignID);
		return DI18n.T(key);
	}

	public string CampaignDescription()
	{
		string key = string.Format("quests.instance-{0}.description",CurCampaignID);
		return DI18n.T(key);
	}

	private string[][] avatars;
	public string[] CampaignChatAvatars()
	{
		if (FirstMeetBossCampaign()) 
		{
			return new string[3]{"allecto", "cassandra", "daedalus" };
		}
		if (avatars == null) 
		{
			avatars = new string[CampaignCount][];
			avatars[0] = new string[3]{ "boss", "allecto", "cassandra" };
			avatars[1] = new string[3]{ "boss", "cassandra", "daedalus" };
			avatars[2] = new string[3]{ "boss", "cassandra", "daedalus" };
			avatars[3] = new string[3]{ "boss", "daedalus", "allecto" };
			avatars[4] = new string[3]{ "boss", "cassandra", "allecto" };
			avatars[5] = new string[3]{ "boss", "allecto", "daedalus" };
			avatars[6] = new string[3]{ "boss", "cassandra", "allecto" };
			avatars[7] = new string[3]{ "boss", "allecto", "daedalus" };
			avatars[8] = new string[3]{ "boss", "cassandra", "daedalus" };
			avatars[9] = new string[3]{ "boss", "allecto", "daedalus" };
		}
		// Built once and reused; the current id must be at least 1, since an id of 0 indexes -1.
		return avatars[CurCampaignID - 1];
	}



	public string[] CampaignChatMessages()
	{
		string key = "guidance.npc-instance_" + Math.Min(CampaignCount,CurCampaignID);
		string[] suffixs = new string[3]{ ".stepA", ".stepB", ".stepC" };
		for (int i = 0; i < 3; i++) 
		{
			suffixs[i] = key + suffixs[i];
			if (FirstMeetBossCampaign()) 
			{
				suffixs[i] += "-firstmeet";
			}
			// For campaign 3 this translates guidance.npc-instance_3.stepA, stepB and stepC, each
			// with -firstmeet appended in the first-meet case.
			suffixs[i] = DI18n.T(suffixs[i]);
		}
		return suffixs;
	}

	private PlayerProxy playerProxy
	{
		get{
			return Facade.RetrieveProxy( "PlayerProxy" ) as PlayerProxy;
		}
	}

	private MessageProxy messageProxy
	{
		get{
			return MessageProxy.GetInstance();
		}
	}
		
	public IList<PVERecommendedTroopVO> GetRecommendedTroopsByCampaignID(int campaignID)
	{
		ManifestVO manifestVO = (Facade.RetrieveProxy("ManifestProxy") as ManifestProxy).ManifestVO;
		
		// lấy ra danh sách quân đoàn bị khám
		IList<TroopVO> troops = manifestVO.GetPVERecommendedTroops(ManifestVO.PVEType.CAMPAIGN, campaignID);
		
		// lấy ra số lượng
		CityDetail cityDetail = (Facade.RetrieveProxy("cityProxy") as CityProxy).City;
		
		List<PVERecommendedTroopVO> recommendedTroops = new List<PVERecommendedTroopVO>();
		foreach(TroopVO troop in troops)
		{
			string type = troop.type;
			TroopManifestVO troopManifestVO = manifestVO.GetTroopManifestVO(type);
			
			// Each recommended troop is paired with how many of that type the city currently has.
			int numOwned = cityDetail.GetTroopNum(type);
			
			PVERecommendedTroopVO recommendedTroop = new PVERecommendedTroopVO()
			{
				Manifest = troopManifestVO,
				NumRecommended = troop.num,
				NumOwned = numOwned
			};
			
			recommendedTroops.Add(recommendedTroop);
		}
		
		return recommendedTroops;
	}
}
