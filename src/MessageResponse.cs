/*
 * Holds report notifications, their category and a string-keyed message_ids dictionary inside a
 * nested result.
 */
using System.Collections.Generic;


public class MessageResponse : BaseVO
{
	public MessageResult result;
	
	public class MessageResult
	{
		public List<MessageVO> report_notifications;
		public string category;
		public Dictionary<string,object> message_ids;
	}
}
