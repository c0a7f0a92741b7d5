// Stand-in for the game server (not the real server): the answers to the dragon jobs. It keeps the
// one player's dragon state (experience, levels, food, skills, forms, training caves, the arena and
// the Basilica's souls), adds the dragons' part to the start's answers (the manifest's tables, the
// dragon items, the post-login data, the city's dragons) and answers the dragon keep (food,
// feeding, level-up, skills, growth form, armour), the egg's hatching, the training caves, the
// dragon arena, a new realm's battle skills and wall formation, and the soul socket module with the
// little data the client reads. Refusals come back the way the client reads them: "success": false where the
// reply has it, an HTTP error elsewhere, an empty socket reply for the souls. Rubies, the
// player's experience and the city's resources are the city's (CityRoutes.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ProtoBuf;

namespace StandInServer
{
	public partial class GameServer
	{
		// The socket module of the souls and its function codes (the client's proto_df).
		public const int FC_SOUL = 4;
		public const int SOUL_INFO = 0;
		public const int SOUL_UPGRADE = 2;
		public const int SOUL_AUTO_UPGRADE = 4;
		public const int SOUL_SWAP_SLOT = 6;
		public const int SOUL_REMOVE_SLOT = 8;

		// Dragon ids 1..10, as the client's DragonConstants.DRAGON_IDS.
		public static readonly string[] DragonTypes = { null, "GreatDragon", "WaterDragon", "NightshadeDragon", "EarthDragon", "FireDragon", "ToxicDragon", "FrostDragon", "DarkDragon", "SilverDragon", "VoidDragon" };

		// The dragons' top level (the client takes it from the level table served, and lays out
		// skills up to level 100); their arena skills past the first open at these levels.
		public const int DRAGON_MAX_LEVEL = 100;
		public static readonly int[] PVP_SKILL_LEVELS = { 21, 31, 41 };
		// Every third level is reached with an upgrade and this item, not by feeding; the keep's
		// feed counts the food up to the next such level.
		public const int GATE_EVERY = 3;
		public const string DRAGON_UPGRADE_ITEM = "DragonHeart";
		// The water dragon's egg, which hatches it.
		public const string WATER_DRAGON_EGG = "WaterDragonEgg";
		public const int SKILL_MAX_LEVEL = 10;
		// The book that raises a dragon's skills, the experience of one (a level's worth) and its
		// price in rubies.
		public const string SKILL_BOOK = "DragonSkillUpgrade";
		public const int SKILL_BOOK_EXP = 100, SKILL_BOOK_PRICE = 30;
		// The item that changes a dragon's growth form, from this level on, and its price in rubies.
		public const string TRANSFORM_ITEM = "DragonTransform";
		public const int TRANSFORM_LEVEL = 4, TRANSFORM_PRICE = 50;
		// The keep's other common skills (the client's DARGON_SKILLS): name, the boost it runs, the
		// one dragon that has it (null: every dragon, each its own boost, after its type's prefix),
		// the dragon level that opens it and its price in rubies. One runs COMMON_SKILL_SECONDS.
		public static readonly object[][] COMMON_SKILLS = {
			new object[] { "CrimsonBull", "dragon_attack", null, 2, 20 },
			new object[] { "PurpleBones", "dragon_defense", null, 10, 20 },
			new object[] { "NomadicRecruitsDay", "population", "GreatDragon", 8, 30 },
			new object[] { "ArmisticeAgreement", "safety", "WaterDragon", 2, 30 },
		};
		public const int COMMON_SKILL_SECONDS = 300;
		public const int CAVE_FREE_PLAYS = 5;
		public const string ARENA_PRIZE = "BeginnerChestOne";
		// The skill experience a fight gives each dragon that fought (two fights a level).
		public const int ARENA_SKILL_EXP = 50;
		// The rubies a further fight takes once the day's free fights are fought.
		public const int ARENA_FIGHT_PRICE = 60;

		// One lock for the whole dragon state; the routes run on the thread pool.
		readonly object m_Dragons = new object();

		// dragon id -> experience within its level / level (1: an egg); food id -> held / bought
		// today (none yet of either food); dragon id -> skill levels by position (0: locked). The great dragon has
		// grown to level 8 (what the arena takes), short of its next, gated level; the water dragon
		// is an egg.
		public readonly Dictionary<int, int> DragonExp = new Dictionary<int, int> { { 1, 600 }, { 2, 0 } };
		public readonly Dictionary<int, int> DragonLevel = new Dictionary<int, int> { { 1, 8 }, { 2, 1 } };
		public readonly Dictionary<int, int> DragonFeed = new Dictionary<int, int> { { 1, 20 }, { 2, 2 } };
		public readonly Dictionary<int, int> DragonFeedBoughtTime = new Dictionary<int, int> { { 1, 0 }, { 2, 0 } };
		public readonly Dictionary<int, int[]> DragonSkills = new Dictionary<int, int[]> { { 1, new[] { 1, 0, 0, 0 } } };
		public readonly Dictionary<int, int[]> DragonSkillExp = new Dictionary<int, int[]> { { 1, new int[4] } };
		// dragon id -> the growth form the player chose (else its level's).
		public readonly Dictionary<int, int> DragonForms = new Dictionary<int, int>();
		// dragon id -> the name the player gave it with the rename item (PlayerRoutes.cs; else its type).
		public readonly Dictionary<int, string> DragonNames = new Dictionary<int, string>();
		// A training lasts a few seconds.
		public const int CAVE_TRAIN_SECONDS = 3;
		public string DragonFormation = "1,,,,,";
		// A new realm's features (the client's NEW_DRAGON_SKILL): each dragon's battle skills (the
		// skill levels above, by position) and the wall's dragon formation, its slots by dragon type;
		// and (SEPARATE_POWER_FROM_PLAYER_LEVEL) experience apart from might, a battle report's details.
		public const int NEW_DRAGON_SKILL = 6, SEPARATE_POWER_FROM_PLAYER_LEVEL = 1, LAST_FEATURE = 12;
		public const int BATTLE_SKILLS = 2;
		public readonly List<string> WallFormation = new List<string> { "GreatDragon", string.Empty, string.Empty };

		// The foods: id, name, experience a food, and the price from each purchase of the day on
		// ("1-10:5-40": 10 rubies from the first, 40 from the fifth).
		static readonly object[][] DragonFoods = { new object[] { 1, "Meat", 10, "1-10:5-40" }, new object[] { 2, "Fish", 100, "1-20" } };
		// The five training caves (the first open, the others opened by level, in the store or for
		// rubies) and the arena with its opponents.
		public readonly List<Dictionary<string, object>> DragonCaves = new List<Dictionary<string, object>>();
		public readonly Dictionary<string, object> DragonArena = new Dictionary<string, object>();
		public readonly List<Dictionary<string, object>> DragonArenaEnemies = new List<Dictionary<string, object>>();

		// The souls: slot -> soul, soul -> held, and the pieces. A soul is its type << 16 | level.
		public readonly Dictionary<uint, uint> SoulSlots = new Dictionary<uint, uint> { { 0, 1 } };
		public readonly Dictionary<uint, long> SoulWare = new Dictionary<uint, long> { { 1, 6 }, { 1 << 16 | 1, 1 } };
		public uint SoulPieces = 10;

