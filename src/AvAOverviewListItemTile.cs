/*
 * Fills one tile row and lets a click jump to that tile on the map. UpdateContent picks "_g"
 * grassland icon and background variants when AvAProxy.MAPTYPE is grassland, and hides the
 * alliance name, flag and backdrop when the tile has no alliance name. OnLocateTile closes the
 * overview dialog and then broadcasts the tile coordinates.
 */
using UnityEngine;
using PrivetorUtilities;

public class AvAOverviewListItemTile : DListItem 
{
	public UILabel Name;
	public UILabel Coordinate;
	public UILabel ScoreTip;
	public UILabel AllianceName;
	public UILabel Desc;
	public UISprite TileIcon;
	public LoadTexture Bg;
	public AllianceFlagView FlagView;
	public GameObject AllianceNameBG;

	public AvAProxy.OverviewTileInfo m_data; 

	public static string TypeName = "AvAOverviewListItemTile";

	public override string Type
	{
		get	{ return TypeName; }
	}
	
	/// <summary>
	/// Does nothing while the overview's alliance filter is open, so a click meant for the filter
	/// does not leave the dialog.
	/// </summary>
	public void OnLocateTile()
	{
		AvAOverviewDialogMediator mediator = ApplicationFacade.Instance.RetrieveMediator("AvAOverviewDialog") as AvAOverviewDialogMediator;
		if(mediator.isAllianceFilterOpen())
		{
			return;
		}
		(ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy).CloseDialogByID("AvA_Overview");
		ApplicationFacade.Instance.SendNotification("avaLocateTile", new Vector2(m_data.m_x, m_data.m_y));
	}
	protected override void Awake()
	{
		base.Awake();
	}
	public override void UpdateContent()
	{
		base.UpdateContent();
		Name.text = m_data.m_name;
		Coordinate.text = m_data.m_coordiate;
		ScoreTip.text = m_data.m_scoreTip;
		Desc.text = m_data.m_desc;

		if (AvAProxy.MAPTYPE == "grassland")
		{
			TileIcon.spriteName = m_data.m_type + "_g";
			Bg.spriteName = "ava_overview_tile_bg_g";
		}
		else 
		{
			TileIcon.spriteName = m_data.m_type;
			Bg.spriteName = "ava_overview_tile_bg";
		}
		if(string.IsNullOrEmpty(m_data.m_allianceName))
		{
			AllianceName.gameObject.SetActive(false);
			FlagView.gameObject.SetActive(false);
			AllianceNameBG.SetActive(false);
		}
		else
		{
			AllianceName.gameObject.SetActive(true);
			FlagView.gameObject.SetActive(true);

			// With an alliance name but no flag, the flag view is shown without being set, keeping
			// whatever flag it last displayed.
			if (m_data.m_flag != null) 
			{
				FlagView.SetFlag(m_data.m_flag);
			}
			 
			AllianceNameBG.SetActive(true);
			AllianceName.text = m_data.m_allianceName;
		}
	}
}
