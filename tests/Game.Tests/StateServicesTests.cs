/*
 * Exercises game state and services against shared static state: the constructor and Dispose reset
 * the host, facade instance, manifest and translations around every test, so each test starts from
 * empty globals. The "Game" collection keeps these tests from running in parallel with others that
 * touch the same statics. Some tests also set ApplicationVO fields directly and clear or restore
 * them before returning.
 */
using System;
using System.Collections.Generic;
using System.IO;
using KBN.DataTable;
using PrivetorUtilities;
using UnityEngine;
using Xunit;

/// <summary>
/// Game state and services: the data tables' rules, the translations read from the
/// shipped Resources folder, the session state's rules, the player's quests and requirements, the local
/// caches (the heart beat is CoreTests' map job's).
/// </summary>
[Collection("Game")]
public class StateServicesTests : IDisposable
{
	public StateServicesTests()
	{
		Host.Reset();
		// Points at the repository's Resources folder so DI18n.Load reads the shipped translation
		// table.
		Host.ResourcesFolder = Path.Combine(GameTest.RepoRoot(), "Resources");
		ApplicationFacade.Instance = null;
		ManifestProxy.manifestVO = null;
		DI18n.Clear();
	}

	/// <summary>
	/// Repeats the reset so that leftovers from this test do not reach tests in other classes.
	/// </summary>
	public void Dispose()
	{
		Host.Reset();
		ApplicationFacade.Instance = null;
		ManifestProxy.manifestVO = null;
		DI18n.Clear();
	}

	[Fact]
	public void DataTableSkipsTheHeaderKeysOnColumnsAndReplacesARowInPlace()
	{
		var table = new DataTable();
		// Columns 1 and 2 (type, level) form the key. The header row and the blank line are
		// skipped, which leaves rows 1, 2 and 3.
		table.UpdateItemsFromString<CSV_Soul_Buf>("id,type,level,value\r\n1,life,1,0.5\r\n\r\n2,life,2,0.75\r\n3,speed,1,0.25\r\n", 1, 2);
		// Row 4 has the same key (life, 1) as row 1, so it replaces row 1 and the count stays 3.
		table.UpdateItemsFromString<CSV_Soul_Buf>("id,type,level,value\n4,life,1,0.9\n", 1, 2);

		Assert.Equal(3, table.Count());
		Assert.True(table.Contains("speed", "1"));
		Assert.False(table.Contains("speed", "2"));
		Assert.Equal(0.9f, table.GetItem<CSV_Soul_Buf>("life", "1").value);
		var order = new List<int>();
		table.Each(item => order.Add(((CSV_Soul_Buf)item).id));
		// Row 4 sits first because the replacement keeps row 1's position.
		Assert.Equal(new[] { 4, 2, 3 }, order);
	}

	[Fact]
	public void TranslationsLoadFromTheShippedTableAndFallBack()
	{
		Assert.False(DI18n.IsInitialized());
		// Before Load, T returns the key itself.
		Assert.Equal("common.ok", DI18n.T("common.ok"));

		bool loaded = false;
		// The callback has already run by the next assert, so loading finishes within this call.
		DI18n.Load("xx", () => loaded = true);

		Assert.True(loaded);
		Assert.True(DI18n.IsInitialized());
		Assert.Equal("OK", DI18n.T("common.ok"));
		Assert.Equal("OK", "common.ok".T());
		Assert.Equal("no.such.key", DI18n.T("no.such.key"));
		Assert.False(DI18n.Exist("no.such.key"));
		// The dictionary value 5 fills the "title" placeholder.
		Assert.Equal("Free Speed-up (5 min)", DI18n.T("items.freespeedup.title", new Dictionary<string, object> { { "title", 5 } }));
		// A placeholder with no value in the dictionary is left as written.
		Assert.Equal("%{a} and b", DI18n.ReplaceString("%{a} and %{b}", new Dictionary<string, object> { { "b", "b" } }));
	}

	[Fact]
	public void FeatureFlagsComeFromTheManifest()
	{
		// With no manifest, every flag reads false.
		Assert.False(ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.TROOP_TIER));
		ManifestProxy.manifestVO = new ManifestVO
		{
			feature_flags = new Dictionary<int, bool>
			{
				{ (int)ApplicationVO.EFeatureID.TROOP_TIER, true },
				{ (int)ApplicationVO.EFeatureID.GLORY_POINT, false },
			}
		};

