/*
 * Turns diplomacy indices into localized labels. The order is 0 friendly, 1 neutral, 2 hostile, in
 * both the item list and the index lookup.
 */
using System.Collections.Generic;
using PrivetorUtilities;

public class AllianceDiplomacyGroup {

	public const string DIPLAMACYGROUP_FRIENDLY = "dialogs.alliance.diplomacy-friendly";

	public const string DIPLAMACYGROUP_NEUTRAL = "dialogs.alliance.diplomacy-neutral";

	public const string DIPLAMACYGROUP_HOSTILE = "dialogs.alliance.diplomacy-hostile";

	public UIImageButton btnSearch;

	public UILabel lblDiplomacyBg;
	public UIPopupList cbxDiplomacy;

	/// <summary>
	/// Filled on the first GetItems call, so the translations stay fixed from that point on.
	/// </summary>
	private static List<string> items;
	public static List<string> GetItems() {
		if (items == null) {
			items = new List<string>(){DI18n.T(DIPLAMACYGROUP_FRIENDLY), DI18n.T(DIPLAMACYGROUP_NEUTRAL), DI18n.T(DIPLAMACYGROUP_HOSTILE)};
		}

		return items;
	}

	/// <summary>
	/// Any index other than 0, 1 or 2 returns an empty string.
	/// </summary>
	public static string GetAllianceDiplomacyByIndex(int index) {
		string diplomacy = string.Empty;
		if (index == 0) {
			diplomacy = DI18n.T(DIPLAMACYGROUP_FRIENDLY);
		}
		else if (index == 1) {
			diplomacy = DI18n.T(DIPLAMACYGROUP_NEUTRAL);
		}
		else if (index == 2) {
			diplomacy = DI18n.T(DIPLAMACYGROUP_HOSTILE);
		}

		return diplomacy;
	}
}