		partial void AddDragonRoutes()
		{
			// Cave 2 opens at level 10 (which the player has), cave 3 at level 40, cave 4 is bought
			// in the store, cave 5 opens for 50 rubies.
			object[] unlocks = { null, "level", 10, "level", 40, "ruby_purchase", 0, "ruby", 50 };
			for (int id = 1; id <= 5; id++) {
				string category = id == 1 ? string.Empty : (string)unlocks[2 * id - 3];
				int number = id == 1 ? 0 : (int)unlocks[2 * id - 2];
				DragonCaves.Add(new Dictionary<string, object> {
					{ "cave_id", id }, { "cave_status", id == 1 || category == "level" && number <= PLAYER_LEVEL ? 1 : 0 }, { "play_count", 0 }, { "dragon", string.Empty },
					{ "gain_exp", 0 }, { "transform", 0 }, { "gain_res", new Dictionary<string, object> { { "name", "food" }, { "count", 1000 * id } } },
					{ "unlock_category", category }, { "unlock_number", number },
				});
			}
			int now = Now();
			DragonArena["id"] = 1;
			DragonArena["end_at"] = now + 7 * 24 * 3600;
			DragonArena["title"] = "Dragon Arena";
			DragonArena["desc"] = "Three fights a day";
			DragonArena["best_rewards"] = new Dictionary<string, int> { { ARENA_PRIZE, 1 } };
			DragonArena["times"] = 3;
			// The player has fought once, and lost: last of four (his rank is his points' place,
			// ArenaRankRows).
			DragonArena["fight_info"] = new Dictionary<string, int> { { "win", 0 }, { "lose", 1 }, { "left_time", 3 } };
			DragonArena["point"] = 1;
			DragonArena["chain"] = 0;
			DragonArena["win_streak"] = 0;
			string[] names = { "Ilsa", "Borin", "Maro" };
			for (int i = 0; i < names.Length; i++)
				DragonArenaEnemies.Add(new Dictionary<string, object> {
					{ "name", names[i] }, { "alliance_name", string.Empty },
					{ "dragon_arrange", new[] { 1, i + 2, 0, 0, 0, 0 } },
					{ "dragon_level", new Dictionary<string, int> { { "1", 2 + 2 * i }, { (i + 2).ToString(), 1 + 2 * i } } },
				});

			// The water dragon's resource, which the city gathers once the dragon is open.
			lock (City.Lock) City.Resources["water"] = 1000;
			// The capital's dragons are this part's: the sign-in and the city carry them, the data
			// after sign-in the dragons' experience, levels, food and skills.
			foreach (string path in new[] { "api/login", "api/cities/" + CAPITAL_ID + ".json" }) {
				HttpHandler inner;
				if (Routes.TryGetValue(path, out inner)) Routes[path] = request => WithDragons(inner(request));
			}
			PostLoginParts.Add(DragonPostLogin);
			ManifestParts.Add(DragonManifest);
			ItemsParts.Add(DragonItems);
			// The player holds five upgrade items, the water dragon's egg, two skill books and the growth
			// form's item (the commerce routes keep the items).
			PlayerItems[DRAGON_UPGRADE_ITEM] = 5;
			PlayerItems[WATER_DRAGON_EGG] = 1;
			PlayerItems[SKILL_BOOK] = 2;
			PlayerItems[TRANSFORM_ITEM] = 1;
			Routes["api/player_items/" + WATER_DRAGON_EGG + ".json"] = HatchEgg;
			Routes["api/player_items/" + TRANSFORM_ITEM + ".json"] = ChangeForm;
			foreach (object[] skill in COMMON_SKILLS) Routes["api/player_items/" + skill[0] + ".json"] = request => request.Method == "DELETE" ? UseCommonSkill(request, skill, false) : Refused("no such request");
			Routes["api/dragon/buy_feed/*"] = BuyFeed;
			Routes["api/dragon/feed/*"] = Feed;
			Routes["api/dragon/upgrade/*"] = UpgradeDragon;
			Routes["api/dragon_arenas/add_dragon_skill_exp.json"] = AddSkillExp;
			Routes["api/dragon/dragon_skill_unlock/*"] = UnlockBattleSkill;
			Routes["api/dragon_arenas/dragon_skill_upgrade"] = UpgradeBattleSkill;
			Routes["api/dragon_formation.json"] = WallDragons;
			// Armour requests share the cities/ prefix with the city's own routes, which keep the rest.
			HttpHandler cities;
			Routes.TryGetValue("api/cities/*", out cities);
			Routes["api/cities/*"] = request => request.Path.Contains("/armors") ? DragonArmors(request)
				: cities != null ? cities(request) : Reply.Error(404, "no route for " + request.Path);
			Routes["api/manifest/set_armors.json"] = request => Reply.Json(new object[0]);
			Routes["api/dragon_train/info"] = request => { lock (m_Dragons) return Reply.Json(QuestInfo()); };
			Routes["api/dragon_train/play"] = PlayCave;
			Routes["api/dragon_train/unlock_cave"] = UnlockCave;
			Routes["api/dragon_train/claim"] = ClaimCave;
			Routes["api/dragon_arenas.json"] = request => { lock (m_Dragons) return DragonResult(new Dictionary<string, object> { { "arena_list", ArenaList() }, { "dragon_disabled", new int[0] } }); };
			Routes["api/dragon_arenas/change_formation.json"] = ChangeArenaFormation;
			Routes["api/dragon_arenas/battle.json"] = ArenaBattle;
			Routes["api/dragon_arenas/*"] = ArenaById;

			ProtobufRoutes[Key(FC_SOUL, SOUL_INFO)] = (session, frame) => { lock (m_Dragons) session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(SoulInfo())); };
			ProtobufRoutes[Key(FC_SOUL, SOUL_UPGRADE)] = UpgradeSoul;
			ProtobufRoutes[Key(FC_SOUL, SOUL_AUTO_UPGRADE)] = AutoUpgradeSoul;
			ProtobufRoutes[Key(FC_SOUL, SOUL_SWAP_SLOT)] = SwapSlotSoul;
			ProtobufRoutes[Key(FC_SOUL, SOUL_REMOVE_SLOT)] = RemoveSlotSoul;
		}

		// The sign-in's capital and the city, with the player's dragons.
		Reply WithDragons(Reply reply)
		{
			if (reply.Status != 200) return reply;
			JObject body = JObject.Parse(Encoding.UTF8.GetString(reply.Body));
			JObject city = (body["capital"] ?? body["city"]) as JObject;
			lock (m_Dragons) if (city != null) city["all_dragons"] = JToken.FromObject(CityDragons());
			return new Reply { Status = reply.Status, ContentType = reply.ContentType, Body = Encoding.UTF8.GetBytes(body.ToString(Formatting.None)) };
		}

		void DragonPostLogin(Dictionary<string, object> result)
		{
			lock (m_Dragons) {
				result["dragon_exp"] = new Dictionary<int, int>(DragonExp);
				result["dragon_level"] = new Dictionary<int, int>(DragonLevel);
				result["dragon_feed"] = new Dictionary<int, int>(DragonFeed);
				result["dragon_feed_bought_time"] = new Dictionary<int, int>(DragonFeedBoughtTime);
				result["dragon_skills"] = DragonSkills.ToDictionary(kv => kv.Key, kv => (int[])kv.Value.Clone());
				result["skill_exp"] = DragonSkillExp.ToDictionary(kv => kv.Key, kv => (int[])kv.Value.Clone());
			}
		}

		// The dragons' part of the manifest: the foods, the levels of each dragon (what a level
		// gives, the experience it takes, the item of a gated level), the keeps, which dragons and
		// eggs are open, the skills' values and the training caves' costs.
		void DragonManifest(ManifestReply manifest)
		{
			manifest.dragon_feeds = "id,min_level,max_level,exp,times_price,name,buyable\n"
				+ string.Concat(DragonFoods.Select(f => f[0] + ",1," + DRAGON_MAX_LEVEL + "," + f[2] + "," + f[3] + "," + f[1] + ",true\n"));
			StringBuilder levels = new StringBuilder("id,level,item,total_exp,life,melee,ranged,defense,range,speed,load,might,dragon_id,transform,upkeep\n");
			for (int dragon = 1; dragon < DragonTypes.Length; dragon++)
				for (int level = 1; level <= DRAGON_MAX_LEVEL; level++)
					levels.Append(string.Join(",", (dragon - 1) * DRAGON_MAX_LEVEL + level, level, FedLevel(level) ? string.Empty : DRAGON_UPGRADE_ITEM,
						LevelNeed(level), 100 * level, 10 * level, 10 * level, 10 * level, 1, 10, 10 * level, 100 * level, dragon, DragonForm(level), 1)).Append('\n');
			manifest.dragon_levels = levels.ToString();
			manifest.dragon_train = new ManifestDragonTrain { unlock_cave2_level = 10, unlock_cave3_level = 40, unlock_cave5_resource_type = "ruby", unlock_cave5_resource_number = 50, dragon_train_times = CAVE_FREE_PLAYS };
			for (int level = 1; level <= DRAGON_MAX_LEVEL; level++) manifest.dragon_train.dragon_train_consume.Add(TrainConsume(level));
			// The keeps: each city has them and nobody builds them.
			foreach (string keep in new[] { "DragonKeep", "WaterDragonKeep" }) manifest.buildings.Add(ManifestBuilding(keep, "city", false, 1));
			manifest.switchs.Add(DragonSwitch("dragons", "GreatDragon", "WaterDragon"));
			// Every feature of the client's ApplicationVO.EFeatureID (1 to 12) is on on a new realm.
			for (int feature = SEPARATE_POWER_FROM_PLAYER_LEVEL; feature <= LAST_FEATURE; feature++)
				manifest.feature_flag.Add(new ManifestFeature { feature_id = feature, enable = OnNewRealm() });
			BattleSkillTables(manifest);
			manifest.switchs.Add(DragonSwitch("obtain_dragon_egg", "WaterDragon"));
			for (int dragon = 1; dragon < DragonTypes.Length; dragon++) {
				ManifestDragonSkill skill = new ManifestDragonSkill();
				for (int level = 1; level <= SKILL_MAX_LEVEL; level++) skill.dragon.Add(new ManifestSkillValue { value = level, item_num = 1, base_value = 10 * level, add_might = 5 * level, exp = 100 });
				manifest.dragon_skill_value.dragon_skill_values.Add(skill);
			}
		}

		// The player is on a new realm: one the realm list offers to move to (PlayerRoutes.cs), not
		// the first.
		bool OnNewRealm()
		{
			lock (m_PlayerLock) return m_RealmId != REALM_ID.ToString();
		}

