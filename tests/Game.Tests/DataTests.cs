/*
 * Checks game data as the client reads it: the manifest that ManifestProxy fetches from a local
 * GameServer, the soul tables bundled under Resources, protobuf replies deserialized from
 * hand-written bytes, and the requirement objects that TroopManifestVO builds. Host,
 * ApplicationFacade.Instance, ApplicationVO, ManifestProxy.manifestVO and SoulDataTables are
 * static, so each test that touches them clears them before use and again in finally. The xUnit
 * Collection attribute keeps these tests from running in parallel with others in the "Game"
 * collection, because they share that static state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using StandInServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The game manifest loaded from the stand-in server through ManifestProxy, the
	/// shipped soul tables read into their rows, protobuf replies read the way the proxies read them
	/// (ProtoBuf.Serializer on the reply's bytes), and the requirement rules the troop manifest
	/// builds on.
	/// </summary>
	[Collection("Game")]
	public class DataTests
	{
		[Fact]
		public void ManifestLoadsFromTheServerIntoTroopsRecoveryAndDragonTables()
		{
			// The server runs in-process and its Url becomes the API base below, so the manifest
			// request goes through the real proxy code.
			GameServer server = new GameServer();
			server.Start(0);
			try
			{
				// The static client state is cleared before the load, so nothing left by an
				// earlier test can satisfy it.
				Host.Reset();
				Host.RealTime = true;
				ApplicationFacade.Instance = null;
				ApplicationVO.Clear();
				ManifestProxy.manifestVO = null;
				ApplicationVO.apiServer = server.Url + "api/";
				ApplicationVO.fte_complete = true;
				bool loaded = false;
				ManifestProxy.loadManifest(() => loaded = true, false);
				// RunUntil keeps driving Host until the callback sets the flag or the 300 limit
				// runs out; the assertion fails with the message if it runs out.
				Assert.True(Host.RunUntil(() => loaded, 300), "no manifest in time");

				ManifestVO manifest = ManifestProxy.manifestVO;
				TroopManifestVO conscript = manifest.GetTroopManifestVO("Conscript");
				Assert.Equal(80, conscript.requirementVO.resources["food"]);
				Assert.Equal(20, conscript.load);
				// The capital's troop list holds the same instance that the name lookup returns,
				// not a copy.
				Assert.Same(conscript, manifest.city_troops_list["capital"][1]);
				Assert.Equal(0.5, manifest.troop_recovery_settings.recovery_rate);
				// The level table has one fewer dragon type than GameServer lists, times the
				// maximum level.
				Assert.Equal((GameServer.DragonTypes.Length - 1) * GameServer.DRAGON_MAX_LEVEL, manifest.dragonLevelTable.Count());
				Assert.Equal(40, manifest.dragonFoodTable.GetItem<DragonFoodTemplateVO>("1").times_price[5]);
			}
			finally
			{
				// RealTime is turned off before the server stops, and the statics are cleared
				// again so later tests start empty.
				Host.RealTime = false;
				server.Stop();
				Host.Reset();
				ApplicationFacade.Instance = null;
				ManifestProxy.manifestVO = null;
				ApplicationVO.Clear();
			}
		}

		/// <summary>
		/// Deserializes the way the proxies do, with protobuf-net over a MemoryStream; params lets
		/// each test write its payload inline.
		/// </summary>
		static T Read<T>(params byte[] payload)
		{
			using (MemoryStream stream = new MemoryStream(payload))
				return ProtoBuf.Serializer.Deserialize<T>(stream);
		}

		[Fact]
		public void ShippedSoulTablesAnswerEveryLevelTheSoulScreensLookUp()
		{
			string dir = AppContext.BaseDirectory;
			// Climbs one parent directory at a time from the test output until it reaches the
			// folder that holds Game.csproj, which contains the Resources folder.
			while (!File.Exists(Path.Combine(dir, "Game.csproj")))
				dir = Path.GetDirectoryName(dir);
			Host.Reset();
			Host.ResourcesFolder = Path.Combine(dir, "Resources");
			// Clearing first means every lookup below can only succeed from the tables read in
			// this test.
			SoulDataTables.Clear();
			try
			{
				// No downloaded copy, so each table falls back to its bundled Resources file.
				bool read = false;
				SoulDataTables.ReadSoulDataTables(string.Empty, () => read = true, () => Assert.Fail("a soul table is missing"));
				Assert.True(Host.RunUntil(() => read, 300), "soul tables not read in time");

				Assert.Equal(1, SoulProxy.GetSoulSlotItem(4).slots);
				Assert.Equal(2, SoulProxy.GetSoulSlotItem(5).slots);
				// Every soul level a slot allows has a buff of each type and a set bonus.
				int maxLevel = SoulProxy.GetSoulSlotItem(10).max_level;
				Assert.Equal(maxLevel, SoulDataTables.TSoulSet.Count());
				foreach (string type in SoulProxy.SoulType.Values)
					for (int level = 1; level <= maxLevel; level++)
						Assert.NotNull(SoulProxy.GetSoulBuffItem(type, level));
				// SoulType maps the enum's int value to the string key that buff lookups use.
				Assert.Equal(0.03f, SoulProxy.GetSoulBuffItem(SoulProxy.SoulType[(int)soul.SoulType.RANGED_ATTACK], 3).value);
				Assert.Equal(0.05f, SoulProxy.GetSoulSetItem(5).value);
			}
			finally
			{
				SoulDataTables.Clear();
				Host.Reset();
			}
		}

		[Fact]
		public void SoulInfoReplyFillsSlotsAndWareAndKeepsPieceCountUnsent()
		{
			// slot 1 holds soul 0x20003 (type 2, level 3); the ware has 4 of it; no piece count.
			soul.SoulInfoRes res = Read<soul.SoulInfoRes>(
				0x12, 0x06, 0x08, 0x01, 0x10, 0x83, 0x80, 0x08,
				0x1A, 0x06, 0x08, 0x83, 0x80, 0x08, 0x10, 0x04);

			// protobuf-net reports a field that was absent from the payload through its Specified
			// flag, not through a zero value.
			Assert.False(res.soul_piece_qtySpecified);
			Assert.Single(res.slot_soul_list);
			Assert.Equal(1u, res.slot_soul_list[0].slot);
			// A soul id holds the type in the upper 16 bits and the level in the lower bits: (2 <<
			// 16) | 3 = 0x20003, the same value the ware entry carries.
			Assert.Equal((2u << 16) | 3u, res.slot_soul_list[0].soul);
			Assert.Single(res.soul_list);
			Assert.Equal(0x20003u, res.soul_list[0].soul);
			Assert.Equal(4ul, res.soul_list[0].quantity);

			// A reply that carries only the piece count sets the flag.
			soul.SoulInfoRes withPieces = Read<soul.SoulInfoRes>(0x08, 0x09);
			Assert.True(withPieces.soul_piece_qtySpecified);
			Assert.Equal(9u, withPieces.soul_piece_qty);
		}

		[Fact]
		public void RelicSoulExchangeListReadsSoulTypePairs()
		{
			relic.SoulListForExchangeRes res = Read<relic.SoulListForExchangeRes>(
				0x0A, 0x04, 0x08, 0x02, 0x10, 0x05,
				0x0A, 0x05, 0x08, 0x05, 0x10, 0xAC, 0x02);

			Assert.Equal(2, res.lv1_soul_list.Count);
			Assert.Equal(soul.SoulType.LIFE, res.lv1_soul_list[0].soul_type);
			Assert.Equal(5ul, res.lv1_soul_list[0].quantity);
			Assert.Equal(soul.SoulType.RANGED_ATTACK, res.lv1_soul_list[1].soul_type);
			Assert.Equal(300ul, res.lv1_soul_list[1].quantity);
		}

		[Fact]
		public void SevenDayClaimReplyCarriesSignInStateAndItems()
		{
			seven_day_sign_in.ClaimRewardRes res = Read<seven_day_sign_in.ClaimRewardRes>(
				0x0A, 0x04, 0x08, 0x03, 0x10, 0x07,
				0x12, 0x05, 0x0A, 0x01, (byte)'a', 0x10, 0x02,
				0x1A, 0x05, 0x0A, 0x01, (byte)'a', 0x10, 0x0C);

			Assert.True(res.sign_in_info.daySpecified);
			Assert.Equal(3u, res.sign_in_info.day);
			Assert.Equal(7u, res.sign_in_info.reward_bit);
			Assert.Equal("a", res.reward[0].item);
			Assert.Equal(2ul, res.reward[0].quantity);
			Assert.Equal(12ul, res.player_items[0].quantity);
		}

		[Fact]
		public void TroopRecoveryCostComesFromUnitRecoveryWithMetalAsOre()
		{
			privetor.UnitVO unit = new privetor.UnitVO { type = "Conscript" };
			privetor.UnitRecoveryVO recovery = new privetor.UnitRecoveryVO
			{
				unit = "Conscript", food = 10, gold = 5, metal = 7, stone = 0, wood = 3, recovery_time = 12
			};
			TroopManifestVO troop = new TroopManifestVO(unit, recovery);

			RequirementsVO cost = troop.recoveryRequirementVO;
			// The record's metal is stored under the resource key "ore", and no "metal" key is
			// added.
			Assert.Equal(7, cost.resources["ore"]);
			Assert.False(cost.resources.ContainsKey("metal"));
			Assert.Equal(10, cost.resources["food"]);
			// Repeated reads return the same cached object.
			Assert.Same(cost, troop.recoveryRequirementVO);
		}

		[Fact]
		public void TrainCostOfManyScalesResourcesAndPopulationButNotPrerequisites()
		{
			privetor.ProtoRequirementsVO record = new privetor.ProtoRequirementsVO { population = 1, time = 30, level = 0 };
			record.resources.Add(new privetor.StringIntPair { key = "food", value = 50 });
			record.buildings.Add(new privetor.StringIntPair { key = "Garrison", value = 2 });
			privetor.UnitVO unit = new privetor.UnitVO { type = "Conscript", requirements = record };
			TroopManifestVO troop = new TroopManifestVO(unit, null);

			RequirementsVO one = troop.requirementVO;
			// The clone is multiplied, so the manifest's shared requirementVO stays as it is.
			RequirementsVO many = one.clone();
			many.Multiply(4);

			// Each amount is scaled by 4: food 50×4=200, population 1×4=4, time 30×4=120. The
			// Garrison level of 2 is a prerequisite, so it is not scaled.
			Assert.Equal(200, many.resources["food"]);
			Assert.Equal(4, many.population);
			Assert.Equal(120, many.time);
			Assert.Equal(2, many.buildings["Garrison"]);
			// The manifest's requirements stay those of one troop.
			Assert.Equal(50, one.resources["food"]);
			Assert.Equal(1, one.population);
			// Without recovery data, recovery costs what training costs.
			Assert.Same(one, troop.recoveryRequirementVO);
		}
	}
}
