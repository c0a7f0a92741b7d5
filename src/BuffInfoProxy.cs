/*
 * Keeps the player's buff list for display: troop training, build queue, safety, dragon skin
 * boosts and resource boosts, each with the names of manifest items that grant it. InitBoost
 * builds the entries with fixed display indices, and UpdateBoosts copies end times from the
 * player's boost map and sorts active entries ahead of inactive ones. UpdateJobs is the periodic
 * tick: it recomputes remaining time, expires safety, tracks dragon skin boosts and sends
 * notifications. The lazily created singleton holds the shared state in buffs, isUpdate and
 * isSafty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Patterns;
using PrivetorUtilities;

public class BuffInfoProxy : Proxy
{
		public new const string NAME = "buffinfProxy";
		private List<BuffInfoVO> buffs;
		private List<BuffInfoVO> timeBoosts;
		/// <summary>
		/// Maps a buff type to its image name and is also used as the image lookup for resource
		/// categories, so every entry in resourceBoostOrder needs a key here.
		/// </summary>
		private Dictionary<string,string> buffImg;
		/// <summary>
		/// Display order of fixed and resource buffs; the first two entries are built separately,
		/// and GetResourceCategories starts at position 2.
		/// </summary>
		private List<string> resourceBoostOrder;
		public bool isUpdate = false;
		/// <summary>
		/// Set once a safety boost has been seen; until then UpdateJobs re-runs UpdateBoosts on
		/// every tick.
		/// </summary>
		private bool isSafty = false;
		private static BuffInfoProxy instance;
		private bool hasBootsBuff = false;

		/// <summary>
		/// Creates the proxy on first read; the setter lets another instance replace it.
		/// </summary>
		public static BuffInfoProxy Instance{
			get {
				if (instance == null) {
					instance = new BuffInfoProxy();
				}
				return instance;
			}
			set{ instance = value;}
		}

		private BuffInfoProxy ():base("buffinfProxy"){
				this.buffImg = new Dictionary<string, string> ();
				buffImg.Add ("troop_train", "trainningqueue");
				buffImg.Add ("build_queue", "buildqueue");
				buffImg.Add ("safety", "ceasefiretreaty");
				buffImg.Add ("attack", "dragonhearts");
				buffImg.Add ("defense", "glowingshields");
				buffImg.Add ("food", "atlagenharvestnanosday");
				buffImg.Add ("wood", "dryadforestnanosday");
				buffImg.Add ("ore", "epeoradmetalsnanosday");
				buffImg.Add ("stone", "oreadstonenanosday");
				buffImg.Add ("gold", "doubletaxdaydeclaration");
				buffImg.Add ("dragon_attack", "crimsonbull");
				buffImg.Add ("dragon_defense", "purplebones");
				buffImg.Add ("population", "nomadicrecruitsday");
				buffImg.Add ("water", "pearlsday");
				buffImg.Add ("nightshade", "seedsday");
				buffImg.Add ("earth", "geodesday");
				buffImg.Add ("fire", "brimstoneday");

				this.resourceBoostOrder = new List<string>();
				this.resourceBoostOrder.Add("troop_train");
				this.resourceBoostOrder.Add("build_queue");
				this.resourceBoostOrder.Add("attack");
				this.resourceBoostOrder.Add("defense");
				this.resourceBoostOrder.Add("food");
				this.resourceBoostOrder.Add("wood");
				this.resourceBoostOrder.Add("ore");
				this.resourceBoostOrder.Add("stone");
				this.resourceBoostOrder.Add("gold");
				this.resourceBoostOrder.Add("dragon_attack");
				this.resourceBoostOrder.Add("dragon_defense");
				this.resourceBoostOrder.Add("population");
				this.resourceBoostOrder.Add("water");
				this.resourceBoostOrder.Add("nightshade");
				this.resourceBoostOrder.Add("earth");
				this.resourceBoostOrder.Add("fire");
		}

		public void  ReSetBoost()
		{
			this.InitBoost ();
		}

		/// <summary>
		/// Indices 0, 1 and 2 are fixed for troop training, build queue and safety, even on an Es
		/// server where the first two are skipped. Index is passed by reference so resource
		/// categories number on from the last skin boost entry.
		/// </summary>
		private void InitBoost(){
			hasBootsBuff = false;
			if (this.buffs == null) {
				this.buffs = new List<BuffInfoVO> ();
			}
			this.buffs.Clear ();
			if (!ApplicationVO.IsEsServer ()) {
				this.buffs.Add (GetTroopTrainCategory (0));
			}
			if (!ApplicationVO.IsEsServer ()) {
				this.buffs.Add (GetBuildTrainCategory (1));
			}
			this.buffs.Add (GetSafeCategory (2));

			int index = 3;
			List<BuffInfoVO> bootsCategory = GetBootsCategorys(ref index);
			if (bootsCategory.Count > 0) {
				hasBootsBuff = true;
				this.buffs.AddRange (bootsCategory);
			}

			this.buffs.AddRange (GetResourceCategories(index));

			for (int m = 0; m < this.buffs.Count; ++m) {
				// Title and description come from localization keys such as "buff-safety" and
				// "buff-safety-desc".
				this.buffs [m].desc = DI18n.T ("buff-" + this.buffs [m].type + "-desc");
				this.buffs [m].title = DI18n.T ("buff-" + this.buffs [m].type);
			}
		}


		public bool HasBootsBuff{
			get{ return hasBootsBuff;}
		}

		/// <summary>
		/// True as soon as any target and activity pair has at least one skin boost item in the
		/// manifest.
		/// </summary>
		public bool HasNewBootsBuff(){
			for (int i = 0; i < MapConstants.BuffTargets.Length; i++) {
				for (int j = 0; j < MapConstants.BuffActivities.Length; j++) {

					Dictionary<string, ItemManifestVO> bootsItems =  ItemsManifestProxy.itemsManifestVO.GetItemsByTypeTargetSkin ("Items::Types::SkinBoost", MapConstants.BuffTargets [i], MapConstants.BuffActivities [j]);
					if (bootsItems.Count > 0) {
						return true;
					}
				}
			}
				
			return false;
		}

		/// <summary>
		/// Adds one entry per target and activity pair that has skin boost items or an existing
		/// player boost under the tag "e.&lt;target&gt;.&lt;activity&gt;". Each added entry takes
		/// the current index and increments it; for example, starting at 3 with two entries added,
		/// index ends at 5.
		/// </summary>
		private List<BuffInfoVO> GetBootsCategorys(ref int index){
			List<BuffInfoVO> returnResult = new List<BuffInfoVO>();
		
			for (int dragonIndex = 0; dragonIndex < MapConstants.BuffTargets.Length; dragonIndex++) {
				for (int action = 0; action < MapConstants.BuffActivities.Length; action++) {
					List<string> itemTitles = new List<string> ();
					Dictionary<string, ItemManifestVO> bootsItems =  ItemsManifestProxy.itemsManifestVO.GetItemsByTypeTargetSkin ("Items::Types::SkinBoost", MapConstants.BuffTargets [dragonIndex], MapConstants.BuffActivities [action]);
					foreach (KeyValuePair<string, ItemManifestVO> kv in bootsItems) {
						var item = kv.Value;
						itemTitles.Add (item.name);
					}

					string staticInfoTag = "e."+MapConstants.BuffTargets [dragonIndex]+"."+MapConstants.BuffActivities [action];
					if (itemTitles.Count > 0 || PlayerProxy.Instance.PlayerVO.boosts.ContainsKey(staticInfoTag)){
						// The image name is the activity name followed by "skin".
						returnResult.Add (new BuffInfoVO (staticInfoTag , MapConstants.BuffActivities [action]+"skin" , itemTitles, index, 0));
						index++;
					}
				}
			}
			return returnResult;
		}

		private BuffInfoVO GetTroopTrainCategory(int index) {
			List<string> itemTitles = new List<string> ();

			Dictionary<string, ItemManifestVO> trainTimers = ItemsManifestProxy.itemsManifestVO.GetItemsByType ("Items::Types::TroopTrain", true);
			foreach (KeyValuePair<string, ItemManifestVO> kv in trainTimers){
				var item = kv.Value;
				itemTitles.Add (item.name);
			}

			return new BuffInfoVO ("troop_train", this.buffImg ["troop_train"], itemTitles, index, 0);
		}

		private BuffInfoVO GetBuildTrainCategory(int index) {
			List<string> itemTitles = new List<string> ();

			Dictionary<string, ItemManifestVO> buildTimers =  ItemsManifestProxy.itemsManifestVO.GetItemsByType ("Items::Types::BuildTrain", true);
			foreach (KeyValuePair<string, ItemManifestVO> kv in buildTimers){
				var item = kv.Value;
				itemTitles.Add (item.name);
			}

			return new BuffInfoVO ( "build_queue", this.buffImg ["build_queue"], itemTitles, index, 0);
		}

		private BuffInfoVO GetSafeCategory(int index) {
			List<string> itemTitles = new List<string> ();

			Dictionary<string, ItemManifestVO> safetyBoosts =  ItemsManifestProxy.itemsManifestVO.GetItemsByType ("Items::Types::SafetyBoost", true);
			foreach (KeyValuePair<string, ItemManifestVO> kv in safetyBoosts){
				var item = kv.Value;
				itemTitles.Add (item.name);
			}
			
			return new BuffInfoVO ("safety", this.buffImg ["safety"], itemTitles, index, 0);
		}

	
		/// <summary>
		/// Entries are numbered index + (i - 2), so with index 5 the entry at filtered position 2
		/// gets 5, the next gets 6, and so on.
		/// </summary>
		private IEnumerable<BuffInfoVO> GetResourceCategories(int index){

			List<BuffInfoVO> resultBuffInfoVO = new List<BuffInfoVO>();

			Dictionary<string , string> buffDic = BuffConstants.DRAGON_BUFFS;
			DragonProxy dragonProxy = base.Facade.RetrieveProxy ("DragonProxy") as DragonProxy;
			// Drops dragon buffs whose dragon is locked. The filtered list is kept local, so the
			// field keeps every entry for later calls.
			List<string> boostOrder = this.resourceBoostOrder.FindAll(
				(string vo) => {
					if (buffDic.ContainsKey(vo)){
					string dragon = buffDic[vo];
					if (dragonProxy.IsDragonUnlocked(dragon) == false){
						return false;
					}
				}	
				return true;
			});
			for (int i = 2; i < boostOrder.Count; i++) {
				string boostItem = boostOrder [i];
				List<string> itemTitles = new List<string> ();

				Dictionary<string, ItemManifestVO> boosts = ItemsManifestProxy.itemsManifestVO.GetItemsByTypeAndTarget ("Items::Types::ResourceBoost", boostItem);
				foreach (KeyValuePair<string, ItemManifestVO> kv in boosts) {
					var item = kv.Value;
					itemTitles.Add (item.name);
				}
				resultBuffInfoVO.Add(new BuffInfoVO (boostItem, this.buffImg [boostItem], itemTitles, index + (i - 2), 0));
			}

			return resultBuffInfoVO;
		}

		/// <summary>
		/// Compares the DragonKeep building level with the GreatDragon level required by the first
		/// item; with no requirements the expected level is 0 and the buff is clickable. For
		/// example, a required level of 5 with a keep at level 3 makes it unclickable and fills in
		/// a localized message containing 5.
		/// </summary>
		public void UpdateDragonBuff(BuffInfoVO buff){
			if (buff.subItems != null && buff.subItems.Count > 0) {
				ShopItemVO itemVO = ItemProxy.getInstance ().GetShopItemByName (buff.subItems [0], string.Empty, false);
				int dragonLevel = CityProxy.GetInstance().City.GetBuildingByType("DragonKeep").level;
				int expectLevel = itemVO.requirements == null ? 0 : (itemVO.requirements.dragon_levels.ContainsKey ("GreatDragon") ? itemVO.requirements.dragon_levels["GreatDragon"] : 0);
				if (dragonLevel >= expectLevel) {
					buff.canClick = true;	
					buff.dragonBuffLevelDesc = string.Empty;
				} else {
					buff.canClick = false;
					Dictionary<string,object> p = new Dictionary<string, object> ();
					p.Add ("dragon_level", expectLevel);
					buff.dragonBuffLevelDesc = DI18n.T ("dialogs.buff.dragonbufflevel",p);
				}
			}				
		}

		/// <summary>
		/// Boost map values are end times: buffTime is the end time minus the current server time.
		/// Entries without a boost get 0 for both.
		/// </summary>
		public void UpdateBoosts()
		{
			if (this.buffs == null) {
				this.InitBoost ();
			}
			Dictionary<string,long> boosts = PlayerProxy.Instance.PlayerVO.boosts;

			int boostNum = 0;
		
			for (int m = 0; m < this.buffs.Count; ++m) {
				if (boosts.ContainsKey (this.buffs [m].type)) {
					if (this.buffs [m].type == "safety") {
						this.isSafty = true;
					}

					this.buffs [m].duration = boosts [this.buffs [m].type];
					this.buffs [m].buffTime = this.buffs [m].duration - ApplicationVO.CurrentServerTime;
					boostNum++;
				} else {
					this.buffs [m].duration = 0;
					this.buffs [m].buffTime = 0;
				}
			}
			// Sorting by descending duration moves the boostNum active entries to the front. The
			// two range sorts then order each group by index; for example, with 3 active buffs,
			// positions 0 to 2 and 3 onward are each in index order.
			this.buffs.Sort (new BuffCompareByTime());
			this.buffs.Sort (0, boostNum, new BuffComparerByIndex ());
			this.buffs.Sort (boostNum, this.buffs.Count - boostNum, new BuffComparerByIndex ());

			this.isUpdate = true;
		}

		/// <summary>
		/// Time is the current time that each duration is measured against.
		/// </summary>
		public void UpdateJobs(int time)
		{

			if (this.buffs == null) {
				this.InitBoost ();
			}

			if (!this.isSafty) {
				// recheck for the deleted buffs
				this.UpdateBoosts ();
			}

			bool flag = false;
			for (int i = 0; i < this.buffs.Count; ++i) {

				// The flag depends on the remaining time from before this tick, so a buff that
				// runs out now still reports the bar as active once.
				if (this.buffs [i].buffTime > 0) {
					flag = true;
					this.buffs [i].buffTime = this.buffs [i].duration - time;
				} else {
					this.buffs [i].buffTime = 0;
					// A safety buff that has an end time but no time left has just expired: the
					// beginner notice is hidden and the boost is removed from the player. Setting
					// duration to 0 makes this happen only once.
					if (this.buffs [i].duration > 0 && this.buffs [i].type == "safety") {
						SendNotification ("hide_fe_beginner");
						PlayerProxy.Instance.PlayerVO.boosts.Remove(this.buffs[i].type);
						this.buffs [i].duration = 0;
					}
				}
			}
			UpdateTimeBoosts();
			base.SendNotification ("update_chrome_buff_bar", flag);
			base.SendNotification ("buffjobupdate", this.isUpdate);
		}

		/// <summary>
		/// Returns the safety buff's remaining time, or 0 if there is none. The buffs list must
		/// already be built by GetBoosts, UpdateBoosts or UpdateJobs.
		/// </summary>
		public long GetProtectionDuration()
		{
			long duration = 0;
			for (int i = 0; i < this.buffs.Count; ++i) {
				
				if (this.buffs [i].type == "safety") {
					duration = this.buffs [i].buffTime;
					break;
				}
			}
			return duration;
		}

		/// <summary>
		/// Builds the list and fills in times on first use. It returns the proxy's own list, so
		/// callers see later updates and re-sorts.
		/// </summary>
		public List<BuffInfoVO> GetBoosts()
		{
			if (this.buffs == null) {
				this.InitBoost ();
			}

			if (!this.isUpdate) {
				this.UpdateBoosts ();
			}

			return this.buffs;
		}

		/// <summary>
		/// Returns the first buff of that type, or null if none matches.
		/// </summary>
		public BuffInfoVO FindBuff(string type){
			return this.GetBoosts().Find(delegate(BuffInfoVO vo) {
				
				return vo.type == type;
			});
		}
		
		/// <summary>
		/// Mirrors player boosts whose key starts with "&lt;dragon in lowercase&gt;_skin_" into
		/// timeBoosts, matching on title. Each new key sends an equip notification, and each key
		/// that is no longer present sends an unequip notification.
		/// </summary>
		private void UpdateTimeBoosts()
		{
			if (this.timeBoosts == null) {
				this.timeBoosts = new List<BuffInfoVO> ();
			}
			
			var boosts = PlayerProxy.Instance.PlayerVO.boosts;
			var timeBoostsItems = new Dictionary<string,long> ();
			foreach (var item in DragonConstants.DRAGONS){
				var prefix = item.ToLower()+"_skin_";
				foreach (var boostKV in boosts) {
					if(boostKV.Key.StartsWith (prefix)){
						timeBoostsItems.Add(boostKV.Key,boostKV.Value);
					}
				}
			}
			
			
			foreach (KeyValuePair<string,long> boost in timeBoostsItems) {
				BuffInfoVO vo = timeBoosts.Find(delegate (BuffInfoVO timeBoost) {
					return timeBoost.title == boost.Key;
				});
				if (vo == null){
					BuffInfoVO newVo = new BuffInfoVO (boost.Key,string.Empty,null , 0 , boost.Value);
					newVo.title = boost.Key;
					this.timeBoosts.Add (newVo);
					SendNotification("dragon_skin_equip",boost.Key);
				}
			}
			
			List<BuffInfoVO> needRemove = new List<BuffInfoVO> ();
			foreach (var item in timeBoosts) {
				if (!timeBoostsItems.ContainsKey (item.title)){
					needRemove.Add(item);
					SendNotification("dragon_skin_unequip",item.title);
				}
			}
			// Removal happens after the loop because removing from timeBoosts while iterating over
			// it would throw.
			foreach (var item in needRemove) {
				timeBoosts.Remove (item);
			}
			needRemove.Clear ();
		}
}

/// <summary>
/// Orders by duration, largest first, so entries with an end time come before those with 0.
/// </summary>
public class BuffCompareByTime : IComparer<BuffInfoVO>{
		public BuffCompareByTime(){}
		
		public int Compare(BuffInfoVO buffA, BuffInfoVO buffB){
			if (buffA.duration > buffB.duration) {
				return -1;
			}else if (buffA.duration == buffB.duration) {
				return 0;
			}
			return 1;
		}
}

/// <summary>
/// Orders by display index, lowest first.
/// </summary>
public class BuffComparerByIndex : IComparer<BuffInfoVO>{
		public BuffComparerByIndex(){}
		
		public int Compare(BuffInfoVO buffA, BuffInfoVO buffB){
			if (buffA.index > buffB.index) {
				return 1;
			}else if (buffA.index < buffB.index) {
				return -1;
			}
			return 0;
		}
}
