using UnityEngine;

/// <summary>
/// Places the tiles of a wrapping map of cols by rows on the ground plane (x, z). A step along x
/// moves by tileStepX and a step along y by tileStepY (a diamond grid by default). World tile
/// coordinates are those of the map; local ones count from the tile under the centre of the view,
/// over a window of tilesCntX by tilesCntY tiles starting at (tilesLocalBeginX, tilesLocalBeginY).
/// </summary>
public class MapLayout
{
	public Vector3 tileStepX = new Vector3(256f, 0f, 128f);
	public Vector3 tileStepY = new Vector3(256f, 0f, -128f);

	protected int _tilesCntX = 15;
	protected int _tilesCntY = 15;
	protected Camera _camera;

	private int _cols = MapConstants.COLS;
	private int _rows = MapConstants.ROWS;
	// The ground point under the centre of the view, in the space of TilePosition.
	private Vector3 _groundPosition = Vector3.zero;

	public MapLayout(int cols, int rows)
	{
		_cols = cols;
		_rows = rows;
	}

	public MapLayout(Camera camera)
	{
		_camera = camera;
	}

	public int tilesCntX { get { return _tilesCntX; } }
	public int tilesCntY { get { return _tilesCntY; } }
	public int tilesLocalBeginX { get { return -_tilesCntX / 2; } }
	public int tilesLocalBeginY { get { return -_tilesCntY / 2; } }

	public void SetTileWidth(float width)
	{
		tileStepX.Set(width, 0, width * 0.5f);
		tileStepY.Set(width, 0, -width * 0.5f);
	}

	/// <summary>
	/// Moves the centre of the view to a ground point.
	/// </summary>
	public void Refresh(Vector3 groundPosition)
	{
		_groundPosition = groundPosition;
	}

	public Vector3 GroundPosition()
	{
		return _groundPosition;
	}

	public Vector3 TilePosition(int x, int y)
	{
		return tileStepX * x + tileStepY * y;
	}

	public Vector3 TilePosition(Coord coord)
	{
		return TilePosition(coord.x, coord.y);
	}

	/// <summary>
	/// The tile under the centre of the view, not wrapped into the map.
	/// </summary>
	public Coord Center()
	{
		// Solves groundPosition = x * tileStepX + y * tileStepY on the ground plane.
		float det = tileStepX.x * tileStepY.z - tileStepY.x * tileStepX.z;
		if (det == 0)
		{
			return new Coord(0, 0);
		}
		float fx = (_groundPosition.x * tileStepY.z - tileStepY.x * _groundPosition.z) / det;
		float fy = (tileStepX.x * _groundPosition.z - _groundPosition.x * tileStepX.z) / det;
		return new Coord(Mathf.RoundToInt(fx), Mathf.RoundToInt(fy));
	}

	public Vector3 CenterPosition()
	{
		return TilePosition(Center());
	}

	public virtual Vector3 World2Local(Vector3 position)
	{
		return position - _groundPosition;
	}

	/// <summary>
	/// The local coordinate of a world tile: its offset from the centre tile, taken the short way
	/// round the wrapping map.
	/// </summary>
	public Coord WorldTileCoord2Local(Coord world)
	{
		Coord center = Center();
		return new Coord(ShortOffset(world.x - center.x, _cols), ShortOffset(world.y - center.y, _rows));
	}

	public Coord LocalTileCoord2World(Coord local, bool limit)
	{
		Coord center = Center();
		Coord world = new Coord(center.x + local.x, center.y + local.y);
		if (limit)
		{
			world.x = MapVO.LimitTerrainCoord(world.x, 0, _cols);
			world.y = MapVO.LimitTerrainCoord(world.y, 0, _rows);
		}
		return world;
	}

	/// <summary>
	/// Where the world tile (x, y) of a cols by rows map is drawn: the copy of it nearest the centre
	/// of the view.
	/// </summary>
	public Vector3 TileWorldPosition(int x, int y, int cols, int rows)
	{
		Coord center = Center();
		int dx = ShortOffset(x - center.x, cols);
		int dy = ShortOffset(y - center.y, rows);
		return TilePosition(center.x + dx, center.y + dy);
	}

	/// <summary>
	/// Whether the local tile (x, y) falls within what the camera sees of the ground: within the
	/// half width of its view at the distance of the ground, plus one tile.
	/// </summary>
	public bool IsTileVisible(int x, int y, Camera camera)
	{
		Vector3 tile = CenterPosition() + TilePosition(x, y);
		Vector3 offset = tile - _groundPosition;
		offset.y = 0;
		float distance = camera != null ? Vector3.Distance(camera.transform.localPosition, _groundPosition) : 0;
		float fov = camera != null ? camera.fieldOfView : 60f;
		float halfWidth = distance * Mathf.Tan(fov * 0.5f * Mathf.Deg2Rad) * Screen.width / Mathf.Max(1, Screen.height);
		return offset.magnitude <= halfWidth + tileStepX.magnitude;
	}

	private static int ShortOffset(int offset, int size)
	{
		if (size <= 0)
		{
			return offset;
		}
		offset = MapVO.LimitTerrainCoord(offset, 0, size);
		if (offset > size / 2)
		{
			offset -= size;
		}
		return offset;
	}
}