		// The battle skills of each dragon (its map: name and position) and their levels: what a
		// level does, the dragon level it takes (BattleSkillDragonLevel) and the skill book that
		// unlocks or raises it.
		static void BattleSkillTables(ManifestReply manifest)
		{
			StringBuilder map = new StringBuilder("id,dragon,name,type,position\n"), levels = new StringBuilder("id,skill_id,name,level,cd,prop,attribute,percent,rounds,dragon,dragon_level,items\n");
			for (int dragon = 1; dragon < DragonTypes.Length; dragon++)
				for (int position = 1; position <= BATTLE_SKILLS; position++) {
					string name = DragonTypes[dragon] + "Skill" + position;
					map.Append(string.Join(",", (dragon - 1) * BATTLE_SKILLS + position, DragonTypes[dragon], name, "battle", position)).Append('\n');
					for (int level = 1; level <= SKILL_MAX_LEVEL; level++)
						levels.Append(string.Join(",", ((dragon - 1) * BATTLE_SKILLS + position - 1) * SKILL_MAX_LEVEL + level, position, name, level, 2, (level / 10f).ToString(CultureInfo.InvariantCulture), "attack", (level / 100f).ToString(CultureInfo.InvariantCulture), 2,
							DragonTypes[dragon], BattleSkillDragonLevel(position, level), SKILL_BOOK + "*1")).Append('\n');
				}
			manifest.dragon_skills_map = map.ToString();
			manifest.dragon_skill_levels = levels.ToString();
		}

		// The dragon level a battle skill's level stands on: the first skill's, raised above it,
		// from 7; the second's opens at 8.
		static int BattleSkillDragonLevel(int position, int level)
		{
			return level + 5 + position;
		}

		static ManifestSwitch DragonSwitch(string type, params string[] on)
		{
			ManifestSwitch values = new ManifestSwitch { type = type };
			foreach (string key in on) values.values.Add(new ManifestValue { key = key, value_bool = true });
			return values;
		}

		// The dragons' items: the upgrade item of the gated levels, the water dragon's egg, the skill
		// book, the growth form's item and the other common skills.
		static void DragonItems(ItemsManifestDiff diff)
		{
			diff.store.Add(new ManifestItem { name = SKILL_BOOK, icon = SKILL_BOOK.ToLower(), type = "Items::Types::DragonSkillUpgrade", price = SKILL_BOOK_PRICE, player_level = 1, buyable = true, visible = true });
			ManifestItem transform = new ManifestItem { name = TRANSFORM_ITEM, icon = TRANSFORM_ITEM.ToLower(), type = "Items::Types::DragonTransform", price = TRANSFORM_PRICE, player_level = 1, buyable = true, usable = true, visible = true,
				requirements = new ManifestItemRequirements() };
			foreach (string dragon in DragonTypes.Skip(1)) transform.requirements.dragon_levels.Add(new ManifestPair { key = dragon, value = TRANSFORM_LEVEL });
			diff.store.Add(transform);
			diff.store.Add(new ManifestItem { name = DRAGON_UPGRADE_ITEM, icon = DRAGON_UPGRADE_ITEM.ToLower(), type = "Items::Types::DragonUpgrade", player_level = 1, visible = true });
			diff.store.Add(new ManifestItem { name = WATER_DRAGON_EGG, icon = "waterdragonegg", type = "Items::Types::DragonEgg", player_level = 1, usable = true, visible = true,
				ext_args = new ItemArgs { dragon_type = "WaterDragon" } });
			foreach (object[] skill in COMMON_SKILLS) {
				ManifestItem item = new ManifestItem { name = (string)skill[0], icon = ((string)skill[0]).ToLower(), type = "Items::Types::DragonSkill", price = (int)skill[4], player_level = 1, buyable = true, usable = true, visible = true,
					requirements = new ManifestItemRequirements(), ext_args = new ItemArgs { target = (string)skill[1], duration = COMMON_SKILL_SECONDS } };
				foreach (string dragon in DragonTypes.Skip(1).Where(d => skill[2] == null || (string)skill[2] == d)) item.requirements.dragon_levels.Add(new ManifestPair { key = dragon, value = (int)skill[3] });
				diff.store.Add(item);
			}
			// The keep's actions of the player's dragons: each one's breath and roar.
			foreach (string action in new[] { "BreatheFire", "DragonRoar", "SpitWater", "WaterDragonRoar" })
				diff.store.Add(new ManifestItem { name = action, icon = action.ToLower(), type = "Items::Types::DragonAction", price = 10, player_level = 1, buyable = true, usable = true, visible = true });
		}

		// The experience a dragon gains within the level below to reach a level.
		public static int LevelNeed(int level)
		{
			return 100 * (level - 1);
		}

		// The dragon's form at a level: young, grown from the level the growth form's item takes.
		static int DragonForm(int level)
		{
			return level < TRANSFORM_LEVEL ? 0 : 1;
		}

		// A level reached by feeding or training, not by an upgrade with its item.
		static bool FedLevel(int level)
		{
			return level % GATE_EVERY != 0;
		}

		// The dragon takes experience: the levels it reaches by feeding follow, and before a gated
		// level the experience stops at what the level takes.
		void GainExp(int dragon, int exp)
		{
			DragonExp[dragon] += exp;
			while (DragonLevel[dragon] < DRAGON_MAX_LEVEL && DragonExp[dragon] >= LevelNeed(DragonLevel[dragon] + 1)) {
				if (!FedLevel(DragonLevel[dragon] + 1)) {
					DragonExp[dragon] = LevelNeed(DragonLevel[dragon] + 1);
					break;
				}
				DragonExp[dragon] -= LevelNeed(DragonLevel[dragon] + 1);
				DragonLevel[dragon]++;
			}
			OpenPvpSkills(dragon);
		}

		// Off a new realm (where the first two positions are the battle skills), a dragon that has
		// reached a PvP skill's level has that skill (positions 2 to 4) at level 1.
		void OpenPvpSkills(int dragon)
		{
			if (OnNewRealm()) return;
			int[] skills = SkillsOf(dragon);
			for (int i = 0; i < PVP_SKILL_LEVELS.Length; i++)
				if (DragonLevel[dragon] >= PVP_SKILL_LEVELS[i] && skills[i + 1] == 0) skills[i + 1] = 1;
		}

		// The player's dragons as the city lists them, each at home with full life.
		List<Dictionary<string, object>> CityDragons()
		{
			return DragonLevel.OrderBy(kv => kv.Key).Select(kv => new Dictionary<string, object> {
				{ "type", DragonTypes[kv.Key] }, { "level", kv.Value }, { "life", 100 * kv.Value }, { "maximum_life", 100 * kv.Value },
				{ "recovery_rate", 3600 }, { "is_in_city", true }, { "is_in_defense", false }, { "transform", DragonForms.ContainsKey(kv.Key) ? DragonForms[kv.Key] : DragonForm(kv.Value) }, { "name", DragonNames.ContainsKey(kv.Key) ? DragonNames[kv.Key] : DragonTypes[kv.Key] },
				{ "armors", ArmorKinds.ToDictionary(k => k, k => DragonArmorWorn.ContainsKey(WornKey(DragonTypes[kv.Key], k)) ? DragonArmorWorn[WornKey(DragonTypes[kv.Key], k)] : null) },
			}).ToList();
		}

		// A dragon reply answers the player's rubies too (a food bought, a training or cave paid).
		Reply DragonResult(Dictionary<string, object> result, bool success = true)
		{
			result["success"] = success;
			int rubies;
			lock (City.Lock) rubies = City.Rubies;
			return Reply.Json(new Dictionary<string, object> { { "result", result }, { "player_rubies", rubies } });
		}

		static string[] DragonSegments(Request request)
		{
			return request.Path.Split('/');
		}

		static int DragonId(string type)
		{
			return Array.IndexOf(DragonTypes, type);
		}

		// ---- dragon keep: food, feeding, level-up, skills, formation, armour ----

		// One food for the price of the day's next purchase.
		Reply BuyFeed(Request request)
		{
			int food = int.Parse(DragonSegments(request).Last());
			object[] template = DragonFoods.FirstOrDefault(f => (int)f[0] == food);
			lock (m_Dragons) {
				int bought = DragonFeedBoughtTime.ContainsKey(food) ? DragonFeedBoughtTime[food] : 0;
				int price = template == null ? 0 : ((string)template[3]).Split(':').Select(t => t.Split('-').Select(int.Parse).ToArray())
					.Where(t => t[0] <= bought + 1).Select(t => t[1]).LastOrDefault();
				lock (City.Lock) {
					if (template == null || City.Rubies < price) return Reply.Error(422, "not enough rubies");
					City.Rubies -= price;
				}
				DragonFeed[food] = (DragonFeed.ContainsKey(food) ? DragonFeed[food] : 0) + 1;
				DragonFeedBoughtTime[food] = bought + 1;
				return DragonResult(new Dictionary<string, object> {
					{ "dragon_feed", DragonFeed }, { "dragon_feed_bought_time", DragonFeedBoughtTime },
					{ "dragon_feed_price_change", DragonFeed.Keys.ToDictionary(k => k, k => false) },
				});
			}
		}

