/// <summary>
/// Base soul value holding a single int, typeAndLevel, which SlotSoul and WareSoul extend.
/// </summary>
public class SoulVO
{
    public int typeAndLevel;
}
