/*
 * Sends the alliance server requests for joining, applying, searching, recommendations, editing
 * the description, flag and recruitment settings, the wall, reports, membership approval and
 * removal, diplomacy and step logs. Responses are mostly written into
 * PlayerProxy.Instance.PlayerVO and announced through SendNotification names, with dialogs and
 * toasts going through DialogsProxy and ToasterProxy. topAlliance caches the recommended alliance
 * and decides which no-alliance panel opens. cachedPendingRequestList and latestPendRequest build
 * up applicant pages and are reset when page 1 is requested. ApproveOrRejectRequest sets
 * removeFlag before its request, and the shared completion handler reads it. CurrentJoinAllianceBI
 * is set by OpenNoAllianceUI and sent as the source by AskToJoinAlliance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

using PrivetorUtilities;


public class AllianceProxy : Proxy
{
	public new const string NAME = "AllianceProxy";

	/// <summary>
	/// Prefix of the PlayerPrefs key, joined with the player id, that records that the automatic
	/// no-alliance popup has already been shown.
	/// </summary>
	private const string NO_ALLIANCE_ONCE_ = "no_alliance_once";

	/// <summary>
	/// Source codes stored in CurrentJoinAllianceBI by OpenNoAllianceUI and appended as the
	/// "source" query value when AskToJoinAlliance posts a membership request.
	/// </summary>
	public const int JOIN_ALLIANCE_BI_ICON = 0;//icon button
	public const int JOIN_ALLIANCE_BI_POPUP = 1;//no alliance pop-up
	public const int JOIN_ALLIANCE_BI_CHAT_GLOBAL = 2;//chat global
	public const int JOIN_ALLIANCE_BI_CHAT_ALLIANCE = 3;//chat alliance
	public const int JOIN_ALLIANCE_BI_FIELD = 4;//field
	public const int JOIN_ALLIANCE_BI_CITY_ICO = 5;//city ico
	public const int JOIN_ALLIANCE_BI_ROTATOR = 6;//inf-rotator
	public const int JOIN_ALLIANCE_BI_MESSAGE = 7;//message
	public const int JOIN_ALLIANCE_BI_FLAPPY = 8;//flapped
	/// <summary>
	/// Static, so every instance shares it; it stays 0 (icon) until OpenNoAllianceUI receives a
	/// non-negative BI.
	/// </summary>
	public static int CurrentJoinAllianceBI = 0;


	/// <summary>
	/// Looked up in the Facade on every access rather than cached, unlike dialogProxy.
	/// </summary>
	public ToasterProxy toasterProxy
	{
		get
		{
			return Facade.RetrieveProxy("toaster") as ToasterProxy;
		}
	}
	
	/// <summary>
	/// Seconds: 3 * 60 * 60 = 10800, which is three hours.
	/// </summary>
	public const int NOALLIANCE_POP_INTERVAL = 3 * 60 * 60;
	/// <summary>
	/// Seconds: 3 * 24 * 60 * 60 = 259200, which is three days.
	/// </summary>
	public const int NOALLIANCE_POP_TIME_LIMIT = 3 * 24 * 60 * 60;
	/// <summary>
	/// Integer division gives 10; the approval handlers pass it as the page size when they reload
	/// page 1 of the applicants.
	/// </summary>
	public const int NOALLIANCE_POP_JOBDELAY = 30 / 3;
	/// <summary>
	/// Integer division gives 15.
	/// </summary>
	public const int NOALLIANCE_POP_JOBDELAY_UP = 45 / 3;

	private bool removeMember = false;

	public const string ALLIANCE_POWER_COLOR = "[ff6400]";



	/// <summary>
	/// Resolved once in the constructor, so the "dialogs" proxy has to be registered with the
	/// Facade before this proxy is constructed.
	/// </summary>
	private DialogsProxy dialogProxy;

	public bool isViewAllAlliance;

	/// <summary>
	/// Join reply: result carries the updated player, which JoinAlliance feeds to PlayerProxy.Seed,
	/// and a success flag.
	/// </summary>
	public class AllianceJoinResponse : BaseVO
	{
		public class AllianceResult
		{
			public PlayerVO player;
			public bool success;
		}

		public AllianceResult result;
	}

	public AllianceProxy() : base(AllianceProxy.NAME)
	{
		dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
		// Created here so LoadAllianceApplicantsData and the approval handlers can Clear, AddRange
		// and Find on it without null checks.
		cachedPendingRequestList = new List<AllianceMemberVO>();
	}

	/// <summary>
	/// Applicants from every page loaded since the last page-1 request, in arrival order; approval
	/// handlers remove entries as they are resolved.
	/// </summary>
	public List<AllianceMemberVO> cachedPendingRequestList;
	/// <summary>
	/// Last applicant page reply; its total caps which page numbers LoadAllianceApplicantsData will
	/// still request.
	/// </summary>
	public AllianceMemberResponse latestPendRequest = null;

	/// <summary>
	/// Posts an empty form to the join endpoint; on success the player is reseeded before the
	/// dialogs and the toast read alliance data from it.
	/// </summary>
	public void JoinAlliance(int alliance_id, int BI = AllianceProxy.JOIN_ALLIANCE_BI_ICON)
	{
				DServerConnection.instance.Post<AllianceJoinResponse>("alliances/" + alliance_id + "/memberships/join", new Dictionary<string, string>(),

			                                                          
				(AllianceJoinResponse response) =>
				{
			dialogProxy.CloseAllDialogs();
			// Seed has to run first, because the base lookup and the toast below read the alliance
			// from the reseeded player.
			PlayerProxy.Instance.Seed(response.result.player);

			if(response.result.player.alliance !=null)
			{
				if(response.result.player.alliance.has_alliance_base)
				{
					
					// Alliance base details are fetched only when the new alliance has a base.
					AllianceBaseProxy.Instance.GetAllianceBaseDetailInfo(response.result.player.alliance.id);
				}
			}

			dialogProxy.OpenDialog("allianceDialog");

			Dictionary<string, object> data = new Dictionary<string, object>();

			// The name comes from PlayerVO after Seed, not from the response directly.
			data ["alliancename"] = PlayerProxy.Instance.PlayerVO.alliance.name;
			toasterProxy.ShowMessage(DI18n.T("toaster.alliance.join-success", data), "toaster_i");
				},
				(ErrorVO error)=>
				{
					if(BI==JOIN_ALLIANCE_BI_POPUP)
					{
						topAlliance = null;
					}
					
					// Clearing the cache makes RequestRecommendAlliance fetch again instead of
					// returning early.
					topAlliance = null;
					RequestRecommendAlliance();
				},true,true,false,true);
	}

	
	/// <summary>
	/// flag picks the field the text is sent in: "description" or "message". Any other value sends
	/// only id and realm_id. The completion handler replaces the player's alliance with the reply.
	/// </summary>
	public void SaveAllianceDescription(string description,int id,string flag="description")
	{
		
		IDictionary<string, IDictionary<string, string>> Obj = new Dictionary<string, IDictionary<string, string>>();
		Obj["alliance"] = new Dictionary<string, string>();
		
		if(flag=="description")
		{
			Obj["alliance"].Add("description", description);
		}
		else if(flag=="message")
		{
			Obj["alliance"].Add("message", description);
		}
		
		
		Obj["alliance"].Add("id", id+"");
		Obj["alliance"].Add("realm_id", ApplicationVO.realmId);
		DServerConnection.instance.Put<AllianceResponse>(
			"alliances/" + id,
			Obj,
			HandleSaveAllianceDescriptionComplete
			);
	}

	/// <summary>
	/// Sends all six flag parts; the local flag is replaced only after the server reports success,
	/// and otherwise an error confirmation is shown.
	/// </summary>
	public void SaveAllianceCustomFlagView(int id, AllianceVO.FlagVO flagVo)
	{
		IDictionary<string, IDictionary<string, string>> obj = new Dictionary<string, IDictionary<string, string>>();
		obj["alliance"] = new Dictionary<string, string>();
		
		obj["alliance"].Add("id", id + "");
		obj["alliance"].Add("realm_id", ApplicationVO.realmId);
		obj["alliance"].Add("shape", flagVo.shape);
		obj["alliance"].Add("pattern", flagVo.pattern);
		obj["alliance"].Add("emblem", flagVo.emblem);
		obj["alliance"].Add("shape_color", flagVo.shape_color);
		obj["alliance"].Add("pattern_color", flagVo.pattern_color);
		obj["alliance"].Add("emblem_color", flagVo.emblem_color);

		DServerConnection.instance.Put<AllianceFlagViewResponse>(
			"alliances/change_flag",
			obj,
			(AllianceFlagViewResponse response)=>
			{
				if(response.success)
				{
					PlayerProxy.Instance.PlayerVO.alliance.flag = flagVo;
					SendNotification("updateAllianceFlagView");

					ToasterProxy tsProxy = Facade.RetrieveProxy("toaster") as ToasterProxy;
					tsProxy.ShowMessage(DI18n.T("toaster.alliance.alliance-flagview-change"), "toaster_i");
				}
				else
				{
					ConfirmationVO vo = new ConfirmationVO(DI18n.T("alliance.flag.invalid"), DI18n.T("confirm.error.title"), true, ConfirmationVO.CONFIRM_BIT);
					SendNotification("showConfirmation", vo);
				}
			},
			null,
			true,
			true,
			false);
	}

	public void GetAvailableFlags()
	{
		// Avaliable Flags and Colors 
		DServerConnection.instance.Get<AllianceAvailableFlagsResponse>(
			"alliances/flags",
			(AllianceAvailableFlagsResponse response)=>
			{
				// Stored on the player's alliance before the notification, so whatever handles
				// "show_alliance_flag_DIY" can already read the unlocked flags.
				PlayerProxy.Instance.PlayerVO.alliance.unlocked_flags = response.flags;

				foreach(AllianceFlagPartItemVO item in response.flags)
				{
					Debuger.LogWarning("flag position: " + item.position);
					Debuger.LogWarning("flag name: " + item.name);
				}
				
				SendNotification("show_alliance_flag_DIY");
			},
			null,
			true,
			true,
			false);
	}

	/// <summary>
	/// All query values go through as strings: "q" carries the search key, and the whole reply is
	/// forwarded with the notification.
	/// </summary>
	public void GetAllAlliance(string page,string count,string key,string sort,string order,bool screenLoadingFlag = true)
	{
		
		IDictionary<string, string> obj = new Dictionary<string, string>();
		
		obj.Add("page", page);
		obj.Add("count", count);
		obj.Add("q", key);
		obj.Add("sort", sort);
		obj.Add("order", order);
		
		DServerConnection.instance.Get<CreateAllianceResponse>(
			"alliances",
			obj,
			(CreateAllianceResponse response)=>
			{
				SendNotification("search_all_alliance_result", response);
			},
			null,
			screenLoadingFlag,
			true,
			false);

	}

	
	/// <summary>
	/// Packs the applicant details into a dictionary, serialises it with JsonConvert and sends that
	/// JSON text as the single "comment" field.
	/// </summary>
	public void AskToJoinAlliance(CreateAllianceVO createVO)
	{
		IDictionary<string, IDictionary<string, string>> obj = new Dictionary<string, IDictionary<string, string>>();
		string allianceID = createVO.allianceId.ToString();
		
		Dictionary<string,string> commentDic = new Dictionary<string, string>();
		commentDic["name"] = createVO.PlayerName;
		// When the request comes from the all-alliances view, style and online time are replaced
		// by the localized no-value text instead of createVO's values.
		if(createVO.isViewAllAlliance)
		{
			commentDic["style"] = DI18n.T("common.no-value");//"Not Relevant";
			commentDic["online"] = DI18n.T("common.no-value");//"Not Relevant";
		}
		else
		{
			commentDic["style"] = createVO.PlayStyle;
			commentDic["online"] = createVO.OnlineTimes;
		}
		
		commentDic["distance"] = createVO.distance;
		commentDic["cities"] = createVO.cities;
		commentDic["comment"] = createVO.comments;
		
		
		obj["alliance_membership"] = new Dictionary<string, string>();
		obj["alliance_membership"].Add("player_id", PlayerProxy.Instance.PlayerVO.id.ToString());
		obj["alliance_membership"].Add("comment", JsonConvert.SerializeObject(commentDic));
		// The source query records where the join flow started, using the JOIN_ALLIANCE_BI_* code
		// last stored by OpenNoAllianceUI.
		DServerConnection.instance.Post<CreateAllianceResponse>("alliances/" + allianceID + "/memberships?source="+CurrentJoinAllianceBI,obj,
		                                                        (CreateAllianceResponse response)=>{
			toasterProxy.ShowMessage(DI18n.T("toaster.alliance.join"), "toaster_i");
		},
		                                                        null,
		                                                        true,
		                                                        true,
		                                                        false);
	}


	/// <summary>
	/// Tags and availabilities travel as dash-joined strings, for example {1, 3} becomes "1-3". On
	/// success the noAlliancePanel is closed before the matches are broadcast.
	/// </summary>
	public void RecommendedAlliances(int[] tags, int[] availablities)
	{
		Dictionary<string, string> obj = new Dictionary<string, string>(){
			{"tags",ArrayToString(tags)},
			{"availablities",ArrayToString(availablities)},
		};
		
		DServerConnection.instance.Get<CreateAllianceResponse>(
			"recommended_alliances",
			obj,
			(CreateAllianceResponse response) =>{
				dialogProxy.CloseDialogByID("noAlliancePanel");
				SendNotification("searchAllianceByField", response.alliances);
			},null,true,true,false);
	}


	/// <summary>
	/// Fetches only when topAlliance is empty. On success it caches the alliance and sends
	/// "noalliancedataloaded"; on error it closes every dialog and opens the panel for the case
	/// with no recommendation.
	/// </summary>
	private void RequestRecommendAlliance()
	{
		if(topAlliance == null)
		{
			DServerConnection.instance.Get<RecommendedTopAllianceResponse>(
				"alliances/top_recommended_alliance",
				
				(RecommendedTopAllianceResponse response)=>{

					topAlliance = response.alliance;
					
					SendNotification("noalliancedataloaded");
					
				},(ErrorVO error)=>{
					dialogProxy.CloseAllDialogs();
					dialogProxy.OpenDialog("noAllianceNocommendPanel");
				}
				,false
				,false
				,true
			);
		}
	}

	/// <summary>
	/// The automatic popup is shown at most once per key. With autoPop, a key already in
	/// PlayerPrefs stops the call, and opening the panel sets it. Calls without autoPop ignore the
	/// key and never set it.
	/// </summary>
	public void PopupNoallianceUI(bool condition,bool autoPop = false)
	{
		string id = NO_ALLIANCE_ONCE_ + PlayerProxy.Instance.PlayerVO.id.ToString().ToUpper();

		if(PlayerPrefs.HasKey(id) && autoPop == true) {return;}

		// condition only picks which OpenDialog argument set is used; either branch opens the
		// panel chosen by whether topAlliance is cached.
		if(condition==true)
		{
			dialogProxy.OpenDialog(topAlliance==null? "noAllianceNocommendPanel":"noAlliancePanel",null,false,null,false,true);
		}
		else
		{
			dialogProxy.OpenDialog(topAlliance==null? "noAllianceNocommendPanel":"noAlliancePanel");
		}

		if( autoPop == true) 
		{
			PlayerPrefs.SetInt(id, 1);
		}
	}

	public AllianceVO topAlliance;
	/// <summary>
	/// A negative BI leaves CurrentJoinAllianceBI unchanged. When nothing is cached, the popup
	/// opens from the request's success or error callback. When topAlliance is already cached, it
	/// opens straight away without a request.
	/// </summary>
	public void OpenNoAllianceUI(int BI = -1 ,bool condition = false)
	{
		if(BI >= 0){ CurrentJoinAllianceBI = BI;}

		if(topAlliance == null)
		{
			DServerConnection.instance.Get<RecommendedTopAllianceResponse>(
				"alliances/top_recommended_alliance",
				
				(RecommendedTopAllianceResponse response)=>{
					topAlliance = response.alliance;


					PopupNoallianceUI(condition);
					
				},(ErrorVO error)=>{
					PopupNoallianceUI(condition);
				}
				, !condition
				,false
				, true
				);
		}

		// other check
		if(topAlliance != null)
			PopupNoallianceUI(condition);
		
	}


	/// <summary>
	/// Tags and periods are sent dash-joined, and the alliance id comes from the player's current
	/// alliance. HandleSaveRecruitmentComplete then replaces that alliance with the server's copy.
	/// </summary>
	public void SaveRecruitment(string accept,string enrollment,int[] periods,int[] tags,string minLevel,string maxLevel)
	{

		IDictionary<string, IDictionary<string, string>> Obj = new Dictionary<string, IDictionary<string, string>>();
		Obj["alliance"] = new Dictionary<string, string>();
		Obj["alliance"].Add("open_application", accept);
		Obj["alliance"].Add("open_enrollment", enrollment);
		Obj["alliance"].Add("tag_list", ArrayToString(tags));
		Obj["alliance"].Add("period_list", ArrayToString(periods));
		Obj["alliance"].Add("min_level", minLevel);
		Obj["alliance"].Add("max_level", maxLevel);
		Obj["alliance"].Add("id", PlayerProxy.Instance.PlayerVO.alliance.id.ToString());
		Obj["alliance"].Add("realm_id", ApplicationVO.realmId);

		DServerConnection.instance.Put<AllianceResponse>(
			"alliances/" + PlayerProxy.Instance.PlayerVO.alliance.id,
			Obj,
			HandleSaveRecruitmentComplete
			);
	}

	private void HandleSaveRecruitmentComplete(AllianceResponse vo)
	{
		PlayerProxy.Instance.PlayerVO.alliance = vo.result.alliance;

		SendNotification("saveAllianceRecruitment");
		toasterProxy.ShowMessage(DI18n.T("toaster.alliance.save-recruitment"), "toaster_i");
	}
	
	
	//save array xxx-xxx with "-"
	private string ArrayToString(int[] bits)
	{
		return  string.Join("-",
		                    Array.ConvertAll<int, string>(bits,
		                                                  delegate(int bit)
		                                                  {
			return bit.ToString();
		}));
	}



	/// <summary>
	/// With a callback, the alliance is only handed to it and no shared state changes. Without one,
	/// the player's alliance and role, the request end time on AllianceRequestProxy and the gift
	/// count on AllianceGiftProxy are overwritten.
	/// </summary>
	public void LoadAllianceData(int allianceId, Action<AllianceVO> callBack = null)
	{
		DServerConnection.instance.Get<GetAllianceResponseVO>(
			"alliances/" + allianceId,
			(GetAllianceResponseVO response) =>
			{
				if (callBack != null)
				{
					callBack(response.alliance);
				}
				else
				{
					PlayerProxy.Instance.PlayerVO.alliance = response.alliance;
					PlayerProxy.Instance.PlayerVO.alliance_role = response.alliance_role;

					AllianceRequestProxy alliance_proxy = Facade.RetrieveProxy("AllianceRequestProxy") as AllianceRequestProxy;
					AllianceGiftProxy gift_proxy = Facade.RetrieveProxy("AllianceGiftProxy") as AllianceGiftProxy;

					alliance_proxy.alliance_request_end_at = response.alliance_request_end_at;
					gift_proxy.TotalGift = response.gift_num;
					// Hasgift is derived from the count just stored: 3 gifts gives true, 0 gives
					// false.
					gift_proxy.Hasgift = gift_proxy.TotalGift > 0;
				}
			});
	}
	
	
	
	
	/// <summary>
	/// Replaces the player's alliance with the saved copy before the notification, so listeners
	/// read the new description or message.
	/// </summary>
	private void HandleSaveAllianceDescriptionComplete(AllianceResponse vo)
	{
		PlayerProxy.Instance.PlayerVO.alliance = vo.result.alliance;

		SendNotification("updateAllianceDescription");
		toasterProxy.ShowMessage(DI18n.T("toaster.alliance.alliance-description-change"), "toaster_i");
	}
	
	
	/// <summary>
	/// Requests one page of unapproved memberships. Replies are appended to the cache by
	/// HandleLoadAllianceApplicantsComplete, so consecutive pages build up one list.
	/// </summary>
	public void LoadAllianceApplicantsData(int allianceId, int limitResults, int page, string sort,
		                                       string order, bool screenLoading = true)
	{
		// Page 1 empties the cache and forgets the last reply, so the total check below cannot
		// block it.
		if(page == 1) { cachedPendingRequestList.Clear(); latestPendRequest = null; }

		// Stops once page exceeds the last response's total, e.g. with total 3, page 4 sends
		// nothing. Page 1 is always sent, because it also resets the last response.
		if(latestPendRequest != null && page > latestPendRequest.total) {return;}
			
		IDictionary<string,string> obj = new Dictionary<string,string>();
		obj.Add("count",limitResults.ToString());
		obj.Add("sort",sort.ToString());
		obj.Add("page",page.ToString());
		obj.Add("order",order);
		// "false" restricts the list to pending applicants; LoadAllianceMemberList sends "true"
		// for approved members.
		obj.Add("approved", "false");
		
		DServerConnection.instance.Get<AllianceMemberResponse>(
			"alliances/"+allianceId+"/memberships",
			obj,
			HandleLoadAllianceApplicantsComplete,null,screenLoading);
	}
	
	
	
	//create walllist
	public void CreateWallList(string message,int allianceId,int realm_id,Action<AllianceWallResponse> callback)
	{
		IDictionary<string, IDictionary<string, string>> Obj = new Dictionary<string, IDictionary<string, string>>();
		Obj["walls"] = new Dictionary<string, string>(); 
		Obj["walls"]["message"] = message;
		Obj["walls"]["realm_id"] = realm_id+"";
		
		DServerConnection.instance.Post<AllianceWallResponse>(
			"alliances/"+allianceId+"/walls",
			Obj,
			(AllianceWallResponse response)=>{
			if (callback != null)
			{
				callback(response);
			}
			
			ToasterProxy tsProxy = (Facade.RetrieveProxy("toaster")) as ToasterProxy;
			tsProxy.ShowMessage(DI18n.T("toaster.alliance.messge-to-wall"), "toaster_i");
		},null,true,true,false);
	}
	
	//GetWallList
	public void GetWallList(int page,int allianceId,bool screenLoadingFlag = true)
	{
		IDictionary<string, string> Obj = new Dictionary<string, string>();
		Obj["page"] = page.ToString();

		DServerConnection.instance.Get<AllianceWallResponse>(
			"alliances/" + allianceId + "/walls",
			Obj,
			(AllianceWallResponse response) =>{
				SendNotification("update_alliance_reports_wall_data", response.result.walls);
			},null,screenLoadingFlag,true,false);
	}

	//DeleteWall
	public void DeleteWall(int messageId,int allianceId,Action callback = null)
	{
		DServerConnection.instance.Delete<AllianceWallResponse>(
			"alliances/" + allianceId + "/walls/"+messageId+".json",
			(AllianceWallResponse response) =>
			{
				if (callback != null)
				{
					callback();
				}
				
				SendNotification("update_alliance_reports_wall_data", response.result.walls);
				
				ToasterProxy tsProxy = (Facade.RetrieveProxy("toaster")) as ToasterProxy;
				tsProxy.ShowMessage(DI18n.T("toaster.alliance.wall-message-delete"), "toaster_i");
			},null,true,true,false);
	}


	/// <summary>
	/// Keeps the reply for the paging limit, takes the unapproved count from the server and appends
	/// this page's memberships to the cache.
	/// </summary>
	private void HandleLoadAllianceApplicantsComplete(AllianceMemberResponse vo)
	{
		latestPendRequest = vo;
		PlayerProxy.Instance.PlayerVO.alliance.unapproved_members_size = vo.unapproved_members_size;
		cachedPendingRequestList.AddRange(vo.alliance_memberships);
		
		SendNotification("updateAllianceApplicants");
	}
	
	
	/// <summary>
	/// Requests approved members, up to limitResults, without a page parameter.
	/// </summary>
	public void LoadAllianceMemberList(int allianceId, int limitResults)
	{
		IDictionary<string, string> obj = new Dictionary<string, string>();
		obj.Add("count", limitResults.ToString());
		obj.Add("approved", "true");
		
		DServerConnection.instance.Get<AllianceMemberResponse>(
			"alliances/" + allianceId + "/memberships",
			obj,
			HandleLoadAllianceMemberListComplete);
	}


	/// <summary>
	/// Reports are filtered by page and category, and only the reports list is broadcast.
	/// </summary>
	public void GetReportList(int allianceId,int page,int category,bool screenLoadingFlag = true)
	{
		IDictionary<string, string> Obj = new Dictionary<string, string>();
		Obj["page"] = page.ToString();
		Obj["category"] = category.ToString();
		
		DServerConnection.instance.Get<AllianceReportsResponse>(
			"alliances/" + allianceId + "/reports",
			Obj,
			(AllianceReportsResponse response) =>{
				SendNotification("update_alliance_reports_report_data", response.result.reports);
			},null,screenLoadingFlag,true,false);
	}

	/// <summary>
	/// Loads one report by id and passes its battle details only to the callback; no notification
	/// is sent.
	/// </summary>
	public void GetBattleReportOfReport(AllianceReportsResponse.ReportItem vo,int allianceId,Action<BattleReportVO> callBack)
	{
		DServerConnection.instance.Get<AllianceReportsResponse>(
			"alliances/"+allianceId+"/reports/"+vo.id+".json",
			(AllianceReportsResponse response) =>{
			if (callBack != null)
			{
				callBack(response.result.details);
			}
			
		}
			,null,true,true,false);
	}


	private void HandleLoadAllianceMemberListComplete(AllianceMemberResponse vo)
	{
		// Membership lists are copied only when the reply, its memberships and the player's
		// alliance all exist, but the notification is sent in every case.
		if(vo != null && vo.alliance_memberships != null && PlayerProxy.Instance.PlayerVO.alliance != null)
		{
			PlayerProxy.Instance.PlayerVO.alliance.alliance_memberships = vo.alliance_memberships;
			PlayerProxy.Instance.PlayerVO.alliance.signed_memberships = vo.signed_memberships;
		}
		SendNotification("updateAllianceMemberList");
	}
	
	
	/// <summary>
	/// A "remove" key sends a DELETE and broadcasts "allianceleave" before the request goes out.
	/// Otherwise a PUT carries only the copied "approved" value, if present.
	/// </summary>
	public void ApproveOrRejectRequest(int allianceId,int memberId, Dictionary<string, string> obj)
	{
		
		IDictionary<string,IDictionary<string, string>> Obj = new Dictionary<string, IDictionary<string, string>>();
		Obj["alliance_membership"] = new Dictionary<string, string>();
		
		if(obj.ContainsKey("approved"))
		{
			Obj["alliance_membership"].Add("approved", obj["approved"].ToString());
		}
		
		// Reset on every call and set before the request, because HandleApproveRequestComplete
		// reads it to choose between approve and remove handling.
		removeFlag = false;
		if(obj.ContainsKey("remove"))
		{
			removeFlag = true;
			SendNotification("allianceleave");
			
			DServerConnection.instance.Delete<AllianceApproveMemberResponse>(
				"alliances/" + allianceId + "/memberships/" + memberId,
				Obj,
				(AllianceApproveMemberResponse vo)=>{
					HandleApproveRequestComplete(vo);
					SendNotification("remove_alliance_members",vo.result.alliance_membership);
				},null,true,true,false
				);	
		}
		else
		{
			DServerConnection.instance.Put<AllianceApproveMemberResponse>(
				"alliances/" + allianceId + "/memberships/" + memberId,
				Obj,
				HandleApproveRequestComplete);
		}
		

	}
	
	
	/// <summary>
	/// key must be "remove" or "approve"; any other value sends nothing. Member ids go in the query
	/// as a dash-joined list.
	/// </summary>
	public void ApproveOrRejectMoreRequest(int allianceId,List<AllianceMemberVO> list,string key)
	{
		
		if(key =="remove")
		{
			DServerConnection.instance.Delete<AllianceApproveMemberResponse>(
				"alliances/" + allianceId + "/memberships/bulk_delete" + "?" + "ids=" + ListToString(list),
				HandleApproveRequestMoreComplete);	
		}
		else if(key == "approve")
		{
			DServerConnection.instance.Put<AllianceApproveMemberResponse>(
				"alliances/" + allianceId + "/memberships/bulk_approve" + "?" + "ids=" + ListToString(list),
				HandleApproveRequestMoreComplete);

		}
		

	}
	
	/// <summary>
	/// Uses the membership ids: members with ids 4 and 9 give "4-9".
	/// </summary>
	private string ListToString(List<AllianceMemberVO> list)
	{
		int[] ints = list.ConvertAll<int>(delegate (AllianceMemberVO vo) { return  vo.id;}).ToArray();
		
		return  string.Join("-",
		                    Array.ConvertAll<int, string>(ints,
		                                                  delegate(int bit)
		                                                  {
			return bit.ToString();
		}));
	}
	
	private bool removeFlag = false;
	/// <summary>
	/// The player is reseeded first. If the membership belongs to the current player, that player
	/// is out of the alliance view, so every dialog closes. Otherwise the matching cached applicant
	/// is updated or dropped.
	/// </summary>
	private void HandleApproveRequestComplete(AllianceApproveMemberResponse vo)
	{
		
		PlayerProxy.Instance.Seed(vo.result.player);
		
		if(PlayerProxy.Instance.PlayerVO.id == vo.result.alliance_membership.player_id)
		{
			SendNotification("allianceRemove");
			dialogProxy.CloseAllDialogs();
		}
		else
		{
			
			AllianceMemberVO pendingMember = cachedPendingRequestList.Find((AllianceMemberVO m) => { return m.id == vo.result.alliance_membership.id; } );
			
			if(!removeFlag && pendingMember != null)
			{
				pendingMember.approved = vo.result.alliance_membership.approved;
				// An approved value of -1 keeps the applicant in the cache; any other value
				// resolves the request and removes it.
				if(pendingMember.approved != -1)
				{
					cachedPendingRequestList.Remove(pendingMember);
					toasterProxy.ShowMessage(DI18n.T("toaster.alliance.approve-member"), "toaster_i");
				}
			}
			else
			{
				// Reached on removal, or when no cached applicant matches; nothing changes when
				// pendingMember is null.
				if(pendingMember != null)
				{
					cachedPendingRequestList.Remove(pendingMember);
					toasterProxy.ShowMessage(DI18n.T("toaster.alliance.remove-member"), "toaster_i");
				}
			}
			
			
			SendNotification("updateAlliancePendingRequest");



			// Reloads page 1 with 10 per page when the cache has run out while the server still
			// counts applicants, for example after the last cached one is approved while
			// unapproved_members_size is 5.
			if(cachedPendingRequestList.Count == 0 && PlayerProxy.Instance.PlayerVO.alliance.unapproved_members_size > 0)
			{
				LoadAllianceApplicantsData(PlayerProxy.Instance.PlayerVO.alliance.id, NOALLIANCE_POP_JOBDELAY, 1, "level", string.Empty);
			}
		}
	}
	


	/// <summary>
	/// After bulk actions, the player is reseeded only if the reply includes one, and page 1 of
	/// applicants is always reloaded from scratch.
	/// </summary>
	private void HandleApproveRequestMoreComplete(AllianceApproveMemberResponse vo)
	{
		if(vo.result.player != null)
		{
			PlayerProxy.Instance.Seed(vo.result.player);
		}
		
		PlayerProxy.Instance.PlayerVO.alliance.unapproved_members_size = vo.result.unapproved_members_size;

		SendNotification("deleteAllianceRequestList");
		LoadAllianceApplicantsData(PlayerProxy.Instance.PlayerVO.alliance.id, NOALLIANCE_POP_JOBDELAY, 1, "level", string.Empty);
	}

	/// <summary>
	/// Sends only the new role; HandlerAssignLeaderComplete swaps the returned membership into the
	/// player's member list.
	/// </summary>
	public void AssignLeaderRequest(int allianceId,int memberId, string role)
	{
		IDictionary<string,IDictionary<string, string>> Obj = new Dictionary<string, IDictionary<string, string>>();
		Obj["alliance_membership"] = new Dictionary<string, string>();
		Obj["alliance_membership"].Add("role", role);

		DServerConnection.instance.Put<AllianceApproveMemberResponse>(
			"alliances/" + allianceId + "/memberships/" + memberId,
			Obj,HandlerAssignLeaderComplete);
	}


	/// <summary>
	/// Status 0 posts friend_id, 1 deletes friend_id and 2 posts foe_id. Any other value sends
	/// nothing and never invokes the callback.
	/// </summary>
	public void ChangeDiplomaticStatus(int playerAllianceId, int targetAllianceId, int diplomaticStatus, Action callback)
	{
		Dictionary<string, string> obj = new Dictionary<string, string>();

		switch (diplomaticStatus)
		{
			case 0:
				obj["friend_id"] = targetAllianceId.ToString();

				DServerConnection.instance.Post<AllianceMemberVO>(
					"alliances/" + playerAllianceId + "/diplomacy",
					obj,
					(AllianceMemberVO response) =>
					{
						if (callback != null)
						{
							callback();
						}
					});
				break;
			case 1:
				obj["friend_id"] = targetAllianceId.ToString();

				DServerConnection.instance.Delete<AllianceMemberVO>(
					"alliances/" + playerAllianceId + "/diplomacy",
					obj,
					(AllianceMemberVO response) =>
					{
						if (callback != null)
						{
							callback();
						}
					});
				break;
			case 2:
				obj["foe_id"] = targetAllianceId.ToString();

				DServerConnection.instance.Post<AllianceMemberVO>(
					"alliances/" + playerAllianceId + "/diplomacy",
					obj,
					(AllianceMemberVO response) =>
					{
						if (callback != null)
						{
							callback();
						}
					});
				break;
			default:
				break;
		}
	}
	
	
	/// <summary>
	/// Replaces every cached membership whose id matches the returned one, then broadcasts the
	/// updated membership.
	/// </summary>
	public void HandlerAssignLeaderComplete(AllianceApproveMemberResponse vo)
	{
		if(PlayerProxy.Instance.PlayerVO.alliance.alliance_memberships !=null)
		{
			for(int i=0;i<PlayerProxy.Instance.PlayerVO.alliance.alliance_memberships.Count;i++)
			{
				if(PlayerProxy.Instance.PlayerVO.alliance.alliance_memberships[i].id==vo.result.alliance_membership.id)
				{
					PlayerProxy.Instance.PlayerVO.alliance.alliance_memberships[i] = vo.result.alliance_membership;
				}
			}
		}
		
		
		SendNotification("updateAllianceMemberList",vo.result.alliance_membership);
	}
	
	
	/// <param name="step">Step.</param>
	public void SaveAllianceStepLogs( string step )
	{
		// Development builds send no step logs.
		if(AltatixVersion.IsDevelopVersion) return;

		Dictionary<string, IDictionary<string, string>> logObj = new Dictionary<string, IDictionary<string, string>>();
		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("naid", GameSettings.GetNaID());
		data.Add("mobile_id", ApplicationVO.mobileID);
		data.Add("type", "alliance");
		data.Add("step", step);
		
		logObj.Add("log", data);
		
		// The empty callback ignores the reply.
		DServerConnection.instance.Post<BaseVO>(
			"log",
			logObj,
			(BaseVO response)=>{
			
		},
			null,
			false,
			false,
			false);
	}


	/// <summary>
	/// Created on first read of CreateAllianceVO; later reads return the same instance.
	/// </summary>
	private CreateAllianceVO _vo;
	public CreateAllianceVO CreateAllianceVO{
		get{
			if(_vo == null) _vo = new CreateAllianceVO();
			return _vo;
		}
	}

	
}