		// dragon/feed/{dragon}/{food}/{quantity}: the food's experience for each one (and the player
		// one each).
		Reply Feed(Request request)
		{
			string[] s = DragonSegments(request);
			int dragon = int.Parse(s[s.Length - 3]), food = int.Parse(s[s.Length - 2]), quantity = int.Parse(s[s.Length - 1]);
			object[] template = DragonFoods.FirstOrDefault(f => (int)f[0] == food);
			lock (m_Dragons) {
				if (!DragonLevel.ContainsKey(dragon) || DragonLevel[dragon] < 2 || template == null) return Reply.Error(404, "no such dragon or food");
				int held = DragonFeed.ContainsKey(food) ? DragonFeed[food] : 0;
				if (quantity < 1 || held < quantity) return Reply.Error(422, "not enough food");
				DragonFeed[food] = held - quantity;
				GainExp(dragon, (int)template[2] * quantity);
				long playerExp;
				lock (City.Lock) playerExp = City.Exp += quantity;
				return DragonResult(DragonReply(new Dictionary<string, object> { { "dragon_feed", DragonFeed }, { "exp", playerExp } }));
			}
		}

		// A dragon with the experience of its next level goes up, a gated level taking its item.
		Reply UpgradeDragon(Request request)
		{
			int dragon = int.Parse(DragonSegments(request).Last());
			lock (m_Dragons) {
				if (!DragonLevel.ContainsKey(dragon)) return Reply.Error(404, "no such dragon");
				int level = DragonLevel[dragon];
				if (level >= DRAGON_MAX_LEVEL || DragonExp[dragon] < LevelNeed(level + 1)) return Reply.Error(422, "not enough experience");
				Dictionary<string, int> items = TakeItems(DRAGON_UPGRADE_ITEM, FedLevel(level + 1) ? 0 : 1);
				if (items == null) return Reply.Error(422, "no " + DRAGON_UPGRADE_ITEM);
				DragonExp[dragon] -= LevelNeed(level + 1);
				DragonLevel[dragon] = level + 1;
				OpenPvpSkills(dragon);
				return DragonResult(DragonReply(new Dictionary<string, object> { { "items", items } }));
			}
		}

		// Using the water dragon's egg hatches it: the reply carries the player and the city with
		// the dragon at level 2.
		Reply HatchEgg(Request request)
		{
			if (request.Method != "DELETE") return Refused("no such request");
			lock (m_Dragons) {
				if (DragonLevel[2] > 1 || TakeItems(WATER_DRAGON_EGG, 1) == null) return Refused("no egg to hatch");
				DragonLevel[2] = 2;
				DragonExp[2] = 0;
				SkillsOf(2);
			}
			return ItemsAndCity();
		}

		// The growth form's item turns a grown dragon to the form asked.
		Reply ChangeForm(Request request)
		{
			int dragon = DragonId(request.Param("dragon_type")), form;
			lock (m_Dragons) {
				if (request.Method != "DELETE" || !DragonLevel.ContainsKey(dragon) || DragonLevel[dragon] < TRANSFORM_LEVEL
					|| !int.TryParse(request.Param("dragon_transform"), out form) || form < 0 || form > 1 || TakeItems(TRANSFORM_ITEM, 1) == null)
					return Refused("cannot change the form");
				DragonForms[dragon] = form;
			}
			return ItemsAndCity();
		}

		// A common skill used (or bought at its price and used) on a dragon that has it at its level:
		// its boost runs, or runs longer; the water dragon's safety is a job of the city's boosts
		// too, which its keep reads.
		Reply UseCommonSkill(Request request, object[] skill, bool buy)
		{
			string type = request.Param("dragon_type") ?? string.Empty, name = (string)skill[0];
			int dragon = DragonId(type);
			lock (m_Dragons)
				if (!DragonLevel.ContainsKey(dragon) || DragonLevel[dragon] < (int)skill[3] || skill[2] != null && (string)skill[2] != type) return Refused("the dragon has no such skill");
			string boost = (skill[2] == null ? type.ToLower().Substring(0, type.ToLower().IndexOf("dragon")) + "_" : string.Empty) + skill[1];
			lock (m_CommerceLock) {
				string refusal;
				if (buy && !Buy(name, 1, out refusal)) return Refused(refusal);
				if (TakeItems(name, 1) == null) return Refused("not enough items");
				long end = RunBoost(boost, COMMON_SKILL_SECONDS);
				if (boost == "safety") lock (City.Lock) {
					City.Jobs.RemoveAll(j => (string)j["queue"] == "boosts");
					int left = (int)(end - Now());
					City.AddJob("boosts", left, new Dictionary<string, object> { { "args", boost }, { "second_point", left } });
				}
			}
			return ItemsAndCity();
		}

