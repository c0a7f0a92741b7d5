/*
 * Lists alliance-versus-alliance report entries, each with sending and receiving alliance ids,
 * player names and a winner value.
 */
using System.Collections.Generic;

	/// <summary>
	/// Added for Alliance Reports and Notifications
	/// </summary>
	public class AvAAllianceReportsResponse
	{
		public List<ReportItem> reports;

		public class ReportItem
		{
			public int id;
			public int from_ava_alliance_id;
			public int to_ava_alliance_id;
			public string from_ava_player_name;
			public string to_ava_player_name;
			public int report_id;
			public int created_at;
			public int winner;

			/// <summary>
			/// When from_ava_alliance_id equals the argument the result is YOUR_ADVENTURE,
			/// otherwise YOUR_DEFENSE; for example, from 7 with argument 9 gives defense.
			/// </summary>
			public int GetCategory(int alliance)
			{
				return ( from_ava_alliance_id == alliance ) ? (int)ReportVO.Categories.YOUR_ADVENTURE : (int)ReportVO.Categories.YOUR_DEFENSE;
			}
		}
	}
