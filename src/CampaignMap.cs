/*
 * Builds the campaign map's ten clickable tiles and sets each tile's visual state from campaign
 * progress. Awake creates the tiles at the positions of placeholder children and shares the
 * colored and gray atlases through static fields on CampaignMapTile. UpdateUI must run after
 * Awake, because it walks the tile list Awake builds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CampaignMap : MonoBehaviour
{
	public static readonly int TileCount = 10;

	public UIAtlas CampaignAtlas;
	public UIAtlas CampaignAtlasGray;
	public GameObject CampaignMapTilePrefab;
	public Action<int> OnCampaignMapTileClickHander;
	public BattleReportBox BattleReportBox;

	private List<CampaignMapTile> m_tiles;
	
	private void Awake()
	{
		// Tiles are built only in play mode, so an editor-time Awake adds no clones.
		if (!Application.isPlaying)
			return;
		
		m_tiles = new List<CampaignMapTile>();
		for (int i = 0; i < TileCount; i++)
		{
			var tileName = string.Format("CampaignMapTile{0}", i+1);
			var tile = Instantiate(CampaignMapTilePrefab) as GameObject;
			tile.transform.parent = this.transform;
			tile.transform.localScale = Vector3.one;
			// Each clone copies the position of child CampaignMapTile1 through CampaignMapTile10.
			// npcid is 1-based to match those names.
			tile.transform.localPosition = transform.FindChild(tileName).gameObject.transform.localPosition;
			var tileBT = tile.GetComponent<CampaignMapTile>();
			tileBT.npcid = i + 1;
			tileBT.OnClickAction = OnCampaignMapTileClick;
			m_tiles.Add(tileBT);
		}
		// Static fields, so every tile shares these atlases.
		CampaignMapTile.CampaignAtlas = CampaignAtlas;
		CampaignMapTile.CampaignAtlasGray = this.CampaignAtlasGray;
	}

	/// <summary>
	/// reportStatus is indexed by npcid - 1 and needs at least TileCount entries. The current id is
	/// clamped to 10. The last tile shows ARMOR when npcArmor is set and it has no report. Tiles
	/// before the current one show REPORTREADY or PROCESSED, and tiles after it show UNABLE. The
	/// current tile shows REPORTREADY if it has a report, otherwise PROCESSING while its status is
	/// not NONE, otherwise PROCESSREADY. With current 4, tile 2 with no report is PROCESSED.
	/// </summary>
	public void UpdateUI(int current_npc_id, CampaignProxy.kCampaignStatus current_npc_status, bool[] reportStatus, bool npcArmor = false)
	{
		current_npc_id = Math.Min(current_npc_id, CampaignMap.TileCount);
		foreach (CampaignMapTile tile in m_tiles)
		{
			if(tile.npcid == CampaignMap.TileCount 
			   && !reportStatus[tile.npcid - 1]
			   && npcArmor)
			{
				tile.UpdateUI(CampaignMapTile.kCampaignTileStatus.ARMOR);
			}
			else if (tile.npcid < current_npc_id)
			{
				if (reportStatus[tile.npcid - 1])
				{
					tile.UpdateUI(CampaignMapTile.kCampaignTileStatus.REPORTREADY);
				}
				else
				{
					tile.UpdateUI(CampaignMapTile.kCampaignTileStatus.PROCESSED);
				}
			}
			else if (tile.npcid == current_npc_id)
			{
				if (reportStatus[tile.npcid - 1])
				{
					tile.UpdateUI(CampaignMapTile.kCampaignTileStatus.REPORTREADY);
				}
				else if (current_npc_status != CampaignProxy.kCampaignStatus.NONE)
				{
					tile.UpdateUI(CampaignMapTile.kCampaignTileStatus.PROCESSING);
				}
				else
				{
					tile.UpdateUI(CampaignMapTile.kCampaignTileStatus.PROCESSREADY);
				}
			}
			else
			{
				tile.UpdateUI(CampaignMapTile.kCampaignTileStatus.UNABLE);
			}
		}
	}

	private void OnCampaignMapTileClick(int campaignid)
	{
		OnCampaignMapTileClickHander(campaignid);
	}
}
