/*
 * Carries the data for creating an alliance and turns the player's stored tag and time flags into
 * localized display strings. UpdatePlayerStyle rebuilds the interests and availabilityTimes lists
 * from GameSettings. PlayStyle and OnlineTimes then join those lists for display, falling back to
 * a localized no-value text when a list is empty.
 */
using System.Collections.Generic;
using PrivetorUtilities;
public class CreateAllianceVO
{
    public int allianceId;
    public string distance;
    public List<string> interests = new List<string>();
    public string cities;
    public List<string> availabilityTimes = new List<string>();
    public string comments;

    private string playerName;
    public int playerLevel;
    public long playerMight;
    public static string CREATE_ALLIANCE = "createalliance";
    public enum JoinAction { JOIN_REVIEW = 2 }

    public bool isViewAllAlliance = false;
    public CreateAllianceVO() { }

    public string PlayerName
    {
        get
        {
            return playerName;
        }

        set
        {
            playerName = value;
        }
    }

    public string PlayStyle
    {
        get
        {
            string allPlayStyle = string.Empty;
            for (int i = 0; i < interests.Count; i++)
            {
                allPlayStyle += interests[i] + " , ";
            }
            // Each entry is followed by " , " and only the last two characters are cut; e.g.
            // entries A and B build "A , B , " and return "A , B " with a trailing space.
            return allPlayStyle.Length ==0? DI18n.T("common.no-value"):allPlayStyle.Substring(0, allPlayStyle.Length - 2);
        }
    }

    public string OnlineTimes
    {
        get
        {
            string allOnlineTime = string.Empty;
            for(int i=0;i< availabilityTimes.Count;i++)
            {
                allOnlineTime += availabilityTimes[i] + " , ";
            }
			return allOnlineTime.Length == 0 ? DI18n.T("common.no-value") : allOnlineTime.Substring(0, allOnlineTime.Length - 2) ;
        }
    }

    /// <summary>
    /// Both lists are cleared first, so repeated calls don't duplicate entries. The code reads
    /// tags[0..4] and times[0..3], so the GameSettings arrays need at least five and four elements.
    /// Only a value of exactly 1 turns a flag on.
    /// </summary>
    public void UpdatePlayerStyle()
    {
        interests.Clear();
        availabilityTimes.Clear();
        int[] tags = GameSettings.GetAllianceTags();
        int[] times = GameSettings.GetAllianceTimes();
        if (tags[0] == 1) { interests.Add(DI18n.T("dialogs.alliance.newbie"));}

	if (tags[1] == 1) { interests.Add (DI18n.T("dialogs.alliance.raiding")); }

	if (tags[2] == 1) { interests.Add (DI18n.T("dialogs.alliance.casual")); }

	if (tags[3] == 1) { interests.Add (DI18n.T("dialogs.alliance.growth")); }

	if (tags[4] == 1) { interests.Add (DI18n.T("dialogs.alliance.role")); }

        if (times[0] == 1) { availabilityTimes.Add("00:00-6:00"); }

	if (times[1] == 1) { availabilityTimes.Add("6:00-12:00"); }

	if (times[2] == 1) { availabilityTimes.Add("12:00-18:00"); }

	if (times[3] == 1) { availabilityTimes.Add("18:00-24:00"); }

    }
}