		// An item's reply: the player, and the city with the dragons (taken after the dragons' lock).
		Reply ItemsAndCity()
		{
			Dictionary<string, object> city;
			lock (City.Lock) city = City.Json();
			lock (m_Dragons) city["all_dragons"] = CityDragons();
			return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> {
				{ "player", PlayerJson() }, { "item_response", new Dictionary<string, object> { { "cities", new[] { city } } } },
			} } });
		}

		Dictionary<string, object> DragonReply(Dictionary<string, object> result)
		{
			result["dragon_exp"] = DragonExp;
			result["dragon_level"] = DragonLevel;
			result["dragon_skills"] = DragonSkills;
			result["levelup_message"] = new object[0];
			return result;
		}

		int[] SkillsOf(int dragon)
		{
			if (!DragonSkills.ContainsKey(dragon)) DragonSkills[dragon] = new[] { 1, 0, 0, 0 };
			if (!DragonSkillExp.ContainsKey(dragon)) DragonSkillExp[dragon] = new int[4];
			return DragonSkills[dragon];
		}

		// The player's items, less n of one (null when the player holds fewer).
		Dictionary<string, int> TakeItems(string item, int n)
		{
			lock (m_CommerceLock) {
				int held;
				PlayerItems.TryGetValue(item, out held);
				if (held < n) return null;
				if (n > 0) PlayerItems[item] = held - n;
				return new Dictionary<string, int>(PlayerItems);
			}
		}

		// A skill of a dragon takes experience, a level for each SKILL_BOOK_EXP (the skill values'
		// exp a level), up to the dragon's level; on a new realm, where the skill is a battle skill,
		// an open one, up to where its book's upgrade stops (the dragon standing above the level's
		// dragon level). Experience past where it stops waits for the dragon's level.
		void RaiseSkill(int dragon, int position, int exp)
		{
			int[] skills = SkillsOf(dragon), exps = DragonSkillExp[dragon];
			bool newRealm = OnNewRealm();
			Func<int, bool> rises = level => newRealm ? level >= 1 && level < SKILL_MAX_LEVEL && DragonLevel[dragon] > BattleSkillDragonLevel(position, level)
				: level < Math.Min(SKILL_MAX_LEVEL, DragonLevel[dragon]);
			exps[position - 1] += exp;
			while (exps[position - 1] >= SKILL_BOOK_EXP && rises(skills[position - 1])) {
				exps[position - 1] -= SKILL_BOOK_EXP;
				skills[position - 1]++;
			}
		}

		// A skill's experience: a skill book each (SKILL_BOOK_EXP, what a level takes).
		Reply AddSkillExp(Request request)
		{
			int dragon = DragonId(request.Param("dragon_id"));
			int quantity, position;
			lock (m_Dragons) {
				Dictionary<string, int> items = null;
				if (dragon < 1 || !DragonLevel.ContainsKey(dragon) || !int.TryParse(request.Param("quantity"), out quantity) || !int.TryParse(request.Param("position"), out position)
					|| position < 1 || position > 4 || quantity < 1 || (items = TakeItems(SKILL_BOOK, quantity)) == null)
					return DragonResult(new Dictionary<string, object>(), false);
				RaiseSkill(dragon, position, SKILL_BOOK_EXP * quantity);
				return DragonResult(new Dictionary<string, object> { { "position", position }, { "skill_level", DragonSkills[dragon][position - 1] }, { "skill_exp", DragonSkillExp[dragon][position - 1] }, { "items", items } });
			}
		}

		// A new realm's battle skill of a dragon (dragon/dragon_skill_unlock/{id}, its position): a
		// locked one opens with a skill book once the dragon has its first level's dragon level.
		Reply UnlockBattleSkill(Request request)
		{
			int dragon, position;
			lock (m_Dragons) {
				Dictionary<string, int> items = null;
				if (!OnNewRealm() || !int.TryParse(DragonSegments(request).Last(), out dragon) || !DragonLevel.ContainsKey(dragon) || !int.TryParse(request.Param("position"), out position)
					|| position < 1 || position > BATTLE_SKILLS || SkillsOf(dragon)[position - 1] > 0 || DragonLevel[dragon] < BattleSkillDragonLevel(position, 1)
					|| (items = TakeItems(SKILL_BOOK, 1)) == null)
					return DragonResult(new Dictionary<string, object>(), false);
				DragonSkills[dragon][position - 1] = 1;
				return DragonResult(new Dictionary<string, object> { { "items", items }, { "dragon_skill", new Dictionary<int, int[]> { { dragon, (int[])DragonSkills[dragon].Clone() } } } });
			}
		}

		// A new realm's battle skill (by dragon type and position) goes up a level with a skill
		// book, while the dragon stands above its level's dragon level.
		Reply UpgradeBattleSkill(Request request)
		{
			int dragon = DragonId(request.Param("dragon_id")), position;
			lock (m_Dragons) {
				Dictionary<string, int> items = null;
				if (!OnNewRealm() || dragon < 1 || !DragonLevel.ContainsKey(dragon) || !int.TryParse(request.Param("position"), out position) || position < 1 || position > BATTLE_SKILLS)
					return DragonResult(new Dictionary<string, object>(), false);
				int level = SkillsOf(dragon)[position - 1];
				if (level < 1 || level >= SKILL_MAX_LEVEL || DragonLevel[dragon] <= BattleSkillDragonLevel(position, level) || (items = TakeItems(SKILL_BOOK, 1)) == null)
					return DragonResult(new Dictionary<string, object>(), false);
				DragonSkills[dragon][position - 1] = level + 1;
				return DragonResult(new Dictionary<string, object> { { "position", position.ToString() }, { "skill_level", level + 1 }, { "items", items } });
			}
		}

		// The wall's dragon formation on a new realm: read, or saved as one comma-joined string of
		// as many slots, each empty or a hatched dragon of the player's, none twice.
		Reply WallDragons(Request request)
		{
			lock (m_Dragons) {
				if (!OnNewRealm()) return DragonResult(new Dictionary<string, object>(), false);
				if (request.Method == "POST") {
					string[] slots = (request.Param("formation") ?? string.Empty).Split(',');
					var dragons = slots.Where(d => d.Length > 0).ToList();
					if (slots.Length != WallFormation.Count || dragons.Distinct().Count() != dragons.Count || dragons.Any(d => DragonId(d) < 1 || !DragonLevel.ContainsKey(DragonId(d)) || DragonLevel[DragonId(d)] < 2))
						return DragonResult(new Dictionary<string, object>(), false);
					WallFormation.Clear();
					WallFormation.AddRange(slots);
				}
				return DragonResult(new Dictionary<string, object> { { "vo", new Dictionary<string, object> { { "formation", WallFormation.ToList() } } } });
			}
		}

		static readonly string[] ArmorKinds = { "helmet", "body", "claw", "tail" };

		// A piece of armour for one dragon type and kind, every stat filled as the client reads them.
		static Dictionary<string, object> NewArmor(int id, string dragon, string kind, int sellPrice, int life)
		{
			var armor = new Dictionary<string, object> {
				{ "id", id.ToString() }, { "city_id", CAPITAL_ID }, { "player_id", PLAYER_ID }, { "dragon_type", dragon }, { "dragon_type_id", DragonId(dragon) },
				{ "armor_type", kind }, { "armor_type_id", 1000 + Array.IndexOf(ArmorKinds, kind) + 1 }, { "art_pkg", 1 }, { "sell_price", sellPrice }, { "rarity", 1 }, { "set_armor_id", 0 },
				{ "model_name", "default" }, { "texture_name", dragon.ToLower() + "_" + kind + "_1" },
			};
			foreach (string stat in new[] { "melee_attack", "ranged_attack", "range", "defense", "speed", "load" })
				armor[stat] = new Dictionary<string, object> { { "a", 0 }, { "p", 0 } };
			armor["life"] = new Dictionary<string, object> { { "a", life }, { "p", 0.05 } };
			return armor;
		}

		// The player's armour: two pieces for the great dragon, at first worn by none. Worn pieces
		// are named by dragon type and kind.
		public readonly List<Dictionary<string, object>> DragonArmorList = new List<Dictionary<string, object>> {
			NewArmor(1, "GreatDragon", "helmet", 500, 50), NewArmor(2, "GreatDragon", "claw", 800, 80),
		};
		public readonly Dictionary<string, Dictionary<string, object>> DragonArmorWorn = new Dictionary<string, Dictionary<string, object>>();

		static string WornKey(string dragon, string kind)
		{
			return dragon + "/" + kind;
		}

		// The pieces of a dragon type and kind that no dragon wears, ten a page.
		Dictionary<string, object> ArmorPage(string dragon, string kind, int page)
		{
			var free = DragonArmorList.Where(a => (string)a["dragon_type"] == dragon && (string)a["armor_type"] == kind && !DragonArmorWorn.ContainsValue(a)).ToList();
			return new Dictionary<string, object> { { "total_page", (free.Count + 9) / 10 }, { "list", free.Skip(10 * (Math.Max(page, 1) - 1)).Take(10).ToList() } };
		}

		// cities/{id}/armors.json lists a page of the free pieces; cities/{id}/armors/{armor}.json
		// puts one on its dragon ("armor_action" 1, the piece it replaces goes back), takes it off
		// (0), or sells a free one for its price in gold (DELETE). The changes answer with the city
		// and the dragon's packs.
		Reply DragonArmors(Request request)
		{
			string dragon = request.Param("dragon_type") ?? DragonTypes[1];
			int page;
			lock (m_Dragons) {
				if (request.Method == "GET" && request.Path.EndsWith("/armors.json")) {
					string kind = request.Param("armor_type") ?? "helmet";
					int.TryParse(request.Param("page"), out page);
					return Reply.Json(new Dictionary<string, object> { { "success", true }, { "armor_packs", new Dictionary<string, object> { { dragon, new Dictionary<string, object> { { kind, ArmorPage(dragon, kind, page) } } } } } });
				}
				string id = DragonSegments(request).Last().Replace(".json", string.Empty);
				var armor = DragonArmorList.FirstOrDefault(a => (string)a["id"] == id && (string)a["dragon_type"] == dragon);
				if (armor == null) return Reply.Error(404, "no such armor");
				string slot = WornKey(dragon, (string)armor["armor_type"]);
				bool worn = DragonArmorWorn.ContainsValue(armor);
				if (request.Method == "PUT" && request.Param("armor_action") == "1" && !worn) DragonArmorWorn[slot] = armor;
				else if (request.Method == "PUT" && request.Param("armor_action") == "0" && worn) DragonArmorWorn.Remove(slot);
				else if (request.Method == "DELETE" && !worn) {
					DragonArmorList.Remove(armor);
					lock (City.Lock) City.Resources["gold"] += (int)armor["sell_price"];
				} else return Reply.Error(422, "armor refused");
				Dictionary<string, object> city;
				lock (City.Lock) city = City.Json();
				city["all_dragons"] = CityDragons();
				return Reply.Json(new Dictionary<string, object> { { "result", new Dictionary<string, object> {
					{ "city", city }, { "armor_packs", new Dictionary<string, object> { { dragon, ArmorKinds.ToDictionary(k => k, k => (object)ArmorPage(dragon, k, 1)) } } },
				} } });
			}
		}

		// ---- training caves ----

		Dictionary<string, object> QuestInfo()
		{
			foreach (var cave in DragonCaves) CaveState(cave);
			return new Dictionary<string, object> {
				{ "server_fte_completed", true }, { "dragon_training", DragonCaves },
				{ "dragon_exp", DragonExp }, { "dragon_level", DragonLevel },
			};
		}

		// A training cave whose job has run out is done (3).
		static Dictionary<string, object> CaveState(Dictionary<string, object> cave)
		{
			if ((int)cave["cave_status"] == 2 && cave.ContainsKey("run_at") && Now() >= (int)cave["run_at"]) cave["cave_status"] = 3;
			return cave;
		}

		Dictionary<string, object> CaveOf(Request request)
		{
			int id;
			if (!int.TryParse(request.Param("cave_id"), out id) || id < 1 || id > DragonCaves.Count) return null;
			return CaveState(DragonCaves[id - 1]);
		}

		// A dragon trains in an open cave (1) it is not already training in elsewhere, up to
		// CAVE_FREE_PLAYS times a cave, for the cost of its level's training (TrainConsume): a job
		// of the city.
		Reply PlayCave(Request request)
		{
			lock (m_Dragons) {
				var cave = CaveOf(request);
				string dragon = request.Param("dragon");
				int id = DragonId(dragon);
				if (cave == null || (int)cave["cave_status"] != 1 || id < 1 || !DragonLevel.ContainsKey(id) || DragonLevel[id] < 2 || (int)cave["play_count"] >= CAVE_FREE_PLAYS
					|| DragonCaves.Any(c => (string)c["dragon"] == dragon))
					return DragonResult(new Dictionary<string, object>(), false);
				ManifestTrainConsume consume = TrainConsume(DragonLevel[id]);
				bool advanced = request.Param("play_mode") == "1";
				string costType = advanced ? consume.advance_consume_type : consume.normal_consume_type;
				int cost = advanced ? consume.advance_consume_number : consume.normal_consume_number;
				Dictionary<string, object> job, city;
				lock (City.Lock) {
					long held = costType == "ruby" ? City.Rubies : City.Resources[costType];
					if (held < cost) return DragonResult(new Dictionary<string, object>(), false);
					if (costType == "ruby") City.Rubies -= cost; else City.Resources[costType] -= cost;
					job = City.AddJob("dragon_train", consume.duration, new Dictionary<string, object> { { "cave_id", cave["cave_id"] }, { "dragon_type", dragon }, { "city_id", CAPITAL_ID } });
					city = City.Json();
				}
				city["all_dragons"] = CityDragons();
				cave["cave_status"] = 2;
				cave["dragon"] = dragon;
				cave["gain_exp"] = advanced ? consume.advance_exp : consume.normal_exp;
				cave["play_count"] = (int)cave["play_count"] + 1;
				cave["run_at"] = job["run_at"];
				return DragonResult(new Dictionary<string, object> { { "dragon_cave", cave }, { "job", job }, { "city", city } });
			}
		}

		// What training a dragon of a level costs (food, or rubies for the advanced one) and gives.
		ManifestTrainConsume TrainConsume(int level)
		{
			return new ManifestTrainConsume { level = level, normal_consume_type = "food", normal_consume_number = 100 * level, normal_exp = 50 * level,
				advance_consume_type = "ruby", advance_consume_number = 5 * level, advance_exp = 100 * level, duration = CAVE_TRAIN_SECONDS };
		}

		// A locked cave opens once the player has its level ("level") or for its rubies ("ruby");
		// one bought in the store ("ruby_purchase") does not open here.
		Reply UnlockCave(Request request)
		{
			lock (m_Dragons) {
				var cave = CaveOf(request);
				if (cave == null || (int)cave["cave_status"] != 0) return DragonResult(new Dictionary<string, object>(), false);
				int number = (int)cave["unlock_number"];
				switch ((string)cave["unlock_category"]) {
				case "level":
					if (PLAYER_LEVEL < number) return DragonResult(new Dictionary<string, object>(), false);
					break;
				case "ruby":
					lock (City.Lock) {
						if (City.Rubies < number) return DragonResult(new Dictionary<string, object>(), false);
						City.Rubies -= number;
					}
					break;
				default:
					return DragonResult(new Dictionary<string, object>(), false);
				}
				cave["cave_status"] = 1;
				return DragonResult(new Dictionary<string, object> { { "dragon_cave", cave } });
			}
		}

		// A done cave (3) gives its dragon the experience, the city its food, and opens again.
		Reply ClaimCave(Request request)
		{
			lock (m_Dragons) {
				var cave = CaveOf(request);
				int id = cave == null ? -1 : DragonId((string)cave["dragon"]);
				if (cave == null || (int)cave["cave_status"] != 3 || id < 1 || (string)cave["dragon"] != request.Param("dragon"))
					return DragonResult(new Dictionary<string, object>(), false);
				GainExp(id, (int)cave["gain_exp"]);
				cave["cave_status"] = 1;
				cave["dragon"] = string.Empty;
				cave["gain_exp"] = 0;
				cave.Remove("run_at");
				Dictionary<string, long> resources;
				lock (City.Lock) {
					City.Resources["food"] += 1000L * (int)cave["cave_id"];
					resources = new Dictionary<string, long>(City.Resources);
				}
				return DragonResult(new Dictionary<string, object> {
					{ "dragon_cave", cave }, { "dragon_exp", DragonExp }, { "dragon_level", DragonLevel },
					{ "levelup_message", new object[0] }, { "resources", resources },
				});
			}
		}

		// ---- arena ----

		// The arena while it runs, with the rubies a fight takes once its free fights are fought.
		List<object> ArenaList()
		{
			if ((int)DragonArena["end_at"] <= Now()) return new List<object>();
			return new List<object> { new Dictionary<string, object>(DragonArena) { { "rank", ArenaRank(-1) }, { "rubies_needed", (int)DragonArena["times"] > 0 ? 0 : ARENA_FIGHT_PRICE } } };
		}

		// The arena's rank rows: the opponents' (30, 20 and 10 points, the first the most), then the
		// player's, each ranked by its place in the order of points (the player below those he
		// ties). The rank list is these rows by rank; wherever else the arena shows the player's
		// rank or an opponent's, it is its row's.
		List<Dictionary<string, object>> ArenaRankRows()
		{
			string playerName;
			lock (City.Lock) playerName = City.PlayerName;
			var rows = DragonArenaEnemies.Select((e, i) => new Dictionary<string, object> { { "id", 0 }, { "name", e["name"] }, { "point", 10 * (DragonArenaEnemies.Count - i) }, { "alliance_name", e["alliance_name"] } }).ToList();
			rows.Add(new Dictionary<string, object> { { "id", PLAYER_ID }, { "name", playerName }, { "point", DragonArena["point"] }, { "alliance_name", string.Empty } });
			var ranked = rows.OrderByDescending(r => (int)r["point"]).ToList();
			for (int i = 0; i < ranked.Count; i++) ranked[i]["rank"] = i + 1;
			return rows;
		}

		// The rank of the opponent of this index, or the player's (-1), in the rank rows given (or
		// made anew).
		int ArenaRank(int enemy, List<Dictionary<string, object>> rows = null)
		{
			rows = rows ?? ArenaRankRows();
			return (int)rows[enemy < 0 ? rows.Count - 1 : enemy]["rank"];
		}

		static int[] ArenaArrange(string formation)
		{
			int[] slots = new int[6];
			string[] parts = formation.Split(',');
			for (int i = 0; i < parts.Length && i < 6; i++) int.TryParse(parts[i], out slots[i]);
			return slots;
		}

		// A side's power: 100 a dragon level.
		int ArenaPower(int[] arrange, Func<int, int> level)
		{
			return arrange.Where(d => d > 0).Sum(d => 100 * level(d));
		}

		int OwnLevel(int dragon)
		{
			return DragonLevel.ContainsKey(dragon) ? DragonLevel[dragon] : 1;
		}

		static int EnemyLevel(Dictionary<string, object> enemy, int dragon)
		{
			var levels = (Dictionary<string, int>)enemy["dragon_level"];
			return levels.ContainsKey(dragon.ToString()) ? levels[dragon.ToString()] : 1;
		}

		Dictionary<string, object> ArenaInfo()
		{
			int[] own = ArenaArrange(DragonFormation);
			var ranks = ArenaRankRows();
			var enemies = DragonArenaEnemies.Select((e, i) => new Dictionary<string, object>(e) { ["rank"] = ArenaRank(i, ranks), ["power"] = ArenaPower((int[])e["dragon_arrange"], d => EnemyLevel(e, d)) }).ToList();
			return new Dictionary<string, object> {
				{ "rank", ArenaRank(-1, ranks) }, { "point", DragonArena["point"] }, { "power", ArenaPower(own, OwnLevel) },
				{ "fight_info", DragonArena["fight_info"] }, { "win_streak", DragonArena["win_streak"] }, { "arrange", own },
				{ "enemies", enemies }, { "enemy_fighted", new object[0] }, { "chain", DragonArena["chain"] }, { "times", DragonArena["times"] },
			};
		}

		// dragon_arenas/{id}/rewards.json, /rank_list.json and /enter_arena.json.
		Reply ArenaById(Request request)
		{
			string[] s = DragonSegments(request);
			int id;
			lock (m_Dragons) {
				if (s.Length < 4 || !int.TryParse(s[2], out id) || id != (int)DragonArena["id"]) return Reply.Error(404, "no such arena");
				int point = (int)DragonArena["point"];
				switch (s[3]) {
				case "rewards.json":
					return DragonResult(new Dictionary<string, object> { { "reward", new Dictionary<string, object> {
						{ "point", new[] { new Dictionary<string, object> { { "target_point", 30 }, { "items", new Dictionary<string, int> { { ARENA_PRIZE, 1 } } }, { "status", point >= 30 ? 1 : 0 } } } },
						{ "rank", new[] { new Dictionary<string, object> { { "min_rank", 1 }, { "max_rank", 3 }, { "items", new Dictionary<string, int> { { ARENA_PRIZE, 2 } } } } } },
					} } });
				case "rank_list.json":
					return DragonResult(new Dictionary<string, object> { { "rank_list", ArenaRankRows().OrderBy(r => (int)r["rank"]).ToList() } });
				case "enter_arena.json":
					if ((int)DragonArena["end_at"] <= Now()) return DragonResult(new Dictionary<string, object>(), false);
					// With no free fight left, the entry buys one.
					if ((int)DragonArena["times"] <= 0) {
						lock (City.Lock) {
							if (City.Rubies < ARENA_FIGHT_PRICE) return DragonResult(new Dictionary<string, object>(), false);
							City.Rubies -= ARENA_FIGHT_PRICE;
						}
						DragonArena["times"] = 1;
						((Dictionary<string, int>)DragonArena["fight_info"])["left_time"] = 1;
					}
					return DragonResult(new Dictionary<string, object> { { "arena_info", ArenaInfo() }, { "items", TakeItems(ARENA_PRIZE, 0) } });
				}
				return Reply.Error(404, "no route for " + request.Path);
			}
		}

		// The new order of the player's dragons in the six slots, by dragon id ("3,,5,,,1").
		Reply ChangeArenaFormation(Request request)
		{
			string formation = request.Param("new_formation");
			lock (m_Dragons) {
				int[] slots = formation == null ? null : ArenaArrange(formation);
				if (slots == null || slots.All(d => d == 0) || slots.Any(d => d > 0 && !DragonLevel.ContainsKey(d)))
					return DragonResult(new Dictionary<string, object>(), false);
				DragonFormation = formation;
				return DragonResult(new Dictionary<string, object> { { "dragon_formation", formation }, { "power", ArenaPower(slots, OwnLevel) } });
			}
		}

		// A fight against one opponent, played out in rounds: each living dragon in turn (the
		// player's first) hits the first living dragon of the other side for 30 a level; a dragon
		// has 100 life a level. The side with dragons left wins (the defender after ten rounds).
		Reply ArenaBattle(Request request)
		{
			int enemyIndex, arenaId;
			lock (m_Dragons) {
				if (!int.TryParse(request.Param("enemy_id"), out enemyIndex) || !int.TryParse(request.Param("arena_id"), out arenaId)
					|| arenaId != (int)DragonArena["id"] || enemyIndex < 0 || enemyIndex >= DragonArenaEnemies.Count || (int)DragonArena["times"] <= 0)
					return DragonResult(new Dictionary<string, object>(), false);
				var enemy = DragonArenaEnemies[enemyIndex];
				int[] own = ArenaArrange(DragonFormation), theirs = (int[])enemy["dragon_arrange"];
				var dragons = new List<Dictionary<string, object>>();
				var life = new Dictionary<int, int>();
				var attack = new Dictionary<int, int>();
				for (int slot = 0; slot < 12; slot++) {
					int dragon = slot < 6 ? own[slot] : theirs[slot - 6];
					if (dragon == 0) continue;
					int level = slot < 6 ? OwnLevel(dragon) : EnemyLevel(enemy, dragon);
					life[slot] = 100 * level;
					attack[slot] = 30 * level;
					dragons.Add(new Dictionary<string, object> {
						{ "dragon_name", DragonTypes[dragon] }, { "type", dragon }, { "dragon_transform", 0 }, { "skill_id", 0 },
						{ "life", life[slot] }, { "slot", slot }, { "level", level }, { "armors", new object[0] },
					});
				}
				var rounds = new List<object>();
				Func<bool, bool> alive = player => life.Any(kv => (kv.Key < 6) == player && kv.Value > 0);
				// A round's forced statuses are the lives it starts with; a hit's numerica is the change
				// to its target's life, and a fall is the target's dragon status change (type 1).
				for (int round = 1; round <= 10 && alive(true) && alive(false); round++) {
					var status = life.Select(kv => new Dictionary<string, object> { { "slot", kv.Key }, { "life", kv.Value }, { "max_life", ((Dictionary<string, object>)dragons.First(d => (int)d["slot"] == kv.Key))["life"] }, { "power", 0 } }).ToList();
					var turns = new List<object>();
					foreach (int source in life.Keys.OrderBy(k => k).ToList()) {
						if (life[source] <= 0) continue;
						var target = life.Where(kv => (kv.Key < 6) != (source < 6) && kv.Value > 0).Select(kv => kv.Key).DefaultIfEmpty(-1).First();
						if (target < 0) break;
						int damage = Math.Min(attack[source], life[target]);
						life[target] -= damage;
						turns.Add(new Dictionary<string, object> { { "type", 0 }, { "skill_id", 0 }, { "source", source },
							{ "defend_list", new[] { new Dictionary<string, object> { { "target", target }, { "numerica", -damage },
								{ "after_attack_list", life[target] > 0 ? new object[0] : new[] { new Dictionary<string, object> { { "target", target }, { "type", 1 }, { "args", "" }, { "status", 1 } } } } } } } });
					}
					rounds.Add(new Dictionary<string, object> { { "round", round }, { "turn_list", turns }, { "force_status_list", status } });
				}
				bool win = alive(true) && !alive(false);
				// The player's dragons that fought take skill experience, their first skill's: the arena
				// skill's, on a new realm the first battle skill's (the skill whose level and
				// experience the login's single skill tables read there).
				int[] fought = own.Where(d => d > 0).ToArray();
				var oldSkills = fought.ToDictionary(d => d, d => (int[])SkillsOf(d).Clone());
				foreach (int d in fought) RaiseSkill(d, 1, ARENA_SKILL_EXP);
				var fights = (Dictionary<string, int>)DragonArena["fight_info"];
				fights[win ? "win" : "lose"]++;
				DragonArena["win_streak"] = win ? (int)DragonArena["win_streak"] + 1 : 0;
				DragonArena["point"] = (int)DragonArena["point"] + (win ? 10 : 1);
				DragonArena["times"] = (int)DragonArena["times"] - 1;
				fights["left_time"] = (int)DragonArena["times"];
				var result = new Dictionary<string, object> {
					{ "is_robot", false }, { "win", win }, { "w", fights["win"] }, { "l", fights["lose"] }, { "match_left", DragonArena["times"] },
					{ "winning_streak", DragonArena["win_streak"] }, { "max_winning_streak", DragonArena["win_streak"] },
					{ "replay_log", new Dictionary<string, object> { { "scene_name", "arena" }, { "winner", win ? 0 : 1 }, { "dragon_list", dragons }, { "round_list", rounds } } },
					{ "skill_level", fought.ToDictionary(d => d, d => (int[])DragonSkills[d].Clone()) }, { "old_skill_level", oldSkills },
					{ "skill_exp", fought.ToDictionary(d => d, d => (int[])DragonSkillExp[d].Clone()) }, { "skill_exp_add", fought.ToDictionary(d => d, d => new[] { ARENA_SKILL_EXP, 0, 0, 0 }) },
					{ "battle_result_pts", win ? 10 : 1 }, { "win_streak_pts", 0 }, { "domination_reward_pts", 0 }, { "chain", 0 }, { "total_pts", win ? 10 : 1 }, { "dragon_bonus", 0 },
				};
				return DragonResult(new Dictionary<string, object> { { "battle_result", result }, { "arena_list", ArenaList() }, { "arena_info", ArenaInfo() } });
			}
		}

		// ---- souls (socket) ----

		SoulInfoReply SoulInfo()
		{
			var info = new SoulInfoReply { soul_piece_qty = SoulPieces };
			foreach (var slot in SoulSlots.OrderBy(kv => kv.Key)) info.slot_soul_list.Add(new SoulSlotEntry { slot = slot.Key, soul = slot.Value });
			info.soul_list.AddRange(SoulList());
			return info;
		}

		List<SoulCount> SoulList()
		{
			return SoulWare.Where(kv => kv.Value > 0).OrderBy(kv => kv.Key).Select(kv => new SoulCount { soul = kv.Key, quantity = (ulong)kv.Value }).ToList();
		}

		// Takes n souls of a type and level from the store, making missing ones from three of the
		// level below; works on the given copy.
		static bool TakeSouls(Dictionary<uint, long> ware, uint type, uint level, long n)
		{
			uint soul = type << 16 | level;
			long have = ware.ContainsKey(soul) ? ware[soul] : 0;
			if (have >= n) {
				ware[soul] = have - n;
				return true;
			}
			if (level <= 1) return false;
			ware[soul] = 0;
			return TakeSouls(ware, type, level - 1, (n - have) * 3);
		}

		void CommitWare(Dictionary<uint, long> ware)
		{
			SoulWare.Clear();
			foreach (var kv in ware) if (kv.Value > 0) SoulWare[kv.Key] = kv.Value;
		}

		static void RefuseSoul(SocketSession session, ProtobufFrame frame)
		{
			session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, new byte[0]);
		}

		// The store's combine: makes quantity souls a level above the one asked (the client's
		// target_soul) from three each of it.
		void UpgradeSoul(SocketSession session, ProtobufFrame frame)
		{
			var req = Serializer.Deserialize<SoulUpgradeRequest>(new MemoryStream(frame.Payload));
			lock (m_Dragons) {
				uint type = req.target_soul >> 16, level = req.target_soul & 0xFFFF, made = req.target_soul + 1;
				var ware = new Dictionary<uint, long>(SoulWare);
				if (level < 1 || level >= 10 || req.quantity < 1 || !TakeSouls(ware, type, level, 3 * (long)req.quantity)) {
					RefuseSoul(session, frame);
					return;
				}
				ware[made] = (ware.ContainsKey(made) ? ware[made] : 0) + (long)req.quantity;
				CommitWare(ware);
				var reply = new SoulUpgradeReply { target_soul = made };
				reply.soul_list.AddRange(SoulList());
				session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(reply));
			}
		}

		// The slot's soul goes up a level with two more of its level from the store.
		void AutoUpgradeSoul(SocketSession session, ProtobufFrame frame)
		{
			var req = Serializer.Deserialize<SoulSlotRequest>(new MemoryStream(frame.Payload));
			lock (m_Dragons) {
				uint soul;
				var ware = new Dictionary<uint, long>(SoulWare);
				if (!SoulSlots.TryGetValue(req.target_slot, out soul) || (soul & 0xFFFF) >= 10 || !TakeSouls(ware, soul >> 16, soul & 0xFFFF, 2)) {
					RefuseSoul(session, frame);
					return;
				}
				CommitWare(ware);
				SoulSlots[req.target_slot] = soul + 1;
				var reply = new SoulAutoUpgradeReply { upgrade_soul_res = new SoulUpgradeReply { target_soul = soul + 1 } };
				reply.upgrade_soul_res.soul_list.AddRange(SoulList());
				session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(reply));
			}
		}

		// A soul from the store goes into the slot; the slot's soul goes back to the store.
		void SwapSlotSoul(SocketSession session, ProtobufFrame frame)
		{
			var req = Serializer.Deserialize<SoulSwapRequest>(new MemoryStream(frame.Payload));
			lock (m_Dragons) {
				long held;
				if (!SoulWare.TryGetValue(req.selected_soul, out held) || held < 1 || req.target_slot >= 24) {
					RefuseSoul(session, frame);
					return;
				}
				SoulWare[req.selected_soul] = held - 1;
				uint old;
				if (SoulSlots.TryGetValue(req.target_slot, out old)) SoulWare[old] = (SoulWare.ContainsKey(old) ? SoulWare[old] : 0) + 1;
				SoulSlots[req.target_slot] = req.selected_soul;
				session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(new SoulInfoWrap { soul_info = SoulInfo() }));
			}
		}

		void RemoveSlotSoul(SocketSession session, ProtobufFrame frame)
		{
			var req = Serializer.Deserialize<SoulSlotRequest>(new MemoryStream(frame.Payload));
			lock (m_Dragons) {
				uint old;
				if (!SoulSlots.TryGetValue(req.target_slot, out old)) {
					RefuseSoul(session, frame);
					return;
				}
				SoulSlots.Remove(req.target_slot);
				SoulWare[old] = (SoulWare.ContainsKey(old) ? SoulWare[old] : 0) + 1;
				session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(new SoulInfoWrap { soul_info = SoulInfo() }));
			}
		}
	}

	// The server's own contracts of the soul module, with the field numbers of the client's
	// messages.

	[ProtoContract]
	public class SoulCount
	{
		[ProtoMember(1, IsRequired = true)] public uint soul;
		[ProtoMember(2, IsRequired = true)] public ulong quantity;
	}

	[ProtoContract]
	public class SoulSlotEntry
	{
		[ProtoMember(1, IsRequired = true)] public uint slot;
		[ProtoMember(2, IsRequired = true)] public uint soul;
	}

	[ProtoContract]
	public class SoulInfoReply
	{
		[ProtoMember(1, IsRequired = true)] public uint soul_piece_qty;
		[ProtoMember(2)] public List<SoulSlotEntry> slot_soul_list = new List<SoulSlotEntry>();
		[ProtoMember(3)] public List<SoulCount> soul_list = new List<SoulCount>();
	}

	[ProtoContract]
	public class SoulUpgradeRequest
	{
		[ProtoMember(1, IsRequired = true)] public uint target_soul;
		[ProtoMember(2, IsRequired = true)] public ulong quantity;
	}

	[ProtoContract]
	public class SoulUpgradeReply
	{
		[ProtoMember(1, IsRequired = true)] public uint target_soul;
		[ProtoMember(2)] public List<SoulCount> soul_list = new List<SoulCount>();
	}

	// The request of the auto upgrade and of the removal: the slot.
	[ProtoContract]
	public class SoulSlotRequest
	{
		[ProtoMember(1, IsRequired = true)] public uint target_slot;
	}

	[ProtoContract]
	public class SoulAutoUpgradeReply
	{
		[ProtoMember(1, IsRequired = true)] public SoulUpgradeReply upgrade_soul_res;
	}

	[ProtoContract]
	public class SoulSwapRequest
	{
		[ProtoMember(1, IsRequired = true)] public uint target_slot;
		[ProtoMember(2, IsRequired = true)] public uint selected_soul;
	}

	// The reply of the swap and of the removal: the whole soul info.
	[ProtoContract]
	public class SoulInfoWrap
	{
		[ProtoMember(1, IsRequired = true)] public SoulInfoReply soul_info;
	}
}

