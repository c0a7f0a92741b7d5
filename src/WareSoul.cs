/// <summary>
/// A soul value with a quantity count.
/// </summary>
public class WareSoul : SoulVO
{
    public int quantity;
}
