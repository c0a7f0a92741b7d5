/*
 * Building action reply: a job, updated resource and item counts, the building and the player.
 */
using System.Collections.Generic;


	public class BuildingResponse : BaseVO
	{
		public BuildingResult result;

		public class BuildingResult
		{
			public JobVO job;
			public Dictionary<string, long> resources;
			public Dictionary<string, int> items;
			public BuildingVO city_building;
			public PlayerVO player;
		}
	}
