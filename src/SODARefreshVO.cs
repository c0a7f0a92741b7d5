/// <summary>
/// Response data carrying only a refreshed player certificate string.
/// </summary>
public class SODARefreshVO : BaseVO
{
    public string playerCertificate;
}
