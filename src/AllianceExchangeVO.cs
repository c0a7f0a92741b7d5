/*
 * Holds the outcome of an exchange: a status flag, an error message, and resulting resource
 * amounts and item counts.
 */
using System.Collections.Generic;

public class AllianceExchangeVO : BaseVO
{
	public bool status;
	public AllianceExchangeVO.Result result;
	public string error_msg;
	public class Result
	{
		public Dictionary<string, long> resources;
		public Dictionary<string, int> items;
	}
}
