/*
 * Fills the detail page header for one march: the general's portrait, name in its quality color
 * and level, plus colour-tagged type, status, location and unit total lines. UpdateGeneralContent
 * is virtual, so a subclass can change the general part while UpdateContent keeps the rest.
 */
using UnityEngine;


public class DeploymentGeneralItem : MonoBehaviour {

	public LoadTexture image;
	public UILabel name;
	public UILabel level;
	private Color? defaultNameColor;
	
	public UILabel status;
	public UILabel type;
	public UILabel location;
	public UILabel lblTotal;
    public GeneralIcoGroup icoGroup;
	
	
	protected virtual void UpdateGeneralContent(March vo)
	{
		// Captures the label's starting color once, before any quality color overwrites it, so the
		// empty-general branch can restore it later.
		if(defaultNameColor == null) defaultNameColor = name.color;
		if(vo.generalVO != null)
		{
			image.spriteName = vo.generalVO.icon;
			name.text = vo.generalVO.name;
			name.color = GeneralConsts.GetQualityColor(vo.generalVO.quality);
			// A level of 0 shows nothing; a level of 5 shows a space, the localized abbreviation
			// and then 5.
			level.text = vo.generalVO.level == 0 ? string.Empty : " " + PrivetorUtilities.DI18n.T("common.level-abbreviation")+ vo.generalVO.level.ToString();
		}
		else
		{
			image.spriteName = "empty_general";
			name.text = PrivetorUtilities.DI18n.T("common.generalshow") + ": -";
			name.color = defaultNameColor.Value;
			level.text = string.Empty;
		}
	}
	
	
	
	public void UpdateContent(CityDetail city,March vo)
	{
        icoGroup.SetData(vo.generalVO);
        
		UpdateGeneralContent(vo); 
		
		// Each line puts the lblC colour tag before its caption and the tC tag before its value.
		string lblC = "[503018]";
		string tC = "[000000]";
		
		type.text = lblC + PrivetorUtilities.DI18n.T("common.type") + ": " + tC + vo.DisplayType;
		// The status value is itself localized, using the march status appended to "common." as
		// the key.
		status.text = lblC + PrivetorUtilities.DI18n.T("common.status") + " : " + tC + PrivetorUtilities.DI18n.T("common." + vo.status);
		location.text = lblC + PrivetorUtilities.DI18n.T("common.location") + ": " + tC + "[" + vo.x +", "+ vo.y +"]";
		lblTotal.text = lblC + PrivetorUtilities.DI18n.T("common.total") + ": " + tC + vo.UnitSum;
	}

}
