/// <summary>
/// Numbers shortened for small labels (resource bars, owned counts).
/// </summary>
public static class DOAMath
{
    /// <summary>
    /// From a million up "5.6M" or "7B"; below that with separators ("12,345"), or, with
    /// fromThousands, "12.3K" from a thousand up.
    /// </summary>
    public static string NumSimlify(long number, bool fromThousands = false)
    {
        return PrivetorUtilities.Utils.Abbreviate(number, fromThousands ? 1000L : 1000000L);
    }
}
