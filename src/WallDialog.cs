using UnityEngine;
using PrivetorUtilities;

/// <summary>
/// The wall's dialog: the building details tab and the defence tab. Older realms get the defence
/// mode panel ("WallDefense"), realms with wall creatures the creature formation ("WallDragonSelect").
/// </summary>
public class WallDialog : MonoBehaviour, IUIPage
{
	public TabPanel TopTabPanel;
	public BuildingDetails buildingDetailPrefab;
	public WallDefensePanel defensePanelPrefab;
	public WallDragonSelectDetail dragonSelectPrefab;

	private BuildingDetails buildingDetail;
	private object data;

#pragma warning disable 0067
	public event System.EventHandler OpeningComplete;
	public event System.EventHandler ClosingComplete;
	public event System.EventHandler GoBack;
#pragma warning restore 0067

	private void Awake()
	{
		buildingDetail = Instantiate(buildingDetailPrefab) as BuildingDetails;
		TopTabPanel.AddPage("BuildingDetail", DI18n.T("dialogs.tab.detail"), buildingDetail.gameObject);
		if (!DragonKeepProxy.Instance.IsNewReam)
		{
			WallDefensePanel defense = Instantiate(defensePanelPrefab) as WallDefensePanel;
			TopTabPanel.AddPage("WallDefense", DI18n.T("dialogs.tab.wall"), defense.gameObject);
		}
		else
		{
			WallDragonSelectDetail dragons = Instantiate(dragonSelectPrefab) as WallDragonSelectDetail;
			TopTabPanel.AddPage("WallDragonSelect", DI18n.T("dialogs.tab.wall"), dragons.gameObject);
		}
	}

	public BuildingDetails BuildingDetails
	{
		get { return buildingDetail; }
	}

	/// <summary>
	/// The wall building; handed on to the details tab.
	/// </summary>
	public object Data
	{
		get { return data; }
		set
		{
			data = value;
			buildingDetail.Data = value;
		}
	}

	public void Open()
	{
	}

	public void Close()
	{
	}
}
