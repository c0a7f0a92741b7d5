/*
 * Models a paged alliance wall. The result holds a count, the current page and a list of messages,
 * and each message carries its sender as a player record with level, might and race.
 */
using System.Collections.Generic;

public class AllianceWallResponse : BaseVO
{
	public AllianceWallResponse.AllianceWallResult result;
	
	public class AlliancePlayer
	{
		public int id;
		public int level;
		public long might;
		public string name;
		public string race;
		public string type;
	}
	/// <summary>
	/// AllianceSender wraps a player with membership details such as role, approval and login
	/// times. Wall messages reference AlliancePlayer directly instead.
	/// </summary>
	public class AllianceSender
	{
		public bool approved;
		public string created_at;
		/// <summary>
		/// Each timestamp comes in two string forms: plain and with an _i suffix.
		/// </summary>
		public string created_at_i;
		public int id;
		public int in_alliance;
		public string last_login_at;
		public string last_login_at_i;
		public AllianceWallResponse.AlliancePlayer player;
		public string role;
		public string source;
	}
	public class AllianceMessage
	{
		public int id;
		public string message;
		public string created_at;
		public AllianceWallResponse.AlliancePlayer sender;
		public bool selected;
		public bool isShowRemove;
		public string arena_title;
	}
	public class AllianceWall
	{
		public int count;
		public int current_page;
		public List<AllianceWallResponse.AllianceMessage> list;
	}
	public class AllianceWallResult
	{
		public AllianceWallResponse.AllianceWall walls;
	}
}
