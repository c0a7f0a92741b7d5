/*
 * Keeps the client-side cache of the player's generals and the gacha (draw) state, and wraps the
 * server calls that change them. Each request builds form parameters, posts or gets a city-scoped
 * URL through DServerConnection, and in its callback parses the reply into GeneralVO objects that
 * are merged into one shared dictionary keyed by general id through UpdateGeneral. That dictionary
 * backs the four assignment slots, the assistant lists and the status flags for march, defense,
 * arena and assignment. RefreshGenrals derives those flags from city, arena and player data, so it
 * belongs after any full reload of the cache. Upgrade and merge previews are computed locally from
 * cached generals, without a server call.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using PureMVC.Patterns;
using PureMVC.Interfaces;
using UnityEngine;


/// <summary>
/// 将领数据
/// </summary>
public class GeneralProxy : Proxy 
{
	/// <summary>
	/// Registration key; Instance looks the proxy up under this name.
	/// </summary>
	public const string NAME = "GeneralProxy";

    /// <summary>
    /// Gacha events as sent by the server. The kind of each event is implied only by the field that
    /// holds it, so ConfigType must run after each deserialization before event_type is read.
    /// </summary>
    public class GachaListVO
    {
        public List<GachaVO> live_opts_events;
        public List<GachaVO> jackpot_events;
        public GachaVO time_10_event = null;                // 十倍抽的信息
        public GachaVO time_10_event_default = null;
        public GachaVO time_1_event = null;                 // 单抽的信息
        public GachaVO time_1_event_default = null;
        public GachaVO free_event = null;                 // 免费抽的信息
        public int free_times;

        /// <summary>
        /// Stamps event_type from the holding field. Null lists and null entries are skipped, and
        /// each default variant gets the same type as its non-default counterpart.
        /// </summary>
        public void ConfigType()
        {
            if (live_opts_events != null)
            {
                foreach (GachaVO evt in live_opts_events)
                {
                    if (evt != null)
                    {
                        evt.event_type = GachaVO.GachaEventType.LiveOps;
                    }
                }
            }
            if (jackpot_events != null)
            {
                foreach (GachaVO evt in jackpot_events)
                {
                    if (evt != null)
                    {
                        evt.event_type = GachaVO.GachaEventType.JackPot;
                    }
                }
            }
            if (this.time_10_event != null)
            {
                this.time_10_event.event_type = GachaVO.GachaEventType.Time_10;
            }
            if (this.time_10_event_default != null)
            {
                this.time_10_event_default.event_type = GachaVO.GachaEventType.Time_10;
            }
            if (this.time_1_event != null)
            {
                this.time_1_event.event_type = GachaVO.GachaEventType.Time_1;
            }
            if (this.time_1_event_default != null)
            {
                this.time_1_event_default.event_type = GachaVO.GachaEventType.Time_1;
            }
            if (this.free_event != null)
            {
                this.free_event.event_type = GachaVO.GachaEventType.Free;
            }
        }
    }

    public class GachaListResponse
    {
        public Result result;

        public class Result
        {
            public bool success;
            public GeneralProxy.GachaListVO gacha_list;
            public int free_times;
            public Dictionary<string, int> items;
        }
    }

    /// <summary>
    /// generals is not filled from the reply itself; Gacha sets it from result.general_list after
    /// parsing.
    /// </summary>
    public class GachaResponse : BaseVO
    {
        public Result result;
        public List<GeneralVO> generals;

        public class Result
        {
            public Dictionary<string, int> items;
            public bool success;
            public int free_times;
            /// <summary>
            /// One element per general; each element is the nested integer form that
            /// GeneralVO.LoadFromJson reads.
            /// </summary>
            public List<List<List<int>>> general_list;
            public GeneralProxy.GachaListVO gacha_list;
            public PlayerVO player;
            public List<CityDetail.AssistantVO> general_slot;
        }
    }

	public GeneralProxy()
		: base(NAME)
	{
	}

    /// <summary>
    /// Overwritten by every gacha-list and draw reply.
    /// </summary>
    public int free_times=0;
    public GachaListVO gachaList;
    /// <summary>
    /// Created on first use by the generals property and keyed by GeneralVO.id.
    /// </summary>
    private Dictionary<int, GeneralVO> _generals;
    /// <summary>
    /// Created on first use by the slots property with four entries. GetGeneralSlotNum casts each
    /// index to a skill type.
    /// </summary>
    private GeneralVO[] _slots;

    public static Dictionary<int, int> unlock_slot_item3 = new Dictionary<int, int> { { 0, 10 }, { 1, 20 } };
    public static Dictionary<int, int> unlock_slot_item4 = new Dictionary<int, int> { { 1, 20 }, { 2, 30 }, { 3, 40 } };

    /// <summary>
    /// Uses an as cast, so a registered proxy of another type yields null.
    /// </summary>
    public static GeneralProxy Instance
    {
        get
        {
            return ApplicationFacade.Instance.RetrieveProxy(NAME) as GeneralProxy;
        }
    }

    /// <summary>
    /// Time left until the first event end that is set, in ApplicationVO.CurrentServerTime units.
    /// It tries the first live-ops event, then the ten-draw event, then the single-draw event, and
    /// only counts an end_at above zero. The loop runs at most once and each break acts as an early
    /// exit. Example: end_at 1000 and server time 400 give 600. The result is -1 when no list or
    /// end time exists, and negative when the chosen event has already ended.
    /// </summary>
    public long ChromeGachaTime
    {
        get
        {
            long num = (long)-1;
            while (gachaList != null)
            {
                if (gachaList.live_opts_events != null && gachaList.live_opts_events.Count > 0 && gachaList.live_opts_events[0] != null && gachaList.live_opts_events[0].end_at > 0L)
                {
                    num = System.Convert.ToInt64(gachaList.live_opts_events[0].end_at) - ApplicationVO.CurrentServerTime;
                    break;
                }
                else if (gachaList.time_10_event != null && gachaList.time_10_event.end_at > 0L)
                {
                    num = System.Convert.ToInt64(gachaList.time_10_event.end_at) - ApplicationVO.CurrentServerTime;
                    break;
                }
                else if (gachaList.time_1_event != null && gachaList.time_1_event.end_at > 0L)
                {
                    num = System.Convert.ToInt64(gachaList.time_1_event.end_at) - ApplicationVO.CurrentServerTime;
                    break;
                }
                break;
            }
            return num;
        }
    }

    /// <summary>
    /// bool.ToString yields "True"/"False", so it is lowercased to "true"/"false". Dictionary.Add
    /// throws on a duplicate key, so call this only once per parameter dictionary.
    /// </summary>
    private void InjectGuidanceCompleteRequestParam(ref Dictionary<string, string> dic)
    {
        bool GuidanceComplete = (Facade.RetrieveProxy("PlayerProxy") as PlayerProxy).PlayerVO.general_fte_complete;
        dic.Add("general_fte_complete", GuidanceComplete.ToString().ToLower());
    }
	/// <summary>
	/// Fetches the gacha list and replaces the player's items when the reply carries them. It
	/// stores the list, tags its events and updates free_times, then sends both UI notifications
	/// before the callback runs. The reply must include gacha_list, because ConfigType is called on
	/// it directly.
	/// </summary>
	public void RequestGachaList(Action<GachaListVO> callback)
	{
        string url = "cities/" + CityProxy.GetInstance().City.id + "/generals/gacha_list";
        var dic = new Dictionary<string, string>();
        InjectGuidanceCompleteRequestParam(ref dic);
        DServerConnection.instance.Get<GachaListResponse>(url, dic, delegate (GachaListResponse response)
        {
            if (response.result.items != null)
            {
                PlayerProxy.Instance.PlayerVO.items = response.result.items;
            }
            gachaList = response.result.gacha_list;
            gachaList.ConfigType();
            free_times = response.result.free_times;
            SendNotification("gachaListUpdate"); //抽卡界面Active后进行赋值
            SendNotification("show_gacha_free_times");//送武将界面使用的免费抽卡次数
            if (callback != null)
            {
                callback(gachaList);
            }
        });
    }
    /// <summary>
    /// Same request and state updates as RequestGachaList, but it sends no notifications; only the
    /// callback learns of the new list.
    /// </summary>
    public void RequestGachaListof(Action<GachaListVO> callback)
    {
        string url = "cities/" + CityProxy.GetInstance().City.id + "/generals/gacha_list";
        var dic = new Dictionary<string, string>();
        InjectGuidanceCompleteRequestParam(ref dic);
        DServerConnection.instance.Get<GachaListResponse>(url, dic, delegate (GachaListResponse response)
        {
            if (response.result.items != null)
            {
                PlayerProxy.Instance.PlayerVO.items = response.result.items;
            }
            gachaList = response.result.gacha_list;
            gachaList.ConfigType();
            free_times = response.result.free_times;
            if (callback != null)
            {
                callback(gachaList);
            }
        });
    }
    /// <summary>
    /// Installs a list obtained elsewhere and tags its events; the argument must be non-null.
    /// </summary>
    public void SeedGachaList(GachaListVO aGachaList)
    {
        gachaList = aGachaList;
        gachaList.ConfigType();
    }

    /// <summary>
    /// Performs a draw. A freeCounts of 0 leaves draw_times out of the request. In the reply
    /// callback the steps run in this order: parse the drawn generals, reseed player data and
    /// items, merge the generals into the cache, then apply assistant slots. Slots come after the
    /// merge so GetGeneralById can resolve newly drawn ids. The callback runs last, after
    /// free_times and its notification.
    /// </summary>
    public void Gacha(int gachaId, Action<GachaResponse> callback, int freeCounts = 0)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // Concatenating with string.Empty turns the int into its decimal text.
        dic.Add("gacha_id", string.Empty + gachaId);
        dic.Add("source", GeneralDialog.enter_point.ToString());
        if (freeCounts != 0)
        {
            dic.Add("draw_times", freeCounts.ToString());
        }

        InjectGuidanceCompleteRequestParam(ref dic);

        string url = "cities/" + CityProxy.GetInstance().City.id + "/generals/gacha";
        DServerConnection.instance.Post<GachaResponse>(url, dic, delegate (GachaResponse response)
        {
            List<GeneralVO> drawnGenerals = new List<GeneralVO>();
            // general_list must be non-null in every draw reply, or the loop throws.
            foreach (List<List<int>> generalData in response.result.general_list)
            {
                GeneralVO general = new GeneralVO();
                general.LoadFromJson(generalData);
                drawnGenerals.Add(general);
            }

            if (response.result.player != null)
            {
                PlayerProxy.Instance.Seed(response.result.player);
            }
            if (response.result.items != null)
            {
                PlayerProxy.Instance.PlayerVO.items = response.result.items;
            }
            

            // Merging keeps an already cached instance and copies the new data into it. So for an
            // id that was already owned, the object in drawnGenerals is not the one stored in
            // generals.
            AddGenerals(drawnGenerals);

            if (response.result.general_slot != null)
            {
                SeedAssistantGenerals(response.result.general_slot);
            }
            free_times = response.result.free_times;
            SendNotification("show_gacha_free_times");

			// Gives the callback the parsed objects in draw order.
			response.generals = drawnGenerals;
			
            if (callback != null)
            {
                callback(response);
            }           
        });
    }
#region Generals
	public class RequestGeneralsResponse : BaseVO
	{
		public List< List< List<int> > > generals;
	}

	/// <summary>
	/// Never returns null; the dictionary is created on first access.
	/// </summary>
	public Dictionary<int, GeneralVO> generals
	{
		get
		{
			if (_generals == null)
			{
				_generals = new Dictionary<int, GeneralVO>();
			}
			return _generals;
		}
	}

    /// <summary>
    /// Returns null for an id not in the cache.
    /// </summary>
    public GeneralVO GetGeneralById(int id)
    {
        if (generals.ContainsKey(id))
        {
            return generals[id];
        }
        return null;
    }

    /// <summary>
    /// Returns the general's own list object rather than a copy, so changes made through it change
    /// the cached general. Returns null for an unknown id.
    /// </summary>
    public List<int> GetAssistantGeneralById(int generalId)
    {
        if (generals.ContainsKey(generalId))
        {
            return generals[generalId].assistantGeneralList;
        }
        return null;
    }

    /// <summary>
    /// Exact match on template.quality, in dictionary enumeration order. Every cached general needs
    /// a template.
    /// </summary>
    public List<GeneralVO> GetGeneralByQuality(int quality)
    {
        List<GeneralVO> generallist = new List<GeneralVO>();
        foreach (KeyValuePair<int, GeneralVO> gvo in generals)
        {
            if (gvo.Value.template.quality == quality)
            {
                generallist.Add(gvo.Value);
            }
        }
        return generallist;
    }

    /// <summary>
    /// True if any general that is not marched, in the arena or defending has the given skill type
    /// and a quality of at least 1. GetGeneralSlotNum uses it to test each empty slot.
    /// </summary>
    public bool GetGeneralByRace(GeneralConsts.SkillType race)
    {
        foreach (KeyValuePair<int, GeneralVO> gvo in generals)
        {
            if ((!gvo.Value.is_marched && !gvo.Value.is_arena && !gvo.Value.is_defense) 
                && gvo.Value.template.skill_type == (int)race && gvo.Value.template.quality >= 1)
            {
                return true;
            }
        }
        return false;
    }
#endregion

    /// <summary>
    /// Full reload: rebuilds the cache, then RefreshGenrals re-derives the status flags and slots
    /// for the new objects. The callback receives a new list built from the dictionary values.
    /// </summary>
    public void RequestGenerals(Action<List<GeneralVO>> callback)
	{
		string url = "cities/" + CityProxy.GetInstance().City.id  + "/generals";
		DServerConnection.instance.Get<RequestGeneralsResponse>(url, delegate(RequestGeneralsResponse response) {
            SeedGenerals(response.generals);
            GeneralProxy.Instance.RefreshGenrals();
            if (callback != null)
            {
                callback(new List<GeneralVO>(generals.Values));
            }
		});
    }

    /// <summary>
    /// Replaces the cache with the parsed list through RefreshGenerals, so entries with negative
    /// ids survive the reload.
    /// </summary>
    public void SeedGenerals(List<List<List<int>>> generalList)
    {
        List<GeneralVO> generals = new List<GeneralVO>();
        foreach (List<List<int>> generalData in generalList)
        {
            GeneralVO general = new GeneralVO();
            general.LoadFromJson(generalData);
            generals.Add(general);
        }
        RefreshGenerals(generals);
    }

    /// <summary>
    /// Null-safe. An entry whose id is not cached is ignored, and a matching general gets the
    /// entry's slot list itself.
    /// </summary>
    public void SeedAssistantGenerals(List<CityDetail.AssistantVO> general_slot)
    {
        if (general_slot == null)
        {
            return;
        }

        foreach (CityDetail.AssistantVO re in general_slot)
        {
            GeneralVO general = GetGeneralById(re.id);
            if (general != null)
            {
                general.assistantGeneralList = re.slot;
            }
        }
    }

    /// <summary>
    /// Single-entry form; the argument must be non-null.
    /// </summary>
    public void SeedAssistantGeneral(CityDetail.AssistantVO general_slot)
    {
        GeneralVO general = GetGeneralById(general_slot.id);
        if (general != null)
        {
            general.assistantGeneralList = general_slot.slot;
        }
    }

    /// <summary>
    /// Parses, then merges without clearing the cache.
    /// </summary>
    public void AddGenerals(List<List<List<int>>> generalList)
    {
        List<GeneralVO> generals = new List<GeneralVO>();
        foreach (List<List<int>> generalData in generalList)
        {
            GeneralVO general = new GeneralVO();
            general.LoadFromJson(generalData);
            generals.Add(general);
        }
        AddGenerals(generals);
    }

    /// <summary>
    /// Only sets is_marched to true, never clears it; ResetGeneralMarchState clears it. Assistants
    /// inherit the flag unless IsNotCapacitateAssistant is set on the leader. Marches whose general
    /// is not cached are skipped, and marches must be non-null.
    /// </summary>
    public void UpdateGeneralByMarch(List<March> marches)
    {
        GeneralVO general = null;
        foreach (March march in marches)
        {
            general = GetGeneralById(march.general_id);
            if (general != null)
            {
                general.is_marched = true;
                if (general.IsNotCapacitateAssistant)
                {
                    continue;
                }

                foreach (int assistantId in general.assistantGeneralList)
                {
                    GeneralVO assistant = GetGeneralById(assistantId);
                    if (assistant != null)
                    {
                        assistant.is_marched = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Single-march form of UpdateGeneralByMarch for march.March; general_id is narrowed to int.
    /// </summary>
    public void UpdateGeneralByRustMarch(march.March march)
    {
        GeneralVO general = null;
        general = GetGeneralById((int)march.general_id);
        if (general != null)
        {
            general.is_marched = true;
            if (general.IsNotCapacitateAssistant)
            {
                return;
            }

            foreach (int assistantId in general.assistantGeneralList)
            {
                GeneralVO assistant = GetGeneralById(assistantId);
                if (assistant != null)
                {
                    assistant.is_marched = true;
                }
            }
        }
        
    }

    /// <summary>
    /// Mirror of the march update: clears is_marched on the general and, when it can carry
    /// assistants, on each cached assistant.
    /// </summary>
    public void ResetGeneralMarchState(int generalId)
    {
        GeneralVO general = GetGeneralById(generalId);
        if (general != null)
        {
            general.is_marched = false;
            if (general.IsNotCapacitateAssistant)
            {
                return;
            }

            foreach (int assistantId in general.assistantGeneralList)
            {
                GeneralVO assistant = GetGeneralById(assistantId);
                if (assistant != null)
                {
                    assistant.is_marched = false;
                }
            }
        }
    }

    /// <summary>
    /// A generalId of 0 means no general and does nothing. Pass false to clear the flag instead of
    /// setting it.
    /// </summary>
    public void UpdateGeneralByDefenseTroop(int generalId, bool is_defense = true)
    {
        if (generalId != 0)
        {
            GeneralVO general = GetGeneralById(generalId);
            if (general != null)
            {
                general.is_defense = is_defense;
                if (general.IsNotCapacitateAssistant)
                {
                    return;
                }

                foreach (int assistantId in general.assistantGeneralList)
                {
                    GeneralVO assistant = GetGeneralById(assistantId);
                    if (assistant != null)
                    {
                        assistant.is_defense = is_defense;
                    }
                }
            }
        }        
    }

    private void ClearAllGeneralsByArena()
    {
        foreach (KeyValuePair<int, GeneralVO> general in generals)
        {
            general.Value.is_arena = false;
        }
    }

    /// <summary>
    /// Rebuilds arena state from scratch: all flags are cleared first, so generals no longer in any
    /// troop lose is_arena. Assistants are marked only when the leader can carry them.
    /// </summary>
    public void UpdateGeneralByArena(Dictionary<string, ArenaProxy.ArenaTroopVO> troops)
    {
        ClearAllGeneralsByArena();
        GeneralVO general = null;
        foreach (KeyValuePair<string, ArenaProxy.ArenaTroopVO> pair in troops)
        {
            general = GetGeneralById(pair.Value.general);
            if (general != null)
            {
                general.is_arena = true;
                if (general.IsNotCapacitateAssistant)
                {
                    continue;
                }

                foreach (int assistantId in general.assistantGeneralList)
                {
                    GeneralVO assistant = GetGeneralById(assistantId);
                    if (assistant != null)
                    {
                        assistant.is_arena = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Marks one general and its assistants without clearing the others first. It walks
    /// assistantGeneralList directly, so that list must be non-null for this general.
    /// </summary>
    public void UpdateGeneralByArena(int generalId)
    {
        GeneralVO general = GetGeneralById(generalId);
        if (general != null)
        {
            general.is_arena = true;

            foreach (int assistantId in general.assistantGeneralList)
            {
                GeneralVO assistant = GetGeneralById(assistantId);
                if (assistant != null)
                {
                    assistant.is_arena = true;
                }
            }
        }
    }

    /// <summary>
    /// Builds an uncached general from a template at its initial level, max level and power with
    /// zero xp. The result is not added to generals. Each template skill becomes a GeneralSkill
    /// with its initial level, unlock level and quality.
    /// </summary>
    public GeneralVO CreateInitializeGeneral(int templateid)
    {
        GeneralTemplateVO template = GeneralManifestProxy.Instance.GetGeneralTemplateById(templateid);
        GeneralVO general = new GeneralVO();
        general.template = template;
        general.level = template.initial_level;
        general.max_level = template.initial_max_level;
        general.xp = 0;
        general.skills = new List<GeneralVO.GeneralSkill>();
        general.power = template.initial_power;

        foreach (KeyValuePair<int, GeneralTemplateVO.SkillInfo> skill in template.skills)
        {
            GeneralVO.GeneralSkill generalskill = new GeneralVO.GeneralSkill();
            generalskill.id = skill.Key;
            generalskill.template = GeneralManifestProxy.Instance.GetSkillTemplateById(generalskill.id);
            generalskill.id = skill.Key;
            generalskill.level = skill.Value.initial_level;            
            generalskill.unlockLevel = skill.Value.unlock_level;
            generalskill.quality = skill.Value.quality;
            generalskill.maxlevel = GeneralManifestProxy.Instance.GetSkillInitMaxLevel(general.quality);
            general.skills.Add(generalskill);
        }
        return general;
    }

    /// <summary>
    /// Re-runs ConfigureTemplate on every cached general. Each key already exists, so UpdateGeneral
    /// takes the SeedFromAnother path on the same instance and the dictionary is not restructured
    /// during enumeration.
    /// </summary>
    public void RefreshTemplate()
    {
        foreach (KeyValuePair<int, GeneralVO> general in generals)
        {
            UpdateGeneral(general.Value);
        }
    }

	/// <summary>
	/// source must hold at least one id because source[0] is read first. The ids are joined with
	/// commas, so {5,7,9} becomes "5,7,9". The reply replaces the target, deletes the consumed
	/// feeders and reseeds assistant slots. The callback gets the target id before player data is
	/// reseeded from the reply.
	/// </summary>
	public void UpgradeGeneral( int target , int[] source , int autoBi , Action<int> callback)
	{
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("target", string.Empty + target);
	    string src = string.Empty + source[0];
        for (int i = 1; i < source.Length; ++i)
        {
            src += ",";
            src += source[i];
        }
        // Sent as the server's feeder list.
        dic.Add("feeders", src);
        dic.Add("auto_select", autoBi.ToString());

        InjectGuidanceCompleteRequestParam(ref dic);

        string url = "cities/" + CityProxy.GetInstance().City.id + "/generals/enhance";
        DServerConnection.instance.Post<UpdateGeneralResponse>(url, dic, delegate(UpdateGeneralResponse response) {

            GeneralVO general = new GeneralVO();
			general.LoadFromJson(response.result.target);
			UpdateGeneral(general);
			RemoveGenerals(response.result.feeder_removed);
			// A null general_slot is ignored here.
			SeedAssistantGenerals(response.result.general_slot);
            callback(general.id);

            if (response.result.player != null)
            {
                PlayerProxy.Instance.Seed(response.result.player);
            }
		} );
	}

    /// <summary>
    /// Evolves target with one feeder. Unlike UpgradeGeneral, it sends no guidance flag and does
    /// not reseed player data. The callback always receives true once a reply arrives.
    /// </summary>
    public void MergeGeneral(int target, int source, Action<bool> callback)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("target", string.Empty + target);
        dic.Add("feeders", string.Empty + source);
        string url = "cities/" + CityProxy.GetInstance().City.id + "/generals/evolve";
        DServerConnection.instance.Post<UpdateGeneralResponse>(url, dic, delegate(UpdateGeneralResponse response) {

            GeneralVO general = new GeneralVO();
			general.LoadFromJson(response.result.target);
			UpdateGeneral(general);
			RemoveGenerals(response.result.feeder_removed);
			SeedAssistantGenerals(response.result.general_slot);
            callback(true);
		} );
	}

	public class UpdateGeneralResponse : BaseVO 
	{
		public Result result;
		
		public class Result
		{
			public bool success;
			public List<List<int>> target;
			public bool done;
			public int[] feeder_removed;
			public PlayerVO player;
			public List<CityDetail.AssistantVO> general_slot;
		}
	}

	/// <summary>
	/// Preview model. origeneral is the live cached instance, and dstgeneral is a clone that
	/// carries the predicted xp, level, max level and power.
	/// </summary>
	public class UpgradeExpect
	{
        public GeneralVO origeneral;
		public GeneralVO dstgeneral;
		public int sourceExp;

		public class SkillExpect
		{
			public int id;
			public int level;
			public int maxlevel;
			public int maxlevelTo;
			/// <summary>
			/// Chance from 0 to 100 in upgrade previews; always 0 in merge previews.
			/// </summary>
			public int levelUpRate;
		}

		public List<SkillExpect> skills;
		public bool isUpgrade;
	}

    /// <summary>
    /// Local preview of UpgradeGeneral. The target and every source id must be cached, and the
    /// target's skill ids must be unique, because Dictionary.Add throws on repeats. Xp is the
    /// original xp plus each feeder's exp_for_absorb. Level comes from that xp and is capped at
    /// max_level. Power adds each feeder's power. Per-skill rates are summed and then clamped to
    /// 0..100.
    /// </summary>
    public UpgradeExpect GenerateUpgradeExpect( int target , int[] source )
    {
        UpgradeExpect res = new UpgradeExpect();
        res.isUpgrade = true;
        GeneralVO origeneral = GetGeneralById(target);

        res.origeneral = origeneral ;
        res.dstgeneral = origeneral.Clone();
        res.sourceExp = 0;
        Dictionary<int, int> skillLvUpMap = new Dictionary<int, int>();
        Dictionary<int, int> skillCurLvMap = new Dictionary<int, int>();
        // Maps each skill's 0-based position in the target's skill list to its skill id.
        Dictionary<int, int> iid2sid = new Dictionary<int, int>();
        int z = 0;

        foreach ( GeneralVO.GeneralSkill skill in origeneral.skills )
        {
            skillLvUpMap.Add(skill.id, 0);
            skillCurLvMap.Add(skill.id , skill.level);
            iid2sid.Add(z++, skill.id);
        }
        
        foreach ( int s in source )
        {
            GeneralVO _src = GetGeneralById(s);
            res.sourceExp += (int)_src.exp_for_absorb;
            res.dstgeneral.power += _src.power;
            foreach ( GeneralVO.GeneralSkill skill in _src.skills )
            {
                int id = skill.id;
                // A skillupgrade feeder skill names a 1-based position in its target field.
                // Example: target skills [301, 305] and target "2" give pid 2, index 1 and skill
                // 305, and the rate goes to 305. Positions past the list are ignored.
                if(skill.template.category == GeneralConsts.SkillCategory.skillupgrade.ToString())
                {
                    // Convert.ToInt32 throws if target is not numeric text.
                    int pid = System.Convert.ToInt32(skill.template.target);
                    if(iid2sid.ContainsKey(pid-1))
                    {
                        int sid = iid2sid[pid-1];
                        int lvup = GeneralManifestProxy.Instance.GetSkillLvUpRate(id, skillCurLvMap[sid], skill.level);
                        skillLvUpMap[sid] += lvup;
                    }
                }
                else 
                {
                    // Any other feeder skill counts only if the target has a skill with the same
                    // id.
                    if ( skillLvUpMap.ContainsKey(id))
                    {
                        int lvup = GeneralManifestProxy.Instance.GetSkillLvUpRate(id, skillCurLvMap[id], skill.level);
                        skillLvUpMap[id] += lvup;
                    }
                }
            }
        }

        // Built from origeneral.xp, so it does not depend on changes already made to the clone.
        res.dstgeneral.xp = res.sourceExp + res.origeneral.xp;
        res.dstgeneral.level = GeneralManifestProxy.Instance.GetGeneralLevelByXp(res.dstgeneral.general_template_id , res.dstgeneral.xp);
        res.dstgeneral.level = Mathf.Min(res.dstgeneral.level, res.dstgeneral.max_level);
        res.skills = new List<UpgradeExpect.SkillExpect>();
        foreach ( GeneralVO.GeneralSkill skill in origeneral.skills )
        {
            UpgradeExpect.SkillExpect se = new UpgradeExpect.SkillExpect();
            se.id = skill.id;
            se.level = skill.level;
            se.maxlevel = skill.maxlevel;
            se.maxlevelTo = se.maxlevel;
            se.levelUpRate = Mathf.Clamp(skillLvUpMap[skill.id],0,100);
            res.skills.Add(se);
        }
        return res;
    }
    /// <summary>
    /// Local preview of MergeGeneral. It adds the feeder's exp_for_merge and power, raises
    /// max_level by the template's merge increase, then caps level at the raised value. Example:
    /// max 40 plus 10 gives 50, so a level of 55 reached by xp shows as 50. Every skill shows
    /// maxlevelTo as its max level plus 2 with no level-up chance.
    /// </summary>
    public UpgradeExpect GenerateMergeExpect( int target , int source )
    {
        UpgradeExpect res = new UpgradeExpect();
        res.isUpgrade = false;
        GeneralVO origeneral = GetGeneralById(target);
        res.origeneral = origeneral ;
        res.dstgeneral = origeneral.Clone();

		GeneralVO _src = GetGeneralById(source);
		res.sourceExp = (int)_src.exp_for_merge;
		res.dstgeneral.power += _src.power;
		
        res.dstgeneral.xp += res.sourceExp;
		res.dstgeneral.level = GeneralManifestProxy.Instance.GetGeneralLevelByXp(origeneral.general_template_id , res.dstgeneral.xp);
		// Must come before the Mathf.Min below so the cap uses the raised max level.
		res.dstgeneral.max_level += res.dstgeneral.template.max_level_increase_for_merge;
		res.dstgeneral.level = Mathf.Min(res.dstgeneral.level, res.dstgeneral.max_level);
		
        res.skills = new List<UpgradeExpect.SkillExpect>();

        foreach ( GeneralVO.GeneralSkill skill in origeneral.skills )
        {
            UpgradeExpect.SkillExpect se = new UpgradeExpect.SkillExpect();
            se.id = skill.id;
            se.level = skill.level;
            se.maxlevel = skill.maxlevel;
            se.maxlevelTo = se.maxlevel + 2;
            se.levelUpRate = 0;
            res.skills.Add(se);
        }

        return res;
    }

	/// <summary>
	/// slotid must be 0..3 to index slots. Once the reply arrives, the previous occupant loses
	/// is_assigned and the new one gains it. generalid must be cached, because the result of
	/// GetGeneralById is used without a null check. The city's march speed multiplier is always
	/// overwritten, and city figures are reseeded only when sent, followed by CITY_UPDATED.
	/// </summary>
	public void AssignGeneral( int slotid , int generalid , Action<bool> callback )
	{
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("slot", string.Empty + slotid);
        dic.Add("general_id", string.Empty + generalid);

        DServerConnection.instance.Post<AssignGeneralVO>("player/assign_general", dic, delegate(AssignGeneralVO obj) {
			//取消英雄原有位置
			if(slots[slotid] != null)
			{
				slots[slotid].is_assigned = false;
			}
			
			//设置位置英雄
			slots[slotid] = GetGeneralById(generalid);
			slots[slotid].is_assigned = true;
            if (obj.result.player != null)
            {
                PlayerProxy.Instance.PlayerVO.assigned_generals = obj.result.player.assigned_generals;
            }

            // Overwritten from the reply even when the value is unchanged.
            CityProxy.instance.City.march_speed_multiplier = obj.result.march_speed_multiplier;
			SeedAssistantGenerals(obj.result.general_slot);

            if (obj.result.city_figures != null)
            {
                CityProxy.instance.Seed(obj.result.city_figures);
                Facade.SendNotification("CITY_UPDATED");
            }
			if(callback != null)callback(true);
		});
		
	}
	 

	/// <summary>
	/// Empties a slot and clears the occupant's is_assigned. The player's assigned list, march
	/// speed and city figures follow the reply as in AssignGeneral, but assistant slots are not
	/// reseeded here.
	/// </summary>
	public void UnassignGeneral( int slotid , int generalid , Action<bool> callback )
	{
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("slot", string.Empty + slotid);
        dic.Add("general_id" , string.Empty + generalid );
		
        DServerConnection.instance.Post<AssignGeneralVO>("player/unassign_general", dic, delegate(AssignGeneralVO obj) {
			//取消英雄原有位置
			if(slots[slotid] != null)
			{
				slots[slotid].is_assigned = false;
			}
			//设置位置英雄
			slots[slotid] = null;

            if (obj.result.player != null)
            {
                PlayerProxy.Instance.PlayerVO.assigned_generals = obj.result.player.assigned_generals;
            }

			CityProxy.instance.City.march_speed_multiplier = obj.result.march_speed_multiplier;
			
			if (obj.result.city_figures != null)
			{
				CityProxy.instance.Seed(obj.result.city_figures);

                Facade.SendNotification("CITY_UPDATED");
			}
			if(callback != null)callback(true);
		});
	}
	 
    public class AssignGeneralVO : BaseVO
    {
        public Result result;
        public class Result
        {
            public bool success;
            public PlayerVO player;
            public List<CityDetail.AssistantVO> general_slot;
            public CityFigureVO city_figures;
            public decimal march_speed_multiplier;
        }
    }

    public class AssistantGeneralVO : BaseVO
    {
        public List<int> slot;
    }

	/// <summary>
	/// Replaces the cache. Entries with negative keys are kept and reinserted first, and the new
	/// list is merged after them. Objects dropped by Clear may still sit in slots until
	/// SeedAssignGeneral runs again. Duplicate ids within generallist are merged into the first.
	/// </summary>
	public void RefreshGenerals(List<GeneralVO> generallist)
	{
		List<GeneralVO> pregenralist = new List<GeneralVO>();
		foreach(KeyValuePair<int, GeneralVO> gvo in generals)
		{
			if(gvo.Key < 0)pregenralist.Add(gvo.Value);
		}
		generals.Clear();
		AddGenerals(pregenralist);
		AddGenerals(generallist);
	}

    /// <summary>
    /// Re-derives status from other proxies in order: marches, defense troop, arena troops, then
    /// slot assignment, and finally GENERAL_UPDATED. Only arena flags are cleared first; march and
    /// defense flags are only set here.
    /// </summary>
    public void RefreshGenrals()
    {
        UpdateGeneralByMarch(CityProxy.instance.City.marches);
        if (CityProxy.instance.City.defense_troop != null)
        {
            UpdateGeneralByDefenseTroop(CityProxy.instance.City.defense_troop.general, true);
        }

        // Arena data is applied only when that proxy exists and has loaded its base info.
        if (ArenaProxy.Instance != null && ArenaProxy.Instance.GetBaseInfoVO() != null)
        {
            UpdateGeneralByArena(ArenaProxy.Instance.GetBaseInfoVO().troops);
        }
        SeedAssignGeneral(PlayerProxy.Instance.PlayerVO.assigned_generals);
        this.SendNotification("GENERAL_UPDATED");
    }

	public void AddGenerals( List<GeneralVO> generallist)
	{
		foreach(GeneralVO gvo in generallist)
		{
			UpdateGeneral(gvo);
		}
	}

	/// <summary>
	/// Applies ConfigureTemplate before storing. An existing id keeps its cached instance and
	/// copies the new data into it, so references held by slots and callers stay valid. A new id
	/// inserts the given object.
	/// </summary>
	private void UpdateGeneral(GeneralVO general)
	{
        GeneralManifestProxy gaheProxy = GeneralManifestProxy.Instance;
		gaheProxy.ConfigureTemplate(general);
		if(generals.ContainsKey(general.id))
		{
			generals[general.id].SeedFromAnother(general);
		}
		else
		{
			generals.Add(general.id,general);
		}
	}
	
	/// <summary>
	/// Ids not in the cache are ignored by Dictionary.Remove. The array must be non-null, and slots
	/// are not touched.
	/// </summary>
	private void RemoveGenerals(int[] generalIds)
	{
		foreach(int id in generalIds)
		{
			generals.Remove(id);
		}
	}

#region GeneralSlots
	
	/// <summary>
	/// Fixed four entries; null means an empty slot.
	/// </summary>
	public GeneralVO[] slots
	{
		get
		{
			if (_slots == null)
			{
				_slots = new GeneralVO[4];
			}
			return _slots;
		}
	}

    /// <summary>
    /// Counts empty slots that have an available general whose skill type equals the slot index.
    /// Example: slots 0 and 3 are empty, and only a free quality-1 general of type 3 exists, which
    /// gives 1.
    /// </summary>
    public int GetGeneralSlotNum()
    {
        int curGenalSlotNumber = 0;
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i] == null)
            {
                if (GetGeneralByRace((GeneralConsts.SkillType)i))
                {
                    curGenalSlotNumber++;
                }
            }
        }
        return curGenalSlotNumber;
    }

    /// <summary>
    /// Acts only on arrays of exactly four ids; anything else leaves the slots untouched. An id
    /// above 0 assigns that general and unmarks the previous occupant, and an unknown id leaves the
    /// slot null. An id of 0 or below empties the slot.
    /// </summary>
    public void SeedAssignGeneral(int[] assignSlots)
    {
        if (assignSlots != null && assignSlots.Length == 4)
        {
            for (int i = 0; i < 4; i++)
            {
                int generaId = assignSlots[i];

                if (generaId > 0)
                {
                    if (slots[i] != null)
                    {
                        slots[i].is_assigned = false;
                    }
                    slots[i] = GetGeneralById(generaId);
                    if (slots[i] != null)
                    {
                        slots[i].is_assigned = true;
                    }
                }
                else
                {
                    if (slots[i] != null)
                    {
                        slots[i].is_assigned = false;
                    }
                    slots[i] = null;
                }
            }
        }
    }
#endregion

    /// <summary>
    /// The city must have an OfficerQuarter building, or the level lookup throws.
    /// </summary>
    public int OfficerQuarterCapacity
	{
		get
		{
            int level = CityProxy.instance.City.GetBuildingByType("OfficerQuarter").level;
            return GeneralManifestProxy.Instance.GetOfficerQuarterCapacity(level);
		}
	}

    /*
     * 资源奖励：累加2号位武将生产类技能对该资源（或全部资源）的加成值之和/10000
     */
	public float ResourceBonus (string resource)
	{
        // Only production skills of the general in slot 2 count.
        int bonus = 0;
	    if(slots[2] != null && slots[2].skills != null)
	    {
            foreach (GeneralVO.GeneralSkill generalSkill in slots[2].skills)
            {
                if (generalSkill.template.category == GeneralConsts.SkillCategory.production.ToString())
                {
                    // The resource name must match exactly, while "all" matches in any letter
                    // case.
                    if (generalSkill.template.target == resource || generalSkill.template.target.ToLower() == "all")
                    {
                        bonus += generalSkill.boost;
                    }
                }
            }
	    }
        // Example: boosts of 500 and 1500 give 2000/10000 = 0.2.
        return bonus / 10000f;
	}

    /// <summary>
    /// id is the leading general, slotid the assistant position and general_id the assistant to
    /// place. The reply's slot lists are reapplied to every listed general before the callback.
    /// </summary>
    public void AssistantGeneralSlotSwap(int id, int slotid, int general_id, Action callback = null)
    {
        Dictionary<string, string> parmas = new Dictionary<string, string>();
        parmas.Add("index", string.Empty + slotid);
        parmas.Add("general_id", string.Empty + general_id);
        DServerConnection.instance.Post<AssistantGeneralsVO>("cities/" + CityProxy.GetInstance().City.id + "/generals/" + id + "/slot_swap", parmas, delegate(AssistantGeneralsVO result)
        {
            SeedAssistantGenerals(result.general_slot);
            if (callback != null)
            {
                callback();
            }            
        });
    }

    /// <summary>
    /// Joins ids with commas, so [4, 8] becomes "4,8" and an empty list sends an empty string. On
    /// success the owner's list is replaced with the server's. The dictionary indexer throws if id
    /// is no longer cached by then. failCallBack runs on an error reply, and screenloading is
    /// passed through to the connection.
    /// </summary>
    public void AssistantGeneralSaveSlot(int id, List<int> assistant_general_ids, Action sucCallback = null, Action failCallBack = null, bool screenloading = true)
    {
        Dictionary<string, string> parmas = new Dictionary<string, string>();
        //拼接字符创
        string assistant_general_ids_str = string.Empty;
        for (int i = 0; i < assistant_general_ids.Count; i ++ )
        {
            if (i == assistant_general_ids.Count - 1)
            {
                assistant_general_ids_str += assistant_general_ids[i];
            }
            else
            {
                assistant_general_ids_str += assistant_general_ids[i] + ",";
            } 
        }
        parmas.Add("assistant_general_ids", assistant_general_ids_str );
        DServerConnection.instance.Post<AssistantGeneralVO>( "cities/" + CityProxy.GetInstance().City.id + "/generals/" + id + "/save_slot", parmas, delegate(AssistantGeneralVO slot)
        {
            generals[id].assistantGeneralList = slot.slot;
            if (sucCallback != null)
            {
                sucCallback();
            }
        }, delegate(ErrorVO vo) 
        {
            if (failCallBack != null)
            {
                failCallBack();
            }
        }, screenloading, true);
    }

    /// <summary>
    /// The removed assistant's id is read before the request, because the reply replaces the whole
    /// list. This needs id cached and slotid in range. On success the assistant's arena and defense
    /// flags are cleared. Nothing happens, not even the callback, if the owner has left the cache
    /// meanwhile.
    /// </summary>
    public void AssistantGeneralSlotRemove(int id, int slotid, Action callback = null)
    {
        Dictionary<string, string> parmas = new Dictionary<string, string>();
        parmas.Add("index", string.Empty + slotid);
        int assistantgeneralId = GetGeneralById(id).assistantGeneralList[slotid];
        DServerConnection.instance.Post<AssistantGeneralVO>("cities/" + CityProxy.GetInstance().City.id + "/generals/" + id + "/slot_remove", parmas, delegate(AssistantGeneralVO slot)
        {
            if (generals.ContainsKey(id))
            {
                generals[id].assistantGeneralList = slot.slot;
                GeneralVO assistantgeneral = GetGeneralById(assistantgeneralId);
                if (assistantgeneral != null)
                {
                    assistantgeneral.is_arena = false;
                    assistantgeneral.is_defense = false;
                }
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }

    public class AssistantGeneralsVO : BaseVO
    {
        public List<CityDetail.AssistantVO> general_slot;
    }

    /// <summary>
    /// Read from the manifest's boolean switch on every access rather than cached.
    /// </summary>
    public bool IsAssistantSwitch
    {
        get
        {
            return ManifestProxy.GetBooleanSwitch("general", "assistant_general");
        }
    }
}
