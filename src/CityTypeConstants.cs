/*
 * City type names, Capital and Outpost, as static readonly strings.
 */
using System;

public class CityTypeConstants
{
    public static readonly String CAPITAL = "Capital";

    public static readonly String OUTPOST = "Outpost";
}
