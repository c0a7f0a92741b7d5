using System;
using System.Collections.Generic;
using JsonFx.Json;
using PureMVC.Patterns;
using UnityEngine;

/// <summary>
/// The terrain of the world map. mapData holds a byte per tile (the tile at (x, y) at y + x *
/// mapWidth): the tile type's index in the high four bits, its level in the low four. Map caches the
/// MapTerrainVO of the tiles around the view, which MapView shows.
///
/// LoadNewTerrain asks the server for the tiles of an area (GET map/simple.json with min_x, min_y,
/// max_x, max_y; the maxima excluded), answered as HttpMapResponse: map_simple is the Base64 of 13
/// bytes a tile, x by x and within x y by y: the type and level byte, then the occupying player's id,
/// his alliance's id and the tile's own id (the wild's, as the player's wilds name it) (4 bytes each,
/// big-endian; 0 for none). The server pushes changed tiles on
/// the socket the same way, as a JSON message of type "map_simple" whose data holds the area and
/// map_simple. LoadMapJson asks for the names of the players, alliances and alliance bases of an
/// area (GET map.json, answered as NewMapResponse; players and alliances keyed by their id). Once
/// tiles are in, cmdMapSocketData is sent and PostOnSocketData runs.
/// </summary>
public class MapProxy : Proxy
{
	public const string NAME = "mapProxy";
	public const string MAP_SOCKET_TYPE = "map_simple";
	private const int TILE_RECORD = 13;

	private static readonly string[] TILE_TYPES = new string[]
	{
		string.Empty,
		MapConstants.GRASSLAND,
		MapConstants.LAKE,
		MapConstants.FOREST,
		MapConstants.MOUNTAIN,
		MapConstants.HILL,
		MapConstants.BOG,
		MapConstants.PLAIN,
		MapConstants.CITY,
		MapConstants.OUTPOST,
		MapConstants.ANTHROPUSCAMP,
		MapConstants.RESERVED,
		MapConstants.WILDBOSS,
		MapConstants.WILDBOSSCASTAL,
		MapConstants.FOG,
		MapConstants.ALLIANCEBASE,
	};

	private static MapProxy instance;

