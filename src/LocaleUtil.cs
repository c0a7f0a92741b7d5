/// <summary>
/// Locale helpers of the settings' help pages.
/// </summary>
public static class LocaleUtil
{
	/// <summary>
	/// Names the player's account and language to the feedback (UserVoice) page: the lowercase MD5
	/// of "naid=...&amp;language=...".
	/// </summary>
	public static string UservoiceHash
	{
		get
		{
			string query = string.Format("naid={0}&language={1}", ApplicationVO.naid, GameSettings.getGameLanguage());
			return PrivetorLab.Util.KUtil.getMD5Hash(query).ToLower();
		}
	}
}
