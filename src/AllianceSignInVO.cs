/*
 * Alliance sign-in configuration: sign_in maps item names to quantities, and sign_count maps
 * threshold strings to per-threshold player and alliance rewards.
 */
using System.Collections.Generic;

public class AllianceSignInVO
{
    public class AllianceSignInContain
    {
        public int index;
        public Dictionary<string, int> player;
        public Dictionary<string, int> alliance;
    }

    public Dictionary<string, int> sign_in;
    public Dictionary<string, AllianceSignInContain> sign_count;
}
