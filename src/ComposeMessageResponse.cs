/*
 * Response wrapper whose nested result carries message ids in a string-keyed map of untyped
 * values.
 */
using System.Collections.Generic;

public class ComposeMessageResponse : BaseVO
{


	public ComposeMessageResponse.ComposeMessageResult result;
    public class ComposeMessageResult
    {
        public Dictionary<string, object> message_ids;

        public ComposeMessageResult()
	    {

	    }
    }

	public ComposeMessageResponse()
	{
	}
}
