/*
 * One row of the deployment list. UpdateContent stores the city and march, then fills the
 * general's portrait, name and level and the colour-tagged status, type, location and total lines.
 * The background button and the details action raise events carrying that city and march.
 * GetGeneralVOFrom and ItemPressed are virtual, so a subclass can choose which general is shown
 * and how clicks are reported.
 */
using UnityEngine;

using System;


public class DeploymentListItem : MonoBehaviour {
	public UISlicedSprite line;
	public LoadTexture image;
	public UILabel lblName;
	public UILabel lblLevel;
	
	public UILabel status;
	public UILabel type;
	public UILabel location;
	public UILabel total;
	public UISprite arrow;
	public UIButton bgButton;

	public UISprite attackBuff;
	
	public GeneralIcoGroup icoGroup;
	
	public event EventHandler<ItemEventArgs> clickHandler;
    public event EventHandler<ItemEventArgs> clickDetails;
	
	
    public CityDetail city;
	public March march;
	
	
	public class ItemEventArgs : EventArgs
    {
		public CityDetail city;
        public March march;
		public ItemEventArgs(CityDetail city,March march)
		{
			this.city = city;
			this.march = march;
		}
    }	
	
	void Awake()
	{
		// UIButtonMessage calls ItemPressed on this object by name on click, so renaming that
		// method would silently break the row click.
		UIButtonMessage me = bgButton.gameObject.AddComponent<UIButtonMessage>();
		me.target = gameObject;
		me.functionName = "ItemPressed";
		me.trigger = UIButtonMessage.Trigger.OnClick;
		// The arrow is optional; when one is assigned, it starts hidden.
		if (arrow != null) arrow.gameObject.SetActive(false);
	}
	
	protected virtual void ItemPressed()
	{
		// The event is invoked directly, so the owning list must subscribe before the row can be
		// clicked; createItem does this at once.
		clickHandler(this,new ItemEventArgs(this.city,this.march));
	}
	
	protected virtual GeneralVO GetGeneralVOFrom(March vo)
	{
		return vo.generalVO;
	}
	
	public void UpdateContent(CityDetail city,March vo)
	{
		this.city = city;
		this.march = vo;
		// The icon group always gets the march's own general, while the labels below use
		// GetGeneralVOFrom, which a subclass may override.
		icoGroup.SetData(vo.generalVO);
		
		GeneralVO generalVO = GetGeneralVOFrom(vo);
		
		if(generalVO != null)
		{
			// A level of 0 or below gives empty text but leaves the label active; a level of 3
			// gives a black tag, the abbreviation and 3.
			string lvl = generalVO.level <= 0 ? string.Empty : "[000000]" + PrivetorUtilities.DI18n.T("common.level-abbreviation") + generalVO.level;
			lblName.text = "[" + GeneralConsts.GetQualityColorString(generalVO.quality) + "]" + generalVO.name;
			image.spriteName = generalVO.icon;
			lblLevel.text = lvl;
			lblLevel.gameObject.SetActive(true);
		}
		else
		{
			image.spriteName = "empty_general";
			lblName.text = PrivetorUtilities.DI18n.T("common.generalshow") + ": -";
			// With no general the level label is hidden, and the next call that has a general
			// turns it back on.
			lblLevel.gameObject.SetActive(false);
		}
		
		string lblC = "[503018]";
		string tC = "[000000]";
		
		status.text = lblC + PrivetorUtilities.DI18n.T("common.status") + ": " + tC + PrivetorUtilities.DI18n.T("common."+vo.status);
		type.text = lblC + PrivetorUtilities.DI18n.T("common.type") + ": " + tC + vo.DisplayType;
		location.text = lblC + PrivetorUtilities.DI18n.T("common.location") + ": " + tC + "[" + vo.x + ", "+ vo.y +"]";
		total.text = lblC + PrivetorUtilities.DI18n.T("common.total") +": " + tC + vo.UnitSum;
	}
	
	public void OnDetails()
	{
		clickDetails(this, new ItemEventArgs(this.city,this.march));
	}
}