namespace StandInServer
{
	// The dragons' part of the manifest, with the field numbers of the client's privetor.ProtoManifest.
	public partial class ManifestReply
	{
		[ProtoMember(24)] public List<ManifestSwitch> switchs = new List<ManifestSwitch>();
		[ProtoMember(35, IsRequired = true)] public ManifestDragonSkillValues dragon_skill_value = new ManifestDragonSkillValues();
		[ProtoMember(40)] public ManifestDragonTrain dragon_train;
		[ProtoMember(37)] public List<ManifestFeature> feature_flag = new List<ManifestFeature>();
		[ProtoMember(42)] public string dragon_skills_map;
		[ProtoMember(44)] public string dragon_skill_levels;
	}

	// A feature switched on or off (the client's FeatureVO).
	[ProtoContract]
	public class ManifestFeature
	{
		[ProtoMember(1, IsRequired = true)] public int feature_id;
		[ProtoMember(2, IsRequired = true)] public bool enable;
	}

	[ProtoContract]
	public class ManifestSwitch
	{
		[ProtoMember(1, IsRequired = true)] public string type;
		[ProtoMember(2)] public List<ManifestValue> values = new List<ManifestValue>();
	}

	// A switch's or constant's value (the client's StringValuePair).
	[ProtoContract]
	public class ManifestValue
	{
		[ProtoMember(1, IsRequired = true)] public string key;
		[ProtoMember(2)] public int value_int;
		[ProtoMember(3)] public string value_str;
		[ProtoMember(4)] public bool value_bool;
	}

