/*
 * Page of mail notifications plus the highest notification ids reported.
 */
using System.Collections.Generic;

public class AvAMailResponse
{
	public List<AvAMailVO> notifications;
	public int max_notification_id;
	public int player_max_notification_id;
}
