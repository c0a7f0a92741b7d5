using UnityEngine;

public class ArenaConstants {
	
	/// <summary>
	/// 設定公會競技場 排名
	/// </summary>
	/// <param name="rankIco">Rank ico.</param>
	/// <param name="title">Title.</param>
	/// <param name="lblTitle">Lbl title.</param>
	/// <param name="originPos">Origin position.</param>
	public static void SetRank(UISprite rankIco, string title ,UILabel lblTitle = null, 
		Vector3 originPos = new Vector3()) {
		
		if (rankIco != null) {
			if (string.IsNullOrEmpty(title)) {
				rankIco.spriteName = "rank0";
			} else {
				rankIco.spriteName = title;
			}
		}
	}
	
	public static bool IsFeatureEnabled
	{
		get
		{
			return true;
		}
	}
}
