/*
 * Office quarter slot data. Each slot has an open flag, a required office level and a general. The
 * counts allowed_general_quantity and owned_general_quanity give the quota that the save dialog
 * shows.
 */
using System.Collections.Generic;

public class OfficeQuarterSlotsVO 
{
	public class OfficeQuarterSlot 
	{
		public bool opened;
		public int need_office_level;
		public NpcGeneralVO general;
	}
	
	public class NpcGeneralVO
	{
		public long id;
		public string name;
		public int level;
		public int price;
		public float defense;
		public float attack;
		public string pic_square;
	}

	public List<OfficeQuarterSlot> slots;
	public int allowed_general_quantity;
	public int owned_general_quanity;
	public bool free_play;
	public List<string> completed_quests;
}
