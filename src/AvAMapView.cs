/*
 * Draws the AvA map as a MapView subclass. Start works out four corner positions from the tile
 * layout and loads four selectable areas from the map-area table. The overridden hooks supply the
 * AvA grid size, terrain source, proxy and gesture. Tiles on the grid edge get a two-point border
 * line, tiles outside the grid are hidden, and Plain tiles can be selected only inside the loaded
 * areas. A second march line container is kept in step with the layout next to the inherited one.
 * MoveCamera keeps the camera inside the quadrilateral spanned by the corners, shifted back in z.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class AvAMapView : MapView
{
	/// <summary>
	/// Second march line set. Start sets its IsOthers flag, and the methods ending in 2 plus
	/// SyncTilesPosition drive it.
	/// </summary>
	public MarchLineContainer marchLineContainer2;

	/// <summary>
	/// Areas where Plain tiles can be selected, filled in Start. x and y hold begin_x and begin_y,
	/// while width and height hold end_x and end_y, so width and height are end coordinates rather
	/// than sizes.
	/// </summary>
	private Rect m_rcLT = new Rect();
	private Rect m_rcRT = new Rect();
	private Rect m_rcLB = new Rect();
	private Rect m_rcRB = new Rect();

	/// <summary>
	/// Shift subtracted from every corner's z while MoveCamera tests the camera position, and again
	/// in its final z clamp.
	/// </summary>
	const float BOUND_OFFSET_Z = 1000;
	/// <summary>
	/// World positions of grid corners (0,0), (COLS,ROWS), (COLS,0) and (0,ROWS). Their x and z
	/// define the four camera boundary lines.
	/// </summary>
	Vector3 boundL;
	Vector3 boundR;
	Vector3 boundT;
	Vector3 boundB;

	void Start ()
	{
		string mapType = AvAProxy.MAPTYPE;
		boundL = layout.TilePosition (new Coord (0, 0));
		boundR = layout.TilePosition (new Coord (MapConstants.AVA_COLS, MapConstants.AVA_ROWS));
		boundT = layout.TilePosition (new Coord (MapConstants.AVA_COLS, 0));
		boundB = layout.TilePosition (new Coord (0, MapConstants.AVA_ROWS));

		// Each area row is keyed by the map type plus "1" to "4", one row per rect.
		CSV_Map_Areas mapArea = CSVReader.DT_AVA_MAP_AREAS.GetItem<CSV_Map_Areas> (new string[]{mapType, "1"});
		m_rcLT.x = (float)mapArea.begin_x;
		m_rcLT.y = (float)mapArea.begin_y;
		m_rcLT.width = (float)mapArea.end_x;
		m_rcLT.height = (float)mapArea.end_y;

		mapArea = CSVReader.DT_AVA_MAP_AREAS.GetItem<CSV_Map_Areas> (new string[]{mapType, "2"});
		m_rcRT.x = (float)mapArea.begin_x;
		m_rcRT.y = (float)mapArea.begin_y;
		m_rcRT.width = (float)mapArea.end_x;
		m_rcRT.height = (float)mapArea.end_y;

		mapArea = CSVReader.DT_AVA_MAP_AREAS.GetItem<CSV_Map_Areas> (new string[]{mapType, "3"});
		m_rcLB.x = (float)mapArea.begin_x;
		m_rcLB.y = (float)mapArea.begin_y;
		m_rcLB.width = (float)mapArea.end_x;
		m_rcLB.height = (float)mapArea.end_y;

		mapArea = CSVReader.DT_AVA_MAP_AREAS.GetItem<CSV_Map_Areas> (new string[]{mapType, "4"});
		m_rcRB.x = (float)mapArea.begin_x;
		m_rcRB.y = (float)mapArea.begin_y;
		m_rcRB.width = (float)mapArea.end_x;
		m_rcRB.height = (float)mapArea.end_y;

		if (mapType == "grassland") {
			Texture2D texture = Resources.Load<Texture2D> ("AvAMapTile/grassland");
			ground.renderer.material.mainTexture = texture;
		}

		// The second container's lines are flagged as belonging to others.
		marchLineContainer2.IsOthers = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		gesture.Update ();
	}

	public override void SwapTileLevel ()
	{
		// Redraws the level display of every tile currently in the display list.
		foreach (MapView.DisplayData displayData in displayList) {
			displayData.tile.UpdateLevelDisp (true);
		}
	}

	protected override void SyncTilesPosition ()
	{
		base.SyncTilesPosition ();
		// Refreshes the second container with the same layout, so both line sets follow the tiles.
		marchLineContainer2.Refresh (layout);

	}

	public void UpdateMarchLine2 (IList<JobVO> list)
	{
		marchLineContainer2.UpdateMarchLine (list, layout);
	}

	public void RemoveMarch2 (long marchId)
	{
		marchLineContainer2.RemoveMarch (marchId);
	}

	public void RemoveMarchWhenApplicationActive (IList<JobVO> list)
	{
		marchLineContainer.RemoveMarchWhenApplicationActive (list);
	}

    	public void RemoveMarchWhenApplicationActive2(IList<JobVO> list)
    	{
    		marchLineContainer2.RemoveMarchWhenApplicationActive (list);
    	}
    	
	protected override bool CheckIfCanSelect (MapTerrainVO vo)
	{
		// Non-Plain tiles can always be selected. A Plain tile must lie inside one of the four
		// areas, with both ends included. For example, with an area from (10,10) to (20,20), a
		// Plain tile at (20,15) passes and one at (21,15) does not.
		if (vo.type != "Plain") {
			return true;
		}
		if (vo.x >= m_rcLT.x && vo.x <= m_rcLT.width && vo.y >= m_rcLT.y && vo.y <= m_rcLT.height) {
			return true;
		}
		if (vo.x >= m_rcRT.x && vo.x <= m_rcRT.width && vo.y >= m_rcRT.y && vo.y <= m_rcRT.height) {
			return true;
		}
		if (vo.x >= m_rcLB.x && vo.x <= m_rcLB.width && vo.y >= m_rcLB.y && vo.y <= m_rcLB.height) {
			return true;
		}
		if (vo.x >= m_rcRB.x && vo.x <= m_rcRB.width && vo.y >= m_rcRB.y && vo.y <= m_rcRB.height) {
			return true;
		}
		return false;
	}

	protected override MapTerrainVO GetTerrainVO (int x, int y)
	{
		return mapData.GetTerrain (x, y);
	}

	protected override BaseGesture gestureFactoryMethod ()
	{
		return new AvAMapViewGesture (this);
	}

	protected override MapProxy mapProxyFactoryMethod ()
	{
		return AvAProxy.Instance;
	}

	protected override int getMapCols ()
	{
		return MapConstants.AVA_COLS;
	}

	protected override int getMapRows ()
	{
		return MapConstants.AVA_ROWS;
	}
	protected override void setTileTexture (MapTile tile, MapTerrainVO terrain)
	{
		tile.SetTexture (terrain, true);
		// The border is set up each time the texture is applied, so a reused tile object loses any
		// earlier border state.
		setBoarder (tile, terrain);
	}

	void setBoarder (MapTile tile, MapTerrainVO vo)
	{
		// Hidden first, so tiles away from the edge never keep a border from an earlier use.
		tile.border.gameObject.SetActive (false);
		// lineMax is derived from the row count and is also the x limit in the branches below.
		int lineMax = MapConstants.AVA_ROWS - 1;
		if (vo.x == 0 || vo.y == MapConstants.AVA_ROWS - 1 || vo.x == MapConstants.AVA_COLS - 1 || vo.y == 0) {
			tile.border.gameObject.SetActive (true);
			LineRenderer border = tile.border;
			Vector3 vet1 = new Vector3 (-150, 0, 0);
			Vector3 vet2 = new Vector3 (0, 0, 120);
			// Branch order decides the corners: (0,0) and (lineMax,0) take the y==0 placement, and
			// (lineMax,lineMax) takes the y==lineMax placement. Tiles next to a corner get a
			// longer segment end.
			if (vo.y == 0 && (vo.x >= 0 && vo.x <= lineMax)) {
				border.transform.localPosition = new Vector3 (17, -9, 15);
				border.transform.localRotation = Quaternion.Euler (27, 353, 353);
				
			} else if (vo.x == 0 && (vo.y > 0 && vo.y <= lineMax)) {
				border.transform.localPosition = new Vector3 (-16, -10, 7);
				border.transform.localRotation = Quaternion.Euler (353, 267, 325);
				if (vo.y == 1) {
					vet2 = new Vector3 (150, 0, 240);
				}
			} else if (vo.y == lineMax && (vo.x > 0 && vo.x <= lineMax)) {
				border.transform.localPosition = new Vector3 (168, 70, -115);
				border.transform.localRotation = Quaternion.Euler (27, 353, 353);
				if (vo.x == 1) {
					vet1 = new Vector3 (-300, 0, -120);
				}
			} else if (vo.x == lineMax && (vo.y > 0 && vo.y < lineMax)) {
				border.transform.localPosition = new Vector3 (138, -82, 139);
				border.transform.localRotation = Quaternion.Euler (353, 267, 325);
				if (vo.y == 1) {
					vet2 = new Vector3 (150, 0, 240);
				}
				if (vo.y == (lineMax - 1)) {
					vet1 = new Vector3 (-300, 0, -120);
				}
			}
			
			// Each edge tile draws one 6-wide segment in the border's local space, from vet1 to
			// vet2.
			border.material.color = Color.red;
			border.SetColors (Color.black, Color.black);
			border.SetWidth (6, 6);
			border.SetVertexCount (2);
			border.SetPosition (0, vet1);
			border.SetPosition (1, vet2);
		}
	}

	protected override bool earlyCull (MapView.DisplayData displayData)
	{
		// The unclamped coordinate is used, so positions beyond the grid are caught here and not
		// wrapped or limited.
		Coord worldCoord = displayData.worldCoordWithoutLimit;
		// Tiles outside 0..COLS-1 by 0..ROWS-1 are hidden, and true marks them as culled.
		if (worldCoord.x < 0 || worldCoord.x >= MapConstants.AVA_COLS || worldCoord.y < 0 || worldCoord.y >= MapConstants.AVA_ROWS) {
			displayData.tile.Hide ();
			return true;
		}
		return false;
	}

	// 限制真实镜头移动
	void CheckL01 (ref float x, ref float y, bool evalY)
	{
		// 点必须在 LRTB 四条线的右下方，才合法
		float f20 = (x - boundT.x) / (boundL.x - boundT.x) - (y - boundT.z) / (boundL.z - boundT.z);
		// A positive f20 means the point is on the wrong side of the line through T and L, so it
		// is moved onto that line. With T at (0,0) and L at (-100,-50), the point (-50,0) gives
		// 0.5-0=0.5, and evalY sets z to -25.
		if (0 < f20) {
			if (evalY) {
				y = (x - boundT.x) * (boundL.z - boundT.z) / (boundL.x - boundT.x) + boundT.z;
			} else {
				x = (y - boundT.z) * (boundL.x - boundT.x) / (boundL.z - boundT.z) + boundT.x;
			}
		}
	}

	float CheckL13 (ref float x, ref float y, bool evalY)
	{
		// 点必须在 LRTB 四条线的右下方，才合法
		float f30 = (x - boundL.x) / (boundB.x - boundL.x) - (y - boundL.z) / (boundB.z - boundL.z);
		// Same test for the line through L and B, but here a negative value is the wrong side.
		if (0 > f30) {
			if (evalY) {
				y = (x - boundL.x) * (boundB.z - boundL.z) / (boundB.x - boundL.x) + boundL.z;
			} else {
				x = (y - boundL.z) * (boundB.x - boundL.x) / (boundB.z - boundL.z) + boundL.x;
			}
		}
		return 0;
	}

	float CheckL32 (ref float x, ref float y, bool evalY)
	{
		// 点必须在 LRTB 四条线的右下方，才合法
		float f01 = (x - boundB.x) / (boundR.x - boundB.x) - (y - boundB.z) / (boundR.z - boundB.z);
		// Line through B and R; a positive value is the wrong side.
		if (0 < f01) {
			if (evalY) {
				y = (x - boundB.x) * (boundR.z - boundB.z) / (boundR.x - boundB.x) + boundB.z;
			} else {
				x = (y - boundB.z) * (boundR.x - boundB.x) / (boundR.z - boundB.z) + boundB.x;
			}
		}
		return 0;
	}

	float CheckL20 (ref float x, ref float y, bool evalY)
	{
		// 点必须在 LRTB 四条线的右下方，才合法
		float f12 = (x - boundR.x) / (boundT.x - boundR.x) - (y - boundR.z) / (boundT.z - boundR.z);
		// Line through R and T; a negative value is the wrong side.
		if (0 > f12) {
			if (evalY) {
				y = (x - boundR.x) * (boundT.z - boundR.z) / (boundT.x - boundR.x) + boundR.z;
			} else {
				x = (y - boundR.z) * (boundT.x - boundR.x) / (boundT.z - boundR.z) + boundR.x;
			}
		}
		return 0;
	}

	protected override void MoveCamera (Vector3 trans)
	{
		// Only horizontal movement is used, so the camera height never changes here.
		Vector3 camTrans = new Vector3 (trans.x, 0, trans.z);
		Vector3 lp = curCamera.transform.localPosition;
		float toX = lp.x + camTrans.x;
		float toZ = lp.z + camTrans.z;
		float boundTtZ = boundT.z;
		float boundBZ = boundB.z;
		float boundLZ = boundL.z;
		float boundRZ = boundR.z;
		// The corner fields themselves are shifted so the Check methods can read them directly.
		// They must be restored afterwards, or every move would push the bounds another 1000 back.
		boundT.z -= BOUND_OFFSET_Z;
		boundB.z -= BOUND_OFFSET_Z;
		boundL.z -= BOUND_OFFSET_Z;
		boundR.z -= BOUND_OFFSET_Z;
		// evalY is true when movement is mostly along x. The point then keeps its x and z is
		// recomputed on the crossed line, so the camera slides along the edge. Moving (10,0,2)
		// keeps x, and moving (2,0,10) keeps z.
		CheckL01 (ref toX, ref toZ, Mathf.Abs (camTrans.z) < Mathf.Abs (camTrans.x));
		CheckL20 (ref toX, ref toZ, Mathf.Abs (camTrans.z) < Mathf.Abs (camTrans.x));
		CheckL13 (ref toX, ref toZ, Mathf.Abs (camTrans.z) < Mathf.Abs (camTrans.x));
		CheckL32 (ref toX, ref toZ, Mathf.Abs (camTrans.z) < Mathf.Abs (camTrans.x));
		boundT.z = boundTtZ;
		boundB.z = boundBZ;
		boundL.z = boundLZ;
		boundR.z = boundRZ;
		lp.x = toX;
		lp.z = toZ;
		// A final axis clamp holds the result between boundL.x and boundR.x and within the shifted
		// T and B z values, even after the four line projections, which run in sequence.
		if (lp.x < boundL.x) {
			lp.x = boundL.x;
		} else if (lp.x > boundR.x) {
			lp.x = boundR.x;
		}
		if (lp.z > boundT.z - BOUND_OFFSET_Z) {
			lp.z = boundT.z - BOUND_OFFSET_Z;
		} else if (lp.z < boundB.z - BOUND_OFFSET_Z) {
			lp.z = boundB.z - BOUND_OFFSET_Z;
		}
		curCamera.transform.localPosition = lp;
	}
}
