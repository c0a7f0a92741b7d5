/// <summary>
/// Response data holding a success value as a string, and a transaction id.
/// </summary>
public class SODARedemptionVO : BaseVO
{
    public string success;
    public string transactionId;
}