	// An item's requirements (the client's ProtoRequirementsVO): the level of each dragon it is
	// used on.
	public partial class ManifestItem
	{
		[ProtoMember(14)] public ManifestItemRequirements requirements;
	}

	[ProtoContract]
	public class ManifestItemRequirements
	{
		[ProtoMember(6)] public List<ManifestPair> dragon_levels = new List<ManifestPair>();
	}

	[ProtoContract]
	public class ManifestDragonTrain
	{
		[ProtoMember(1)] public List<ManifestTrainConsume> dragon_train_consume = new List<ManifestTrainConsume>();
		[ProtoMember(2, IsRequired = true)] public string unlock_cave5_resource_type;
		[ProtoMember(3, IsRequired = true)] public int unlock_cave5_resource_number;
		[ProtoMember(4, IsRequired = true)] public int dragon_train_times;
		[ProtoMember(5, IsRequired = true)] public int unlock_cave2_level;
		[ProtoMember(6, IsRequired = true)] public int unlock_cave3_level;
	}

	// What a training of a dragon of a level costs and gives, normal and advanced.
	[ProtoContract]
	public class ManifestTrainConsume
	{
		[ProtoMember(1, IsRequired = true)] public int level;
		[ProtoMember(2, IsRequired = true)] public string normal_consume_type;
		[ProtoMember(3, IsRequired = true)] public int normal_consume_number;
		[ProtoMember(4, IsRequired = true)] public int normal_exp;
		[ProtoMember(5, IsRequired = true)] public string advance_consume_type;
		[ProtoMember(6, IsRequired = true)] public int advance_consume_number;
		[ProtoMember(7, IsRequired = true)] public int advance_exp;
		[ProtoMember(8, IsRequired = true)] public int duration;
	}

	[ProtoContract]
	public class ManifestDragonSkillValues
	{
		[ProtoMember(1)] public List<ManifestDragonSkill> dragon_skill_values = new List<ManifestDragonSkill>();
	}

	[ProtoContract]
	public class ManifestDragonSkill
	{
		[ProtoMember(1)] public List<ManifestSkillValue> dragon = new List<ManifestSkillValue>();
	}

	// A skill level's values (the client's ValueVO).
	[ProtoContract]
	public class ManifestSkillValue
	{
		[ProtoMember(1, IsRequired = true)] public double value;
		[ProtoMember(2, IsRequired = true)] public int item_num;
		[ProtoMember(3, IsRequired = true)] public int base_value;
		[ProtoMember(4, IsRequired = true)] public int add_might;
		[ProtoMember(5, IsRequired = true)] public int exp;
	}
}
