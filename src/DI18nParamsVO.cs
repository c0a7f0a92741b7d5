/*
 * Base holder of a string-keyed parameter map, which the parameterless constructor leaves null.
 */
#region using

using System.Collections.Generic;
using privetor;

#endregion

public class DI18nParamsVO
{
	public DI18nParamsVO()
	{
	}

    protected Dictionary<string, object> _keyParams;

    public DI18nParamsVO(Dictionary<string, object> keyParams)
    {
        _keyParams = keyParams;
    }
}
