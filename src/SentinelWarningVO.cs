/*
 * Holds one sentinel warning: its id, its arrival time and a flat list of warning strings.
 */
using System.Collections.Generic;

public class SentinelWarningVO
{
    public int id;
    public int arrives_at;
    public List<string> warnings;
}