	public static MapProxy Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new MapProxy();
			}
			return instance;
		}
		set { instance = value; }
	}

	public int mapWidth = MapConstants.COLS;
	public int mapHeight = MapConstants.ROWS;
	protected byte[] mapData;
	// The notification sent when new tiles are in.
	protected string cmdMapSocketData = "map_socket_data";

	// Respawn times of wild tiles by the key DropListItem makes of their place.
	public Dictionary<string, long> mapCD = new Dictionary<string, long>();

	private MapVO map;
	private int mapBufferLen;
	private int mapCols;
	private int mapRows;
	private Vector2 lastFrom;
	private Vector2 lastTo;
	private bool hasLoaded;
	private Dictionary<string, NewMapResponse.PlayerInfo> playerInfos = new Dictionary<string, NewMapResponse.PlayerInfo>();
	private Dictionary<string, NewMapResponse.AllianceInfo> allianceInfos = new Dictionary<string, NewMapResponse.AllianceInfo>();
	private List<NewMapResponse.AllianceBaseInfo> allianceBases = new List<NewMapResponse.AllianceBaseInfo>();

	public MapProxy() : this(NAME)
	{
	}

	protected MapProxy(string name) : base(name)
	{
	}

	public SocketConnection socket
	{
		get { return ApplicationFacade.Instance.MainContainer.socket; }
	}

	/// <summary>
	/// The cache of the tiles around the view; made anew when the map's size or the chunk size changed.
	/// </summary>
	public MapVO Map
	{
		get
		{
			int bufferLen = MapMeditor.CHUNK_LEN * MapMeditor.TILE_LEN;
			if (map == null || mapBufferLen != bufferLen || mapCols != mapWidth || mapRows != mapHeight)
			{
				map = new MapVO(mapWidth, mapHeight, PlayerProxy.Instance.PlayerVO);
				mapBufferLen = bufferLen;
				mapCols = mapWidth;
				mapRows = mapHeight;
			}
			return map;
		}
	}

	/// <summary>
	/// The distance between two tiles of a map that wraps at cols and rows, the short way round.
	/// </summary>
	public static double CaculateDistance(int cols, int rows, Vector2 start, Vector2 end)
	{
		double dx = Math.Abs(start.x - end.x);
		double dy = Math.Abs(start.y - end.y);
		dx = Math.Min(dx, cols - dx);
		dy = Math.Min(dy, rows - dy);
		return Math.Sqrt(dx * dx + dy * dy);
	}

	public void UpdateInfoToListFromQueue(string key, long expired)
	{
		mapCD[key] = expired;
	}

	/// <summary>
	/// The tile at (x, y) (wrapped into the map), or null when it is not loaded.
	/// </summary>
	public MapTerrainVO GetTerrainVO(int x, int y)
	{
		int lx = MapVO.GetLimitedCoordX(x, mapWidth);
		int ly = MapVO.GetLimitedCoordY(y, mapHeight);
		MapTerrainVO vo = Map.GetTerrain(lx, ly);
		if (vo != null && vo.x == lx && vo.y == ly)
		{
			return vo;
		}
		return null;
	}

	/// <summary>
	/// Sets the cached tile at (x, y) to the type and level mapData holds for it, making it when the
	/// cache has none; who occupies it is left as it was.
	/// </summary>
	public MapTerrainVO UpdateTerrainCache(int x, int y)
	{
		if (mapData == null)
		{
			LoadBasicData();
		}
		int lx = MapVO.GetLimitedCoordX(x, mapWidth);
		int ly = MapVO.GetLimitedCoordY(y, mapHeight);
		MapTerrainVO vo = Map.GetTerrain(lx, ly);
		if (vo == null || vo.x != lx || vo.y != ly)
		{
			vo = MapTerrainVOFactoryMethod();
			Map.SetTerrain(lx, ly, vo);
		}
		int value = mapData[ly + lx * mapWidth];
		vo.Parse(lx, ly, getTileType(value >> 4), value & 0x0F, vo.boosts);
		return vo;
	}

	/// <summary>
	/// Copies the names the player changed (city and player name) into the cached tile.
	/// </summary>
	public void UpdateTerrainName(MapTerrainVO vo)
	{
		MapTerrainVO cached = GetTerrainVO(vo.x, vo.y);
		if (cached == null)
		{
			return;
		}
		cached.playerName = vo.playerName;
		cached.cityName = vo.cityName;
		if (cached.playerInfo != null)
		{
			cached.playerInfo.player_name = vo.playerName;
			cached.playerInfo.city_name = vo.cityName;
		}
	}

	public void LoadNewTerrain(Vector2 from, Vector2 to)
	{
		lastFrom = from;
		lastTo = to;
		hasLoaded = true;
		SendNotification("load_map_start");
		Dictionary<string, string> area = AreaParams((int)from.x, (int)from.y, (int)to.x, (int)to.y);
		DServerConnection.instance.Get<HttpMapResponse>("map/simple.json", area, (response) =>
		{
			SendNotification("load_map_end");
			if (response != null && response.result != null)
			{
				ApplyTiles((int)from.x, (int)from.y, (int)to.x, (int)to.y, response.result.map_simple);
			}
		}, (error) =>
		{
			SendNotification("load_map_end");
		}, false, true, false);
	}

	/// <summary>
	/// Loads again the area loaded last (after the socket came back).
	/// </summary>
	public void ReLoadNewTerrain()
	{
		if (hasLoaded)
		{
			LoadNewTerrain(lastFrom, lastTo);
		}
	}

	/// <summary>
	/// bound is (min x, min y, max x, max y).
	/// </summary>
	public void LoadMapJson(Vector4 bound)
	{
		Dictionary<string, string> area = AreaParams((int)bound.x, (int)bound.y, (int)bound.z, (int)bound.w);
		DServerConnection.instance.Get<NewMapResponse>("map.json", area, (response) =>
		{
			if (response == null || response.result == null)
			{
				return;
			}
			NewMapResponse.NewMapResponseResult result = response.result;
			if (result.player_infos != null)
			{
				foreach (KeyValuePair<string, NewMapResponse.PlayerInfo> info in result.player_infos)
				{
					playerInfos[info.Key] = info.Value;
				}
			}
			if (result.alliance_infos != null)
			{
				foreach (KeyValuePair<string, NewMapResponse.AllianceInfo> info in result.alliance_infos)
				{
					allianceInfos[info.Key] = info.Value;
				}
			}
			if (result.alliance_base_infos != null)
			{
				allianceBases.RemoveAll(b => b.x >= result.min_x && b.x < result.max_x && b.y >= result.min_y && b.y < result.max_y);
				allianceBases.AddRange(result.alliance_base_infos);
			}
			for (int x = result.min_x; x < result.max_x; x++)
			{
				for (int y = result.min_y; y < result.max_y; y++)
				{
					MapTerrainVO vo = GetTerrainVO(x, y);
					if (vo != null)
					{
						ApplyInfos(vo);
					}
				}
			}
			OnTilesChanged();
		}, null, false, true, false);
	}

	public bool IsMapSocket(string data)
	{
		if (string.IsNullOrEmpty(data) || data.IndexOf(MAP_SOCKET_TYPE, StringComparison.Ordinal) < 0)
		{
			return false;
		}
		try
		{
			SocketData message = JsonReader.Deserialize<SocketData>(data);
			return message != null && message.type == MAP_SOCKET_TYPE;
		}
		catch (Exception)
		{
			return false;
		}
	}

	public void OnSocketData(object sender, DefaultSocketConnection.SocketEventArgs e)
	{
		if (!IsMapSocket(e.Data))
		{
			return;
		}
		Dictionary<string, object> data = JsonReader.Deserialize<SocketData>(e.Data).data;
		ApplyTiles(Convert.ToInt32(data["min_x"]), Convert.ToInt32(data["min_y"]),
			Convert.ToInt32(data["max_x"]), Convert.ToInt32(data["max_y"]), Convert.ToString(data["map_simple"]));
	}

	protected virtual void PostOnSocketData()
	{
	}

	protected virtual MapTerrainVO MapTerrainVOFactoryMethod()
	{
		return new MapTerrainVO();
	}

	/// <summary>
	/// Makes mapData for the whole map, every tile not loaded yet.
	/// </summary>
	protected virtual void LoadBasicData()
	{
		mapData = new byte[mapWidth * mapHeight];
	}

	protected virtual string getTileType(int index)
	{
		return TILE_TYPES[index];
	}

	private void ApplyTiles(int minX, int minY, int maxX, int maxY, string encoded)
	{
		if (mapData == null)
		{
			LoadBasicData();
		}
		byte[] tiles = Convert.FromBase64String(encoded ?? string.Empty);
		int offset = 0;
		for (int x = minX; x < maxX; x++)
		{
			for (int y = minY; y < maxY && offset + TILE_RECORD <= tiles.Length; y++, offset += TILE_RECORD)
			{
				int lx = MapVO.GetLimitedCoordX(x, mapWidth);
				int ly = MapVO.GetLimitedCoordY(y, mapHeight);
				mapData[ly + lx * mapWidth] = tiles[offset];
				MapTerrainVO vo = UpdateTerrainCache(lx, ly);
				vo.playerId = ReadInt(tiles, offset + 1);
				vo.allianceId = ReadInt(tiles, offset + 5);
				vo.id = ReadInt(tiles, offset + 9);
				ApplyInfos(vo);
			}
		}
		OnTilesChanged();
	}

	private void ApplyInfos(MapTerrainVO vo)
	{
		NewMapResponse.PlayerInfo player = null;
		NewMapResponse.AllianceInfo alliance = null;
		if (vo.playerId != 0)
		{
			playerInfos.TryGetValue(vo.playerId.ToString(), out player);
		}
		if (vo.allianceId > 0)
		{
			allianceInfos.TryGetValue(vo.allianceId.ToString(), out alliance);
		}
		vo.playerInfo = player;
		vo.allianceInfo = alliance;
		vo.playerName = player != null ? player.player_name : string.Empty;
		vo.cityName = player != null ? player.city_name : string.Empty;
		vo.allianceBaseInfo = allianceBases.Find(b => b.x == vo.x && b.y == vo.y);
	}

	private void OnTilesChanged()
	{
		SendNotification(cmdMapSocketData);
		PostOnSocketData();
	}

	private static int ReadInt(byte[] bytes, int offset)
	{
		return (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];
	}

	private static Dictionary<string, string> AreaParams(int minX, int minY, int maxX, int maxY)
	{
		Dictionary<string, string> area = new Dictionary<string, string>();
		area.Add("min_x", minX.ToString());
		area.Add("min_y", minY.ToString());
		area.Add("max_x", maxX.ToString());
		area.Add("max_y", maxY.ToString());
		return area;
	}
}
