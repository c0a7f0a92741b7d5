/// <summary>
/// Response data carrying one recommended alliance, alongside whatever it inherits from BaseVO.
/// </summary>
public class RecommendedTopAllianceResponse:BaseVO 
{
    public AllianceVO alliance;
}
