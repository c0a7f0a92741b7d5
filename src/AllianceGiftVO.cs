using System.Collections.Generic;

/// <summary>
/// What the alliance gift page shows: the alliance's gift level and points, the points the level
/// needs, and the gifts loaded so far (a page at a time, totalGift in all).
/// </summary>
public class AllianceGiftVO
{
	public class GiftVO
	{
		public int id;
		public int gift_id;
		public string title;
		/// <summary>
		/// Server time (seconds) when the gift expires.
		/// </summary>
		public int endTime;

		public bool IsExpired
		{
			get { return endTime <= ApplicationVO.CurrentServerTime; }
		}
	}

	public string title;
	public string level;
	public string desc;
	public string pointDesc;
	public string noGiftDesc;
	public int currentLevel;
	public int currentLevelGiftPoint;
	public int totalLevelTotalGiftPoint;
	public int currentPage;
	public int totalGift;
	public List<GiftVO> gifts = new List<GiftVO>();
}
