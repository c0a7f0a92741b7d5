/*
 * Holds one sentinel warning: its id, its arrival time, and its warning strings nested under
 * details.
 */
using System.Collections.Generic;

public class AvASentinelWarningVO
{
    public class Detail
    {
        public List<string> warnings;
    }
    public int id;
    public int arrives_at;
    public Detail details;
}