		Assert.True(ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.TROOP_TIER));
		Assert.False(ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.GLORY_POINT));
		// An id that is missing from feature_flags reads false.
		Assert.False(ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.MARCH_SPEED_UP));
	}

	[Fact]
	public void CurrentRetentionIsTheFirstWhoseWindowHasNotClosed()
	{
		PlayerProxy.Instance.PlayerVO.installed_timestamp = 1000;
		ApplicationVO.CurrentServerTime = 1000 + 100000;
		ApplicationVO.postLoginData = new PostLoginData { result = new PostLoginData.PostResponseResult
		{
			nday_retention = new Dictionary<string, Retention>
			{
				{ "day1", new Retention { name = "day1", claim_after = 0, claim_before = 86400 } },
				{ "day3", new Retention { name = "day3", claim_after = 172800, claim_before = 259200 } },
				{ "day2", new Retention { name = "day2", claim_after = 86400, claim_before = 172800 } },
			}
		} };

		// Elapsed time is 100000 s, past day1's 86400 limit and inside day2's window. day2 wins
		// even though day3 is listed first, so the result does not follow insertion order.
		Assert.Equal("day2", ApplicationVO.CurRetention.name);
		ApplicationVO.CurrentServerTime = 1000 + 300000;
		// At 300000 s every window has closed.
		Assert.Null(ApplicationVO.CurRetention);

		ApplicationVO.Clear();
		Assert.Null(ApplicationVO.CurRetention);
		// Restores the real clock for later tests.
		ApplicationVO.CurrentServerTime = Utils.ToUnixTime(DateTime.Now);
	}

	[Fact]
	public void QuestBitStringsReadBackAsTheQuestsTheyWereMadeFrom()
	{
		ManifestProxy.manifestVO = new ManifestVO
		{
			recommended_quests = new[] { "q0", "q1", "q2", "q3", "q4", "q5", "q6", "q7", "q8" }
		};
		var completed = new List<string> { "q0", "q5", "q8" };
		var claimed = new List<string> { "q2" };
		var quests = new PlayerQuestsVO
		{
			completed = PlayerQuestsVO.questsToBitStr(completed),
			claimed = PlayerQuestsVO.questsToBitStr(claimed),
		};

		var proxy = new PlayerProxy();
		proxy.SeedPlayerQuests(quests);

		Assert.Equal(completed, proxy.PlayerVO.completed_quests);
		Assert.Equal(claimed, proxy.PlayerVO.claimed_quests);
		// Seeding null empties the lists.
		proxy.SeedPlayerQuests(null);
		Assert.Empty(proxy.PlayerVO.completed_quests);
	}

	[Fact]
	public void FreeSpeedUpAddsTheAllianceShareOnlyInAnAlliance()
	{
		var proxy = new PlayerProxy();
		ApplicationVO.free_speedup_base = 300;
		ApplicationVO.free_speedup_alliance = 60;
		ApplicationVO.free_speedup_pay = 120;
		ApplicationVO.is_pay = true;

		proxy.UpdateFreeSpeedUpTime();
		// Not in an alliance: 300 + 120 = 420.
		Assert.Equal(420, ApplicationVO.free_speedup);

		proxy.PlayerVO.alliance = new AllianceVO();
		// UpdateFreeSpeedUpTime is not called again, yet the value becomes 300 + 60 + 120 = 480.
		Assert.Equal(480, ApplicationVO.free_speedup);

		ApplicationVO.Clear();
		proxy.UpdateFreeSpeedUpTime();
		Assert.Equal(0, ApplicationVO.free_speedup);
	}

	[Fact]
	public void NumbersShortenFromTheirThreshold()
	{
		Assert.Equal("1,234,567", 1234567.FormattedNumber());
		Assert.Equal("999", Utils.NumSimlify(999));
		// 1999 gives 1.9K, not 2.0K, so the digits are truncated.
		Assert.Equal("1.9K", Utils.NumSimlify(1999));
		Assert.Equal("999,999", Utils.NumSimlify2(999999));
		Assert.Equal("-2.5M", DOAMath.NumSimlify(-2500000));
		// The true flag keeps one decimal: 12345 becomes 12.3K.
		Assert.Equal("12.3K", DOAMath.NumSimlify(12345, true));
		Assert.Equal("7B", Utils.NumSimlify(7000000000L));
	}

	[Fact]
	public void DurationsFormatByUnits()
	{
		Assert.Equal("1h 2m 5s", StringFormatter.FormatTime(3725));
		Assert.Equal("0s", StringFormatter.FormatTime(-5));
		// 90125 s is 1d 1h 2m 5s. A limit of 2 keeps the first two units.
		Assert.Equal("1d 1h", StringFormatter.FormatTime4(90125, 2));
		// 3605 s gives "1h 0m", so a zero unit still counts toward the limit.
		Assert.Equal("1h 0m", StringFormatter.FormatTime6(3605, 2));
		Assert.Equal("02:05", StringFormatter.FormatTime5(125, false));
		Assert.Equal("1d 01:02:05", StringFormatter.FormatTime5D(90125));
	}

	[Fact]
	public void CacheDatabaseTakesValuesAsParameters()
	{
		// A unique file name keeps separate runs from sharing a database.
		string path = Path.Combine(Path.GetTempPath(), "state-services-" + Guid.NewGuid().ToString("N") + ".sqdb");
		DbAccess db = DbAccess.GetInstance(path, "test");
		try
		{
			db.CreateTable("messages", new[] { "id", "body" }, new[] { "INTEGER", "TEXT" });
			Assert.Equal(1, db.InsertIntoSpecific("messages", new[] { "id", "body" }, new[] { "7", "it's \"quoted\"" }));
			// The SQL-looking value must be stored as literal text and not run.
			db.UpdateIntoSpecific("messages", new[] { "body" }, new[] { "x'); DROP TABLE messages; --" }, "id = 7");
			db.CloseSqlConnection();

			// The test expects the query to work after the connection was closed.
			var reader = db.ExecuteQuery("SELECT body FROM messages WHERE id = 7");
			Assert.True(reader.Read());
			Assert.Equal("x'); DROP TABLE messages; --", reader.GetString(0));
			reader.Close();
		}
		finally
		{
			db.CloseSqlConnection();
			// Clearing the pools releases pooled connections so the file can be deleted.
			Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
			File.Delete(path);
		}
	}
}
