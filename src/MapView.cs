/*
 * Draws a scrolling tile map through a fixed pool of tile objects that are reused as the camera
 * moves. Init builds the layout, places the camera and creates one hidden tile per visible slot.
 * Drag input runs OnMoveBegin, then Move once or more, then OnMoveEnd. Each Move shifts the camera
 * and calls SyncTilesPosition. When the center tile changes and mapData is set, SyncTilesPosition
 * calls Refresh, which moves off-screen tiles to uncovered slots and loads their terrain from the
 * map proxy. Taps are raycast to a MapTile, limited to one per second, and raise
 * clickTerrainHandler; virtual hooks let subclasses change the gesture, proxy, map size, culling
 * and selection rules.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MapView : MonoBehaviour
{
    /// <summary>
    /// One pooled tile slot. worldCoord is the limited map coordinate used for terrain lookup,
    /// worldCoordWithoutLimit the unlimited one. When dirty is set, the next Refresh reloads the
    /// terrain, position and texture.
    /// </summary>
    protected class DisplayData
    {
        public Coord localCoord;
        public Coord worldCoord;
        public Coord worldCoordWithoutLimit;
        public bool dirty;
        public GameObject obj;
        public MapTerrainVO terrain;
        public bool havePlayer;
        public MapTile tile;
    }

    /// <summary>
    /// Event payload carrying a map coordinate; vo and screenPos are filled only for clicks raised
    /// in HitSlot.
    /// </summary>
    public class UpdateMapEvent : EventArgs
    {
        public MapTerrainVO vo;
        public int x;
        public int y;
        public Vector2 screenPos;

        public UpdateMapEvent(int x, int y, MapTerrainVO vo = null)
        {
            this.x = x;
            this.y = y;
            this.vo = vo;
        }
    }

    /// <summary>
    /// moveHandler fires on every Move, requestBinaryHandler in OnMoveEnd, requestJsonHandler from
    /// Update after the delay, and clickTerrainHandler from HitSlot.
    /// </summary>
    public event EventHandler requestBinaryHandler;
    public event EventHandler clickTerrainHandler;
    public event EventHandler moveHandler;
    public event EventHandler requestJsonHandler;

    public Camera curCamera;
    protected BaseGesture gesture;

    public MapLayout layout;
    /// <summary>
    /// Built in Awake with ground's down direction as its normal, through ground's position;
    /// GetWorldPos projects screen points onto it while dragging.
    /// </summary>
    private Plane mPlane;

    public GameObject ground;
    public MapSelectedTile selected;
    public MapGrid mapGrid;
    public MarchLineContainer marchLineContainer;
    public GameObject tilePref;

    /// <summary>
    /// Seconds Update waits after OnMoveEnd before raising requestJsonHandler.
    /// </summary>
    private const float TIME_DELAY = 0.4f;

    /// <summary>
    /// Together with cameraAngle (pitch in degrees) this sets CameraOffset, the camera's distance
    /// above and behind the ground point it looks at.
    /// </summary>
    public float cameraHeight = 1024f;
    public float cameraAngle = 45f;

    public float tileDistance = 256f;

    private bool displayTileLevel = false;

    public bool isMapLoading
    {
        get
        {
            return _isMapLoading;
        }
        set
        {
            _isMapLoading = value;
        }
    }

    /// <summary>
    /// The pool stays at the size Init gives it; visibleCoords holds the local slots it covers.
    /// _lastCenter starts at (-1, -1), so Refresh runs at the first sync whose center differs from
    /// that.
    /// </summary>
    protected List<DisplayData> displayList = new List<DisplayData>();
    private HashSet<Coord> visibleCoords = new HashSet<Coord>();
    private Coord _lastCenter = new Coord(-1, -1);

    public MapVO mapData = null;

    private bool _isMapLoading = false;

    private bool shouldRequestJson = false;

    private float timer;

    private float lastTime = 0.0f;

    /// <summary>
    /// Init runs before the plane is built; the plane is needed only later, by GetWorldPos during
    /// drags.
    /// </summary>
    public void Awake()
    {
        Init();
        mPlane = new Plane(ground.transform.rotation * Vector3.down, ground.transform.position);
    }

    private void SetSelectedTileRender(bool isEnable)
    {
        selected.gameObject.SetActive(isEnable);
    }

    public float ScaleMin = 1.0f; // to avoid the black line appear between the tiles
    /// <summary>
    /// Scale keeps the zoom factor within ScaleMin and ScaleMax. A factor of 1 gives a 60° field of
    /// view; 2 gives 2·atan(tan30°/2) ≈ 32.2°.
    /// </summary>
    public float ScaleMax = 2.0f;

    protected virtual BaseGesture gestureFactoryMethod()
    {
        return new MapViewGesture(this);
    }

    protected virtual int getMapCols()
    {
        return MapConstants.COLS;
    }

    protected virtual int getMapRows()
    {
        return MapConstants.ROWS;
    }

    public void Init()
    {
        // Goes through the scale setter, which sets curCamera.fieldOfView to 60°.
        scale = 1f;

        layout = new MapLayout(getMapCols(), getMapRows());
        layout.SetTileWidth(tileDistance);
        this.gameObject.transform.localPosition = Vector3.zero;
        MainContainer.Instance.mainchrome.mapheader.LoadingFlag.SetActive(false);


        ConfigLevelRenderQueue();
        selected.Init(layout);
        mapGrid.Init(layout);
        mapGrid.gameObject.SetActive(false);



        // Placing the camera first lets IsTileVisible below test against the real view. The pool
        // is still empty here, and Refresh only runs if mapData is set.
        RecenterMapWithCoor(0, 0);
        // Reading renderer.material gives this ground its own material instance, so only its queue
        // drops 100 below the shared material's, drawing it before the tiles.
        ground.renderer.material.renderQueue = ground.renderer.sharedMaterial.renderQueue - 100;

        gesture = gestureFactoryMethod();

        // Creates one pooled tile per local slot that curCamera can see. worldCoord is set to the
        // local coordinate only until Refresh assigns real ones.
        for (int x = layout.tilesLocalBeginX; x < layout.tilesLocalBeginX + layout.tilesCntX; x++)
        {
            for (int y = layout.tilesLocalBeginY; y < layout.tilesLocalBeginY + layout.tilesCntY; y++)
            {
                if (layout.IsTileVisible(x, y, curCamera))
                {
                    var localCoord = new Coord(x, y);

                    DisplayData data = new DisplayData();

                    data.obj = Instantiate(this.tilePref) as GameObject;
                    data.obj.transform.parent = this.gameObject.transform;
                    data.tile = data.obj.GetComponentInChildren<MapTile>();
                    data.tile.Hide();

                    data.localCoord = localCoord;
                    data.worldCoord = localCoord;
                    data.worldCoordWithoutLimit = localCoord;
                    data.dirty = true;
                    displayList.Add(data);
                    visibleCoords.Add(localCoord);
                }
            }
        }

        SyncTilesPosition();
        SyncGroundPosition();
        SetSelectedTileRender(false);
    }

    private void ConfigLevelRenderQueue()
    {
        UIPanel panel = this.gameObject.GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.DefaultDepth = 100;
            panel.ForceBatchMaterial = true;
        }
    }

    public void HideGrid()
    {
        if (mapGrid.gameObject.activeInHierarchy)
            mapGrid.gameObject.SetActive(false);
    }

    private void SetAllTileDirty()
    {
        foreach (var data in displayList)
        {
            data.dirty = true;
        }
    }

    /// <summary>
    /// Applies a changed tileDistance, then recenters on the last center so every slot is
    /// repositioned and reloaded.
    /// </summary>
    public void ReLayout()
    {
        layout.SetTileWidth(tileDistance);
        SetAllTileDirty();
        RecenterMapWithCoor(_lastCenter.x, _lastCenter.y);
    }

    public void ForceRefresh()
    {
        SetAllTileDirty();
        Refresh();
    }

    /// <summary>
    /// ForceRefresh reloads every slot even when the center has not changed.
    /// </summary>
    public void UpdateMapData(MapVO mapvo, int centerX, int centerY, bool isCenter)
    {
        mapData = mapvo;
        if (isCenter)
        {
            RecenterMapWithCoor(centerX, centerY);
        }
        ForceRefresh();
    }

    /// <summary>
    /// Clears the caller's object itself, then pushes its emptied state to the matching tile.
    /// </summary>
    public void AbandonTerrain(MapTerrainVO vo)
    {
        vo.Clear();
        UpdateTerrain(vo);
    }

    protected virtual void setTileTexture(MapTile tile, MapTerrainVO terrain)
    {
        tile.SetTexture(terrain, false);
    }

    /// <summary>
    /// Copies owner fields into the slot's existing terrain object rather than replacing it. Slots
    /// with no terrain yet are skipped, and the search goes on. It stops at the first slot that is
    /// updated.
    /// </summary>
    public void UpdateTerrain(MapTerrainVO vo)
    {
        foreach (var data in displayList)
        {
            if (data.worldCoord.x == vo.x && data.worldCoord.y == vo.y)
            {
                if (data.terrain == null)
                    continue;
                data.terrain.playerId       = vo.playerId;
                data.terrain.playerInfo     = vo.playerInfo;
                data.terrain.allianceId     = vo.allianceId;
                data.terrain.allianceInfo   = vo.allianceInfo;
                data.terrain.allianceBaseInfo = vo.allianceBaseInfo;
                data.terrain.type           = vo.type;
                data.terrain.level          = vo.level;
                data.terrain.outpostType    = vo.outpostType;
                setTileTexture(data.tile, vo);
                break;
            }
        }
    }

    /// <summary>
    /// Changes alliance data on every loaded slot owned by the same player but does not redraw;
    /// RefreshTerrain can do that.
    /// </summary>
    public void UpdateOwnedWildAlliance(MapTerrainVO vo)
    {
        if (vo == null || displayList == null || displayList.Count == 0)
            return;

        foreach (var data in displayList)
        {
            if (data.terrain != null && data.terrain.playerId == vo.playerId)
            {
                data.terrain.allianceId = vo.allianceId;
                data.terrain.allianceInfo = vo.allianceInfo;
            }
        }
    }

    public void RefreshTerrain()
    {
        foreach (var data in displayList)
        {
            setTileTexture(data.tile, data.terrain);
        }
    }

    protected virtual MapProxy mapProxyFactoryMethod()
    {
        return MapProxy.Instance;
    }

    /// <summary>
    /// Returning true makes Refresh skip loading that slot, leaving its dirty flag as it was.
    /// </summary>
    protected virtual bool earlyCull(DisplayData displayData)
    {
        return false;
    }

    /// <summary>
    /// Refresh works in three passes. First, each slot's world coordinate is converted to the
    /// current local grid; slots still inside visibleCoords keep their place, and the rest become
    /// free for reuse. Second, each uncovered visible slot takes a free tile and its new
    /// coordinates, until no free tiles are left. Third, each dirty slot loads its terrain.
    /// </summary>
    private void Refresh()
    {
        var visibleCoordsSet = new HashSet<Coord>();
        var dirtyData = new Stack<DisplayData>();
        foreach (var data in displayList)
        {
            var localCoord = layout.WorldTileCoord2Local(data.worldCoord);
            if (visibleCoords.Contains(localCoord))
            {
                data.localCoord = localCoord;
                visibleCoordsSet.Add(localCoord);
            }
            else
            {
                data.dirty = true;
                dirtyData.Push(data);
            }
        }

        foreach (var localCoord in visibleCoords)
        {
            if (!visibleCoordsSet.Contains(localCoord) && dirtyData.Count > 0)
            {
                var data = dirtyData.Pop();
                data.localCoord = localCoord;
                // Passing true gives the limited coordinate used for lookups; false keeps the
                // unlimited one.
                data.worldCoord = layout.LocalTileCoord2World(localCoord, true);
                data.worldCoordWithoutLimit = layout.LocalTileCoord2World(localCoord, false);
                data.dirty = true;
            }
        }

        foreach (var data in displayList)
        {
            if (earlyCull(data))
                continue;
            if (data.dirty)
            {
                var worldCoord = data.worldCoord;
                var vo = mapProxyFactoryMethod().GetTerrainVO(worldCoord.x, worldCoord.y);
                // A slot with no terrain yet is hidden and stays dirty, so a later Refresh tries
                // it again.
                if (vo == null)
                {
                    data.tile.Hide();
                    continue;
                }
                data.dirty = false;

                data.tile.coord = worldCoord;
                data.terrain = vo;
                data.havePlayer = vo.HasPlayer;
                data.obj.transform.localPosition = layout.CenterPosition() + layout.TilePosition(data.localCoord);
                data.obj.transform.localScale = Vector3.one;
                // Tilts each tile about x by cameraAngle − 90; at the default 45° that is −45°.
                data.obj.transform.localRotation = Quaternion.Euler(cameraAngle - 90, 0, 0);
                setTileTexture(data.tile, data.terrain);
            }
        }
    }

    /// <summary>
    /// Places the camera at the tile's position plus CameraOffset, which SyncTilesPosition
    /// subtracts again to find the ground center. The dirty flags set here are used only when a
    /// Refresh runs.
    /// </summary>
    private void RecenterMapWithCoor(int cx, int cy)
    {
        curCamera.transform.localRotation = Quaternion.Euler(cameraAngle, 0, 0);
        curCamera.transform.localPosition = layout.TilePosition(cx, cy) + CameraOffset;

        SetAllTileDirty();
        SyncTilesPosition();
        SyncGroundPosition();

        SetSelectedTileRender(true);
        SetSelectTile(cx, cy);
    }

    /// <summary>
    /// MapTile.sDispLevel is static, so the toggle applies to every tile. Field-boss tiles on the
    /// current map are then switched back to show their level.
    /// </summary>
    public virtual void SwapTileLevel()
    {
        displayTileLevel = !displayTileLevel;
        MapTile.sDispLevel = displayTileLevel;
        foreach (var data in displayList)
        {
            data.tile.UpdateLevelDisp(false);
            if(data.terrain!= null
               && FieldBossProxy.Instance.JudgeFieldBossForCurrentMap(data.terrain.x,data.terrain.y))
            {
                data.tile.UpdateLevelDisp(true);
            }
        }
    }

    /// <summary>
    /// Fires the json request once, TIME_DELAY seconds after OnMoveEnd; OnMoveBegin clears the
    /// flag, cancelling a pending request.
    /// </summary>
    private void Update()
    {
        if (shouldRequestJson && Time.time - timer > TIME_DELAY)
        {
            shouldRequestJson = false;
            var center = layout.Center();
            // The centre is limited using getMapCols for x and getMapRows for y.
            int cx = MapVO.LimitTerrainCoord(center.x, 0, getMapCols());
            int cy = MapVO.LimitTerrainCoord(center.y, 0, getMapRows());
            requestJsonHandler.Invoke(this, new UpdateMapEvent(cx, cy));
        }
        gesture.Update();
    }

    public void OnMoveBegin()
    {
        mapGrid.gameObject.SetActive(true);
        SetSelectedTileRender(false);
        shouldRequestJson = false;
    }

    /// <summary>
    /// The camera moves against the ground movement under the pointer. If the point under the
    /// finger shifts +10 in x, the camera moves −10, so the ground follows the finger.
    /// </summary>
    public void Move(Vector2 currPos, Vector2 lastPos)
    {
        var trans = GetWorldPos(currPos) - GetWorldPos(lastPos);
        MoveCamera(-trans);
        var center = layout.Center();
        moveHandler.Invoke(this, new UpdateMapEvent(center.x, center.y));
        SyncTilesPosition();
        SyncGroundPosition();
    }

    /// <summary>
    /// f is the distance at which the screen height in pixels spans the vertical field of view. So
    /// (x − w/2, y − h/2, f) in camera space lies on that pixel's ray; at fov 60 and height 1080, f
    /// = 540/tan30° ≈ 935.3. If the ray misses the plane, Vector3.zero is returned.
    /// </summary>
    private Vector3 GetWorldPos(Vector2 screenPos)
    {
        float f = Screen.height / 2f / Mathf.Tan(curCamera.fieldOfView / 2 * Mathf.Deg2Rad);
        Vector3 ff = new Vector3(screenPos.x - Screen.width / 2f, screenPos.y - Screen.height / 2f, f);
        Vector3 worldPoint = curCamera.transform.TransformPoint(ff);
        Ray ray = new Ray(curCamera.transform.position, worldPoint - curCamera.transform.position);

        float distance = 0f;
        if (mPlane.Raycast(ray, out distance))
        {
            return ray.GetPoint(distance);
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Only x and z change, so the camera height set by CameraOffset is kept.
    /// </summary>
    protected virtual void MoveCamera(Vector3 trans)
    {
        Vector3 newTrans = new Vector3(trans.x, 0, trans.z);
        var localPos = curCamera.transform.localPosition;
        localPos.x += newTrans.x;
        localPos.z += newTrans.z;
        curCamera.transform.localPosition = localPos;
    }
    
    public void OnMoveEnd()
    {
        var center = layout.Center();
        requestBinaryHandler.Invoke(this, new UpdateMapEvent(center.x, center.y));
        mapGrid.gameObject.SetActive(false);
        timer = Time.time;
        shouldRequestJson = true;
    }

    /// <summary>
    /// Zoom is multiplicative: from 1.5, a factor of 2 gives 3, which is clamped to ScaleMax 2.
    /// </summary>
    public void Scale(float acscale)
    {
        scale = Mathf.Clamp(scale * acscale, ScaleMin, ScaleMax);
    }

    /// <summary>
    /// The getter returns tan30°/tan(fov/2), so 60° reads as 1; the setter is its inverse.
    /// </summary>
    private float scale
    {
        get
        {
            return Mathf.Tan(30.0f * Mathf.Deg2Rad) / Mathf.Tan(curCamera.fieldOfView / 2 / 180 * Mathf.PI);
        }
        set
        {
            curCamera.fieldOfView = Mathf.Atan(Mathf.Tan(30.0f * Mathf.Deg2Rad) / value) * 2 / Mathf.PI * 180;
        }
    }

    /// <summary>
    /// At height 1024 and angle 45°, tan45° = 1, so the offset is (0, 1024, −1024).
    /// </summary>
    private Vector3 CameraOffset
    {
        get
        {
            return new Vector3(0, cameraHeight, -cameraHeight / Mathf.Tan(cameraAngle / 180 * Mathf.PI));
        }
    }

    /// <summary>
    /// The ground is 32 tile steps wide (4 × 8) with its texture repeated 8 times, one repeat per 4
    /// tiles. The center is snapped to a multiple of 4 so the pattern stays in line with the grid.
    /// With integer coordinates, center.x / 4 already truncates, so 13 becomes 12.
    /// </summary>
    private void SyncGroundPosition()
    {
        int distCnt = 8;
        float size = layout.tileStepX.x * 4 * distCnt;
        ground.transform.localScale = new Vector3(size, 1, size);
        ground.renderer.material.mainTextureScale = new Vector2(distCnt, distCnt);
        var center = layout.Center();
        center.x = Mathf.CeilToInt(center.x / 4) * 4;
        center.y = Mathf.CeilToInt(center.y / 4) * 4;
        ground.transform.localPosition = layout.TileWorldPosition(center.x, center.y, MapConstants.COLS, MapConstants.ROWS);
        mapGrid.transform.localPosition = layout.CenterPosition();
    }

    /// <summary>
    /// Drags within one tile leave the center unchanged and skip Refresh; the selection marker and
    /// march lines are updated on every call.
    /// </summary>
    protected virtual void SyncTilesPosition()
    {
        layout.Refresh(curCamera.transform.localPosition - CameraOffset);
        Coord center = layout.Center();
        
        if (mapData != null)
        {
            if (_lastCenter.x != center.x || _lastCenter.y != center.y)
            {
                _lastCenter = center;
                Refresh();
            }
        }
        selected.Refresh();
        marchLineContainer.Refresh(layout);
    }

    public void Hit(Vector2 position)
    {
        Ray ray = curCamera.ScreenPointToRay(position);
        RaycastHit hitInfo;
        // Only layers in the camera's culling mask can be hit.
        if (Physics.Raycast(ray, out hitInfo, Mathf.Infinity, curCamera.cullingMask))
        {
            HitSlot(hitInfo);
        }
    }

    protected virtual MapTerrainVO GetTerrainVO(int x, int y)
    {
        return mapData.GetTerrain(x, y);
    }

    protected virtual bool CheckIfCanSelect(MapTerrainVO vo)
    {
        return true;
    }

    /// <summary>
    /// Taps less than a second apart are ignored. The MapTile sits on the parent of the collider
    /// that was hit.
    /// </summary>
    private void HitSlot(RaycastHit raycastHit)
    {
        var now = Time.time;
        if (now - lastTime < 1.0f)
        {
            return;
        }
        lastTime = now;

        var obj = raycastHit.transform.parent.GetComponent<MapTile>();
        if (obj == null)
            return;
        var x = obj.coord.x;
        var y = obj.coord.y;

        var vo = GetTerrainVO(x, y);
        if (vo != null)
        {
            SetSelectedTileRender(true);
            SetSelectTile(vo.x, vo.y);
            // The selection marker still moves, but lastTime is pushed back one second, so a
            // refused tile does not block the next tap.
            if (!CheckIfCanSelect(vo))
            {
                lastTime = now - 1.0f;
                return;
            }
            UpdateMapEvent data = new UpdateMapEvent(x, y, vo);
            data.screenPos = curCamera.WorldToScreenPoint(obj.transform.position);
            clickTerrainHandler.Invoke(this, data);
        }
    }

    /// <summary>
    /// Uses MapConstants.COLS and ROWS directly, not the overridable getMapCols and getMapRows.
    /// </summary>
    private void SetSelectTile(int worldCoordx, int worldCoordy)
    {
        selected.transform.localPosition = layout.TileWorldPosition(worldCoordx, worldCoordy, MapConstants.COLS, MapConstants.ROWS);
    }

    public void UpdateMarchLine(IList<JobVO> list)
    {
        marchLineContainer.UpdateMarchLine(list, layout);
    }

    public void RemoveMarch(long marchId)
    {
        marchLineContainer.RemoveMarch(marchId);
    }

    public void RemoveMarchWhenAapplicationActive(IList<JobVO> list)
    {
        marchLineContainer.RemoveMarchWhenApplicationActive(list);
    }

    /// <summary>
    /// MapTile.ClearMaterial is static, so this clears material state shared by all tiles.
    /// </summary>
    void OnDestroy()
    {
        MapTile.ClearMaterial();
    }

}
