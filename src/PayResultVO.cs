/// <summary>
/// Holds a payment result with success text, an order id and ruby mine statuses.
/// </summary>
public class PayResultVO : BaseVO
{
	public Result result;
	
	public class Result{
		public string success;
		public string orderid;
		public System.Collections.Generic.List<RubymineStatus> ruby_mine_status;
	}
}
