/// <summary>
/// A soul value tied to an integer slot number.
/// </summary>
public class SlotSoul : SoulVO
{
    public int slot;
}
