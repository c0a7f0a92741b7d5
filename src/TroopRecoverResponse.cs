/*
 * Troop recovery reply: ids, rubies, recovery state and string-keyed unit counts.
 */
using System.Collections.Generic;

public class TroopRecoverResult
{
	public long report_notification_id;
	public int rubies;
	public int notification_id;
	public int recovery_state;
	public Dictionary<string, int> troop_units;
}

public class TroopRecoverResponse : BaseVO
{
	public TroopRecoverResult result;
}
