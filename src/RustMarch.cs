/*
 * Adds extension methods to march.March that give a localized type label, or an empty string, for
 * display and look up the march's general through GeneralProxy.
 */
using march;
using UnityEngine;

public static class RustMarch
{
    /// <summary>
    /// Reinforce status is checked first, so it overrides the march type label.
    /// </summary>
    public static string DisplayType(this march.March rustMarch)
    {
        if (rustMarch.march_status == march.MarchStatus.MARCH_STATUS_REINFORCE)
            return PrivetorUtilities.DI18n.T("common.reinforce");

        switch (rustMarch.march_type)
        {
            case march.MarchType.WORLD_BOSS_MARCH:
                return PrivetorUtilities.DI18n.T("common.march");
        }
        // Any march type without a case, when not reinforcing, gets an empty label.
        return string.Empty;
    }

    public static GeneralVO GetGeneralVO(this march.March rustMarch)
    {
        // general_id is cast to int for the lookup, and a miss yields null.
        GeneralVO vo = GeneralProxy.Instance.GetGeneralById((int)rustMarch.general_id);
        if (vo == null) return null;
        return vo;
    }
}
