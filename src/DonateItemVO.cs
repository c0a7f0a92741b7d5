/// <summary>
/// Carries one donation request: item name, count donated and token value.
/// </summary>
public class DonateItemVO
{
	public string name;
	
	public int count;
	
	public int token;
}
