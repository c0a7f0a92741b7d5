/*
 * Reads per-level building parameter maps stored under each level's decimal string key.
 */
#region using

using System.Collections.Generic;
using privetor;
using System.Linq;

#endregion

public class DI18nBuildingParamsVO : DI18nParamsVO
{
    public DI18nBuildingParamsVO(Dictionary<string, object> keyParams)
        : base(keyParams)
    {
    }


    public Dictionary<string, object> GetKeyParams(int level)
    {
        // With 3 entries, level 4 returns null while level 3 reads key "3"; an in-range level with
        // no such key throws KeyNotFoundException, and a value that is not a map yields null.
        if (level > _keyParams.Count)
        {
            return null;
        }
        else
        {
            return _keyParams[level.ToString()] as Dictionary<string, object>;
        }
    }
}
