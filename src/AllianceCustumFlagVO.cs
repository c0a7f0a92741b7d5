/// <summary>
/// Data holder for a custom alliance flag's position, name, unlock condition and value.
/// </summary>
public class AllianceCustumFlagVO
{
	public string position;

	public string name;

	public string unlock_condition;

	public int value;
}
