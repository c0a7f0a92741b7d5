// Stand-in for the game server (not the real server): the answers to the data requests, here the
// game manifest that the client loads at the start (ManifestProxy) and reads as a protobuf
// ProtoManifest. It holds the troops of the stand-in player's city, the troop recovery settings
// the troops recommended against the wilds, anthropus camps and the field boss (a row a level), and
// the dragon food and level tables (CSV text, header line first) that the client parses.
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace StandInServer
{
	public partial class GameServer
	{
		partial void AddDataRoutes()
		{
			Routes["api/v8.3/manifest/*"] = Manifest;
		}

		Reply Manifest(Request request)
		{
			return Reply.Bytes(Serialize(GameManifest()));
		}

		// The manifest, each part's data added.
		ManifestReply GameManifest()
		{
			ManifestReply manifest = new ManifestReply();
			manifest.units.Add(Unit("Porter", 10, 50, new ManifestUnitStats { life = 45, melee = 5, defense = 10, speed = 100, load = 200, might = 1 }));
			manifest.units.Add(Unit("Conscript", 20, 80, new ManifestUnitStats { life = 75, melee = 10, defense = 10, speed = 200, load = 20, might = 2 }));
			manifest.troop_recovery = new ManifestTroopRecovery { recovery_rate = 0.5 };
			manifest.dragon_feeds = "id,min_level,max_level,exp,times_price,name,buyable\n1,1,10,100,1-10:5-40,Meat,true\n";
			manifest.dragon_levels = "id,level,item,total_exp,life,melee,ranged,defense,range,speed,load,might,dragon_id,transform,upkeep\n1,1,,0,100,10,10,10,1,10,10,100,1,0,0\n";
			foreach (string pve in new[] { "wild", "anthropus_camp", "wildboss" }) {
				ManifestRecommendedTroops recommended = new ManifestRecommendedTroops { type = pve };
				for (int level = 0; level <= 10; level++) {
					ManifestTroopList troops = new ManifestTroopList();
					troops.recommended_troop.Add(new ManifestPair { key = "Conscript", value = 50 * (level + 1) });
					recommended.recommended_troops.Add(troops);
				}
				manifest.recommended_troops.Add(recommended);
			}
			foreach (Action<ManifestReply> part in ManifestParts) part(manifest);
			return manifest;
		}

		// A troop trained with food and one population each, or at once for a ruby each.
		static ManifestUnit Unit(string type, int time, int food, ManifestUnitStats stats)
		{
			ManifestUnit unit = new ManifestUnit { type = type, time = time, upkeep = 1, tier = 1, training_able = true, stats = stats, ruby = 1 };
			unit.requirements = new ManifestRequirements { time = time, population = 1 };
			unit.requirements.resources.Add(new ManifestPair { key = "food", value = food });
			return unit;
		}
	}

	// The server's own contracts, with the field numbers of the client's privetor.ProtoManifest.

	[ProtoContract]
	public partial class ManifestReply
	{
		// The split-test variant of the building guidance (1 to 3).
		[ProtoMember(11, IsRequired = true)] public int multiplier = 1;
		[ProtoMember(15)] public List<ManifestUnit> units = new List<ManifestUnit>();
		[ProtoMember(20)] public ManifestTroopRecovery troop_recovery;
		[ProtoMember(29)] public List<ManifestRecommendedTroops> recommended_troops = new List<ManifestRecommendedTroops>();
		[ProtoMember(33, IsRequired = true)] public string dragon_feeds;
		[ProtoMember(34, IsRequired = true)] public string dragon_levels;
	}

	[ProtoContract]
	public partial class ManifestUnit
	{
		[ProtoMember(1)] public string type;
		[ProtoMember(2)] public int time;
		[ProtoMember(3)] public ManifestUnitStats stats;
		[ProtoMember(4)] public int upkeep;
		[ProtoMember(5)] public ManifestRequirements requirements;
		[ProtoMember(10)] public int tier;
		[ProtoMember(13)] public bool training_able;
	}

	[ProtoContract]
	public partial class ManifestUnitStats
	{
		[ProtoMember(2)] public int melee;
		[ProtoMember(3)] public int defense;
		[ProtoMember(4)] public int life;
		[ProtoMember(5)] public int speed;
		[ProtoMember(7)] public int load;
		[ProtoMember(9)] public int might;
	}

	[ProtoContract]
	public class ManifestRequirements
	{
		[ProtoMember(2)] public int time;
		[ProtoMember(4)] public int population;
		[ProtoMember(5)] public List<ManifestPair> resources = new List<ManifestPair>();
		[ProtoMember(8)] public List<ManifestPair> research = new List<ManifestPair>();
	}

	[ProtoContract]
	public class ManifestPair
	{
		[ProtoMember(1, IsRequired = true)] public string key;
		[ProtoMember(2, IsRequired = true)] public int value;
	}

	[ProtoContract]
	public class ManifestRecommendedTroops
	{
		[ProtoMember(1, IsRequired = true)] public string type;
		[ProtoMember(2)] public List<ManifestTroopList> recommended_troops = new List<ManifestTroopList>();
	}

	[ProtoContract]
	public class ManifestTroopList
	{
		[ProtoMember(1)] public List<ManifestPair> recommended_troop = new List<ManifestPair>();
	}

	[ProtoContract]
	public class ManifestTroopRecovery
	{
		[ProtoMember(2, IsRequired = true)] public double recovery_rate;
	}

	[ProtoContract]
	public class ManifestEmpty
	{
	}
}
