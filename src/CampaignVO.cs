/*
 * Campaign entry with an image, unit counts and reward counts keyed by string.
 */
using System.Collections.Generic;


	public class CampaignVO : BaseVO
	{
		public int id;
		public string image;
		public Dictionary<string, int> units;
        public Dictionary<string, int> reward;

        public CampaignVO()
		{}
	}
