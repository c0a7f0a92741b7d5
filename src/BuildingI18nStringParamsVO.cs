/*
 * Wraps a BuildingI18nStringParams instance, holding it in a single public field.
 */
#region using

using privetor;

#endregion

public class BuildingI18nStringParamsVO
{
    public BuildingI18nStringParams _buildingParamsVO;

    public BuildingI18nStringParamsVO(BuildingI18nStringParams vo)
    {
        this._buildingParamsVO = vo;
    }
}
