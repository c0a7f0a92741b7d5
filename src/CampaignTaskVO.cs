
	/// <summary>
	/// Plain data holder pairing a campaign id with a march type and boss flag.
	/// </summary>
	public class CampaignTaskVO
	{
		public int campaignId;
		public string marchType;
        public bool isboss;

        public CampaignTaskVO()
		{}

		/// <summary>
		/// Does nothing.
		/// </summary>
		public void Seed()
		{

		}
	}
