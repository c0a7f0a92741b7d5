/*
 * Drives a tiled world map as a PureMVC mediator and loads its data in square chunks around the
 * viewed position. The first ShowView copies the view component into a live map object, fetches
 * the proxies and subscribes to the MapView's move, click, binary-request and JSON-request events.
 * A position is turned into a chunk index, and a window of three by three chunks around it is
 * requested from the map proxy. When the camera moves by exactly one chunk on one axis, only the
 * newly exposed row or column of chunks is requested. The parameters of the latest load wait in
 * curLoadData until a "map_socket_data" notification hands the proxy's map to the view. The other
 * notifications patch single tiles, march lines and alliance state once the map has been created.
 */
using Debug = Debuger;
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using System.Collections;
using System;
using System.Collections.Generic;


public class MapMeditor : Mediator, ISceneMediator {
    public const string NAME = "mapView";
    protected GameObject map;
    private MapProxy mapProxy;
    protected CityProxy cityProxy;
    private PlayerProxy playerProxy;
    /// <summary>
    /// Stays true until socket data arrives while the map is active, so UpdateNewMap centres on the
    /// player's city until a load has really been shown.
    /// </summary>
    public bool isFirstLoad = true;
    public bool mapPopVisible = false;
    /// <summary>
    /// Chunk index of the previous load; LoadNewMap compares the new index with it to choose
    /// between a one-row or one-column slice and a full window.
    /// </summary>
    protected Vector2 oldChunkIndex = new Vector2(-1, -1);
    protected Vector2 curChunkIndex = new Vector2(-1, -1);
    protected DialogsProxy dialogProxy;
    private MapTerrainVO mapTerrainVO;
    /// <summary>
    /// Parameters of the most recent LoadNewMap call; OnMapSocketData reads them when data arrives,
    /// so a newer load overwrites an older one that has not been answered yet.
    /// </summary>
    protected LoadData curLoadData = new LoadData();

    /// <summary>
    /// Last position reported by the view's binary request; UpdateNewMap falls back to it when
    /// there is no target and the first load is over, and -1 means none yet.
    /// </summary>
    private int currentMapx = -1;
    private int currentMapy = -1;

    /// <summary>
    /// Set when a binary request crosses into a new chunk, and cleared by the next JSON request, so
    /// each chunk change triggers at most one JSON load.
    /// </summary>
    private bool needUpdateJson = false;
    // 客户端缩放的chunk
    public static int CHUNK_LEN = 10;
    public static int TILE_LEN = 3;

    public MapMeditor(GameObject view, string name = NAME)
        : base(name, view) {
    }

    /// <summary>
    /// Virtual so a subclass can serve another map proxy; the proxy is fetched again from the
    /// facade on every call, while mapProxy keeps the one found in InitMapView.
    /// </summary>
    protected virtual MapProxy proxyFactoryMethod() {
        return Facade.RetrieveProxy("mapProxy") as MapProxy;
    }

    public override void OnRegister() {
        base.OnRegister();
    }
    /// <summary>
    /// Runs only while map is null, called from ShowView; every mapview and proxy access in this
    /// class needs it to have run first.
    /// </summary>
    protected void InitMapView() {
        map = UnityEngine.Object.Instantiate(m_viewComponent as GameObject) as GameObject;
        map.transform.localPosition = Vector3.zero;
        map.transform.localScale = Vector3.one;
        map.transform.localRotation = Quaternion.identity;

        mapProxy = proxyFactoryMethod();
        cityProxy = Facade.RetrieveProxy("cityProxy") as CityProxy;
        dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
        playerProxy = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
        // The four view events are subscribed here once, on the freshly made map object, so
        // repeated shows do not add handlers twice.
        mapview.requestBinaryHandler += HandleRequestBinaryHandler;
        mapview.clickTerrainHandler += HandleclickTerrainHandler;
        mapview.moveHandler += HandlemoveHandler;
        mapview.requestJsonHandler += HandleRequestJsonHandler;
    }
    #region imapgrid
    public int CurrentSlotId { get; set; }

    public Transform GetDragonPoint(string dragonType) {
        return null;
    }

    public virtual void FocusOnSlot(int slotId, float scale, float duration) {

    }

    public virtual void FocusOnCurrentSlot(float scale, float duration) {

    }
    #endregion
    /// <summary>
    /// Clamps the moved-to coordinates to the proxy's map width and height before writing them into
    /// the header inputs.
    /// </summary>
    protected virtual void handleMapMove(int x, int y)
    {
        x = MapVO.LimitTerrainCoord(Convert.ToInt32(x), 0, proxyFactoryMethod().mapWidth);
        y = MapVO.LimitTerrainCoord(Convert.ToInt32(y), 0, proxyFactoryMethod().mapHeight);
        SetMainChromeXY(x, y);
    }
    void HandlemoveHandler(object sender, EventArgs e) {
        MapView.UpdateMapEvent moveevent = e as MapView.UpdateMapEvent;
        this.handleMapMove(moveevent.x, moveevent.y);
    }
    /// <summary>
    /// Opens the generic tile popup with the clicked tile; subclasses can override it to open
    /// another dialog.
    /// </summary>
    protected virtual void openTileDialog(MapView.UpdateMapEvent arg, PopupDialog.DialogParameters parameters) {
        dialogProxy.OpenDialog("mapPopDialog", arg.vo, false, parameters);
    }
    /// <summary>
    /// Picks one popup per click in a fixed order: battle view state, alliance base tile, activity
    /// land rules, then the plain tile popup. The popup grows out of the clicked screen point.
    /// </summary>
    void HandleclickTerrainHandler(object sender, EventArgs e) {
        MapView.UpdateMapEvent arg = e as MapView.UpdateMapEvent;
        if (arg != null && arg.vo != null)
        {
            PopupDialog.DialogParameters parameters = new PopupDialog.DialogParameters
            {
                Transition = PopupDialog.TransitionTypeValue.POINT_POP,
                OpeningPosition = arg.screenPos
            };

            // In the AVA view state every tile opens the tile popup and none of the alliance rules
            // below apply.
            var mc_mediator = ApplicationFacade.Instance.RetrieveMediator("mainchrome") as MainchromeMediator;
            if (mc_mediator.ViewStateValue == MainchromeMediator.ViewState.AVA) {
                openTileDialog(arg, parameters);
                return;
            }

            // A tile that carries alliance base data always shows the base info popup before the
            // activity rules are checked.
            if (arg.vo.allianceBaseInfo != null) {
                dialogProxy.OpenDialog("AllianceBaseInfoPopuDialog", arg.vo, false, parameters);
                return;
            }

            // Which land type is activity land depends on the server type: "Plain" on any server
            // type but 2, "Reserved" on type 2. At most one of these two flags can be true.
            var plainForActivity = ApplicationVO.server_type != 2 && arg.vo.type == "Plain";
            var reservedForActivity = ApplicationVO.server_type == 2 && arg.vo.type == "Reserved";

            // With the alliance base switch off, activity Plain does nothing and activity Reserved
            // opens the tile popup. With it on, a player without an alliance or without a base
            // gets the create dialog first.
            if (plainForActivity || reservedForActivity) {
                if (!ApplicationVO.alliance_base_switch) {
                    if (plainForActivity) {
                        // amd模式下,活动时不可占的田地为plainForActivity
                        return;
                    }

                    if (reservedForActivity) {
                        // cod模式下,活动时不可占的田地为reservedForActivity
                        // 但在主城时还是应该可以点击打开界面
                        openTileDialog(arg, parameters);
                        return;
                    }
                }

                // Both a missing alliance and an alliance without a base lead to the same create
                // dialog.
                if (playerProxy.PlayerVO.alliance == null) {
                    dialogProxy.OpenDialog("AllianceBaseCreateDialog", arg.vo, false, parameters);
                    return;
                }

                if (!playerProxy.PlayerVO.alliance.has_alliance_base) {
                    dialogProxy.OpenDialog("AllianceBaseCreateDialog", arg.vo, false, parameters);
                    return;
                }

                // With the switch on and an existing base, activity Plain still opens nothing,
                // while Reserved falls through to the tile popup.
                if (plainForActivity) {
                    // amd模式下,活动时不可占的田地为plainForActivity
                    return;
                }
            }

            openTileDialog(arg, parameters);
        }
    }
    /// <summary>
    /// Computes the chunk of the reported position and reloads only when it differs from the last
    /// loaded chunk. The JSON flag is raised so the next JSON request fetches data for the new
    /// window.
    /// </summary>
    void HandleRequestBinaryHandler(object sender, EventArgs e) {
        MapView.UpdateMapEvent arg = e as MapView.UpdateMapEvent;
        curChunkIndex = GetChunkIndex(new Vector2(arg.x, arg.y));
        this.currentMapx = arg.x;
        this.currentMapy = arg.y;
        if (oldChunkIndex != curChunkIndex) {
            LoadNewMap(arg.x, arg.y, false, true);
            needUpdateJson = true;
        }
    }

    /// <summary>
    /// Requests JSON for the three by three chunk window around the last loaded position. For a
    /// position of (25, 35) that is chunk (2, 3), so the bounds are (10, 20) to (40, 50).
    /// </summary>
    private void HandleRequestJsonHandler(object sender, System.EventArgs e) {

        if (!needUpdateJson) {
            return;
        }

        needUpdateJson = false;
        var cur_index = GetChunkIndex(new Vector2(curLoadData.mapX, curLoadData.mapY));
        var bound_left = GetChunkBound(cur_index - new Vector2(1, 1));
        var bound_right = GetChunkBound(cur_index + new Vector2(1, 1));
        mapProxy.LoadMapJson(new Vector4(bound_left.x, bound_left.y, bound_right.z, bound_right.w));
    }

    protected virtual UIInput getMainchromeInputX()
    {
        return mainChrome.mapheader.inputX;
    }
    protected virtual UIInput getMainchromeInputY()
    {
        return mainChrome.mapheader.inputY;
    }
    // 把x,y设置到mainchrome上
    protected virtual void SetMainChromeXY(int x, int y) {
        // Clamps again here so that callers other than handleMapMove also write only valid
        // coordinates into the header.
        int x_coord = MapVO.LimitTerrainCoord(x, 0, proxyFactoryMethod().mapWidth);
        int y_coord = MapVO.LimitTerrainCoord(y, 0, proxyFactoryMethod().mapHeight);
        getMainchromeInputX().text = x_coord.ToString();
        getMainchromeInputY().text = y_coord.ToString();
    }

    /// <summary>
    /// Only these notification names reach HandleNotification; a name added to the switch must also
    /// be listed here.
    /// </summary>
    public override System.Collections.Generic.IList<string> ListNotificationInterests() {
        return new System.Collections.Generic.List<string> {
            "showmapview",
            "hidemapview",
            "searchmapview",
            "abandon_wild",
            "update_terrain_data",
            "JOB_UPDATED",
            "JOB_COMPLETED",
            "allianceCreated",
            "allianceRemove",
            "allianceAccept",
            "load_map_start",
            "load_map_end",
            "map_socket_data",
            "upate_fortress",
            "applicationActive",
            "CITY_UPDATED",
            "PLAYER_UPDATED",
            "swap_map_layout",
            "show_map_level",
            "show_fieldboss",
            "christmas_castle",
			"update_diplymatic"
        };
    }

    /// <summary>
    /// Virtual so a subclass can start the first load somewhere other than the player's city.
    /// </summary>
    public virtual int getFirstLocationX() {
        return cityProxy.City.x;
    }
    public virtual int getFirstLocationY() {
        return cityProxy.City.y;
    }
    /// <summary>
    /// Chooses the load position: an explicit target first, then the city on the first load, then
    /// the last reported position. If none applies, nothing is loaded.
    /// </summary>
    protected void UpdateNewMap(Dictionary<string, int> targetPos, bool isCenter, bool isFixedXY) {
        int x = 0;
        int y = 0;
        // The target dictionary must hold both "x" and "y" keys, or the Dictionary indexer throws
        // KeyNotFoundException.
        if (targetPos != null) {
            x = targetPos["x"];
            y = targetPos["y"];
            LoadNewMap(x, y, isCenter, isFixedXY);
		} else if (isFirstLoad) {
			// The header is set at once here, while the other branches let OnMapSocketData set it
			// when data arrives.
			x = getFirstLocationX();
			y = getFirstLocationY();
            SetMainChromeXY(x, y);
            LoadNewMap(x, y, isCenter, isFixedXY);
		} else if (currentMapx != -1 && currentMapy != -1) {
			// Reloading the last position uses isCenter false, so the view is not re-centred on
			// it.
			LoadNewMap(currentMapx, currentMapy, false, isFixedXY);
		}

    }

    /// <summary>
    /// Shows the map, hooks socket events, publishes the map size through MapConstants and then
    /// loads with isFixedXY true, so the header is updated once the data arrives.
    /// </summary>
    protected virtual void onShowMapView(Dictionary<string, int> targetPos, bool isCenter) {
        ShowView();
        // Removing each handler before adding it keeps a single subscription even when the map is
        // shown several times in a row.
        mapProxy.socket.OnSocketData -= mapProxy.OnSocketData;
        mapProxy.socket.OnSocketData += mapProxy.OnSocketData;

        mapProxy.socket.Connected -= OnConnected;
        mapProxy.socket.Connected += OnConnected;

        // onHideMapView restores these globals to MapConstants.COLS and ROWS, so other code sees
        // this map's size only while it is shown.
        MapConstants.CURRENT_MAP_COLS = proxyFactoryMethod().mapWidth;
        MapConstants.CURRENT_MAP_ROWS = proxyFactoryMethod().mapHeight;
        UpdateNewMap(targetPos, isCenter, true);
    }

    /// <summary>
    /// After a socket reconnect, terrain is reloaded only while the map is on screen; a hidden map
    /// reloads when it is shown again.
    /// </summary>
    void OnConnected(object sender, EventArgs args) {
        Debug.LogWarning("onconnected");
        if (this.IsVisible()) {
            mapProxy.ReLoadNewTerrain();
        }
    }

    /// <summary>
    /// Unhooks the same two socket handlers that onShowMapView added, so no socket data is
    /// processed while the map is hidden.
    /// </summary>
    protected virtual void onHideMapView() {
        mapProxy.socket.OnSocketData -= mapProxy.OnSocketData;
        mapProxy.socket.Connected -= OnConnected;
        HideView();
        // Puts back the default grid size that onShowMapView replaced with this map's size.
        MapConstants.CURRENT_MAP_COLS = MapConstants.COLS;
        MapConstants.CURRENT_MAP_ROWS = MapConstants.ROWS;

        if (ApplicationFacade.Instance.MainContainer != null) {
            ApplicationFacade.Instance.MainContainer.screenLoading.Visible = false;
        }
    }
    /// <summary>
    /// Routes each notification to a map update; most cases read the current city's own tile from
    /// the map proxy and redraw it.
    /// </summary>
    public override void HandleNotification(INotification notification) {
        // Until the map object exists, only "showmapview" is handled, because the other cases
        // touch mapview, which needs it.
        if (!IsLoaded() && notification.Name != "showmapview") {
            return;
        }
        switch (notification.Name) {

            case "showmapview":
                onShowMapView(notification.Body as Dictionary<string, int>, true);
                break;
            case "searchmapview":
                // The body must be a boxed Vector2; its components are cut to ints and the map is
                // loaded centred on them.
                Vector2 vectempPos = (Vector2)notification.Body;
                LoadNewMap((int)vectempPos.x, (int)vectempPos.y, true, true);
                break;
            case "hidemapview":
                onHideMapView();
                break;
            case "abandon_wild":
                MapTerrainVO abandonedTerrain = notification.Body as MapTerrainVO;
                mapview.AbandonTerrain(abandonedTerrain);
                break;
            case "update_terrain_data":
                MapTerrainVO vo = notification.Body as MapTerrainVO;
                // The terrain name in the proxy is updated only for the player's own city tile,
                // but any tile is redrawn while the map is visible.
                if (vo.x == cityProxy.City.x && vo.y == cityProxy.City.y) {
                    mapProxy.UpdateTerrainName(vo);
                }
                if (this.IsVisible()) {
                    mapview.UpdateTerrain(vo);
                }

                break;
            case "JOB_UPDATED":
                // Every update redraws all march lines from the city's full "march" job list, not
                // just the changed job.
                var updatedMarches = cityProxy.City.GetJobs("march");
                mapview.UpdateMarchLine(updatedMarches);
                break;
            case "JOB_COMPLETED":
                var jvo = notification.Body as JobVO;
                if (jvo.queue == "march") {
                    mapview.RemoveMarch(jvo.id);
                }
                break;
            case "CITY_UPDATED":
            // Both notifications clean up march objects against the city's current march jobs.
            case "applicationActive":
                var marches = cityProxy.City.GetJobs("march");
                mapview.RemoveMarchWhenAapplicationActive(marches);
                break;
            case "PLAYER_UPDATED":
                if (cityProxy.City == null) {
                    return;
                }
                // Rebuilds the player's city tile from the player data: skin, safety flag, might
                // and alliance. Then the tile and its owned wild lands are redrawn.
                mapTerrainVO = mapProxy.GetTerrainVO(cityProxy.City.x, cityProxy.City.y);
                if (mapTerrainVO != null) {
                    if (playerProxy.PlayerVO != null) {
                        // The "christ" boost always wins; otherwise the skin comes from the first
                        // boost key of the form "e.<target>.<activity>" that the player has.
                        bool bchrist = playerProxy.PlayerVO.boosts.ContainsKey("christ");
                        bool bsafty = playerProxy.PlayerVO.boosts.ContainsKey("safety");
                        if (bchrist) {
                            mapTerrainVO.skin = "christ";
                        }else {
                            // The break leaves only the inner loop, so a match under a later
                            // target overwrites a skin chosen under an earlier one.
                            for(int n1 = 0; n1 < MapConstants.BuffTargets.Length; n1++) {
                                for(int n2 = 0; n2 < MapConstants.BuffActivities.Length; n2++) {
                                    string str = "e." + MapConstants.BuffTargets[n1] + "." + MapConstants.BuffActivities[n2];
                                    if(playerProxy.PlayerVO.boosts.ContainsKey(str)) {
                                        mapTerrainVO.skin = MapConstants.BuffActivities[n2];
                                        break;
                                    }
                                }
                            }
                        }

                        mapTerrainVO.bsafty = bsafty;
                        if (mapTerrainVO.playerInfo != null) {
                            mapTerrainVO.playerInfo.might = playerProxy.PlayerVO.might;
                        } else {
                            Debug.LogWarning("playerinfo is null!!!!!!!");
                        }
                    }
                    // Without an alliance, the tile keeps whatever alliance id and info it already
                    // had.
                    if (playerProxy.PlayerVO.alliance != null) {
                        mapTerrainVO.allianceId = playerProxy.PlayerVO.alliance.id;
                        NewMapResponse.AllianceInfo info = new NewMapResponse.AllianceInfo();
                        info.name = playerProxy.PlayerVO.alliance.name;
                        mapTerrainVO.allianceInfo = info;
                    }
                    mapview.UpdateTerrain(mapTerrainVO);
                    mapview.UpdateOwnedWildAlliance(mapTerrainVO);
                }

                break;
            case "update_diplymatic":
                var today_diplymatic = notification.Body as Dictionary<string, int>;
                UpdateCurrentAlliance(today_diplymatic["id"], today_diplymatic["status"]);
                mapview.RefreshTerrain();
                break;
            case "allianceCreated":
            case "allianceAccept":
                // 发送申请的人直接刷新terrain
                mapTerrainVO = mapProxy.GetTerrainVO(cityProxy.City.x, cityProxy.City.y);
                if (mapTerrainVO != null) {
                    // A tile with alliance id 0 may lack an allianceInfo object, so one is made
                    // before its name is set below.
                    if (mapTerrainVO.allianceId == 0) {
                        mapTerrainVO.allianceInfo = new NewMapResponse.AllianceInfo();
                    }
                    mapTerrainVO.allianceId = PlayerProxy.Instance.PlayerVO.alliance.id;

                    string friend = PlayerProxy.Instance.PlayerVO.alliance.friend;
                    int allid = PlayerProxy.Instance.PlayerVO.alliance.id;
                    // Without post-login data the case ends here, so the alliance name, owned wild
                    // lands, currentPlayer and terrain refresh below are all skipped.
                    if (ApplicationVO.postLoginData == null || ApplicationVO.postLoginData.result == null) {
                        break;
                    }
                    // A friend value of "1" files the alliance id as a friend and "0" as a foe;
                    // any other value changes neither list.
                    if (friend == "1") {
                        ApplicationVO.postLoginData.result.alliance_friend_ids.Add(allid);
                    } else if (friend == "0") {
                        ApplicationVO.postLoginData.result.alliance_foe_ids.Add(allid);
                    }

                    mapTerrainVO.allianceInfo.name = PlayerProxy.Instance.PlayerVO.alliance.name;

                    mapview.UpdateOwnedWildAlliance(mapTerrainVO);
                }

                // Refreshes the player object on the shared MapTerrainVO static before redrawing
                // every tile.
                MapTerrainVO.currentPlayer = PlayerProxy.Instance.PlayerVO;
                mapview.RefreshTerrain();
                break;
            case "allianceRemove":
                if (cityProxy.City == null) {
                    return;
                }
                mapTerrainVO = mapProxy.GetTerrainVO(cityProxy.City.x, cityProxy.City.y);
                if (mapTerrainVO != null) {
                    mapTerrainVO.allianceInfo = null;
                    mapTerrainVO.allianceId = 0;
                    mapview.UpdateOwnedWildAlliance(mapTerrainVO);
                }
                // Clears the alliance on the shared currentPlayer, so the full refresh redraws
                // every tile without the player's alliance.
                MapTerrainVO.currentPlayer.alliance = null;
                mapview.RefreshTerrain();

                break;
            case "load_map_start":
                mapview.isMapLoading = true;
                break;
            case "load_map_end":
                mapview.isMapLoading = false;
                break;
            case "map_socket_data":
                OnMapSocketData();
                break;
            case "upate_fortress":
                if (IsVisible()) {
                    UpdateFortress();
                }
                
                break;
            case "show_fieldboss":
                mapview.RefreshTerrain();
                break;
            case "show_map_level":
                mapview.SwapTileLevel();
                break;
            case "christmas_castle":
                if (cityProxy.City == null) {
                    return;
                }
                mapTerrainVO = mapProxy.GetTerrainVO(cityProxy.City.x, cityProxy.City.y);
                if(mapTerrainVO != null) {
                    // Only the skin value of the city tile is changed here; nothing is redrawn
                    // until a later update or refresh.
                    mapTerrainVO.skin = MapConstants.Buff_BOOSTS_SKIN[1];
                }
                break;
        }
    }

	static Dictionary<string, int> bsm = null;

    /// <summary>
    /// Maps a status to a list: 0 friend, 1 neutral, 2 enemy. Other values, or missing post-login
    /// data, change nothing.
    /// </summary>
    private void UpdateCurrentAlliance(int allianceId, int status) {
        if (ApplicationVO.postLoginData == null || ApplicationVO.postLoginData.result == null) {
            return;
        }
        if (status == 0) {
			ApplicationVO.postLoginData.AddFriendAlliance(allianceId);
        } else if(status == 1) {
			ApplicationVO.postLoginData.AddNeutralAlliance(allianceId);
        } else if (status == 2) {
			ApplicationVO.postLoginData.AddEnemyAlliance(allianceId);
        }
    }

    /// <summary>
    /// Copies the city's Fortress building level onto the city tile and redraws it only when the
    /// level has changed.
    /// </summary>
    private void UpdateFortress() {
        MapTerrainVO city_vo = mapProxy.GetTerrainVO(cityProxy.City.x, cityProxy.City.y);
        if (city_vo != null) {
            int newLevel = cityProxy.City.GetBuildingByType("Fortress").level;
            if (city_vo.level != newLevel) {
                city_vo.level = newLevel;
                Debug.LogWarning("at UpdateFortress" + city_vo.x + " " + city_vo.y);
                mapview.UpdateTerrain(city_vo);
            }
        }
    }

    /// <summary>
    /// Read on every access through the facade's main container, so it works only while that
    /// container exists.
    /// </summary>
    protected Mainchrome mainChrome {
        get { return (Facade as ApplicationFacade).MainContainer.mainchrome; }
    }

    #region ViewMediator implement
    /// <summary>
    /// CHUNK_LEN and TILE_LEN are reset to 10 and 3 on every show, which undoes any change made to
    /// these statics elsewhere.
    /// </summary>
    public virtual void ShowView(bool refresh = true) {
        CHUNK_LEN = 10;
        TILE_LEN = 3;
        // On the first show, the map is created and the first-load flag is raised again, so the
        // load is centred on the city.
        if (!IsLoaded()) {
            InitMapView();
            isFirstLoad = true;
        }

        if (null != map && !map.activeInHierarchy) {
            map.SetActive(true);

            // If either header input is empty, both are filled with the city coordinates, giving
            // the player a starting position.
            if (mainChrome.mapheader.inputX.text == string.Empty || mainChrome.mapheader.inputY.text == string.Empty ) {
				mainChrome.mapheader.inputX.text = cityProxy.City.x.ToString();
				mainChrome.mapheader.inputY.text = cityProxy.City.y.ToString();
			}

            UpdateFortress();
        }
        // The grid is hidden on every call, even when the map was already visible.
        mapview.HideGrid();

    }

    /// <summary>
    /// Destroys the map object; after that, IsLoaded and IsVisible report false once Unity treats
    /// the object as destroyed.
    /// </summary>
    public void Remove() {
        UnityEngine.Object.Destroy(map);
    }

    #endregion

    public bool LockScene { get; set; }

    public bool IsLoaded() {
        return map != null;
    }

    /// <summary>
    /// activeInHierarchy is false when a parent is inactive as well, so a map hidden through a
    /// parent also counts as not visible.
    /// </summary>
    public bool IsVisible() {
        bool isTrue = true;
        return null != map && map.activeInHierarchy == isTrue;
    }

    protected void HideView() {
        if (IsVisible()) {
            map.SetActive(false);
        }
    }

    /// <summary>
    /// Looks up the "Map" child on every access, so the map object must exist; each access pays for
    /// one Find and one GetComponent.
    /// </summary>
    protected MapView mapview {
        get {
            return map.transform.FindChild("Map").GetComponent<MapView>();
        }
    }
    public Camera Camera {
        get { return map.transform.FindChild("mapCamera").GetComponent<Camera>(); }
    }

    /// <summary>
    /// Stores the request for OnMapSocketData, then loads the terrain: a slice when the chunk moved
    /// by one on exactly one axis, otherwise the whole window. With old (2, 3) and new (2, 4), the
    /// difference is (0, 1), so only the top row is loaded.
    /// </summary>
    protected virtual void LoadNewMap(int mapX, int mapY, bool isCenter, bool isFixedXY, Action callback = null) {
        curLoadData.mapX = mapX;
        curLoadData.mapY = mapY;
        curLoadData.isCenter = isCenter; 
        curLoadData.isFixedXY = isFixedXY;
        curLoadData.callback = callback;

        curChunkIndex = GetChunkIndex(new Vector2(mapX, mapY));
        // These Vector2 comparisons match only whole one-step moves; a diagonal step or a jump of
        // two or more chunks loads the full window.
        if (curChunkIndex - oldChunkIndex == new Vector2(0, 1)) {
            GetTopSlice(curChunkIndex);
        } else if (curChunkIndex - oldChunkIndex == new Vector2(0, -1)) {
            GetBottomSlice(curChunkIndex);
        } else if (curChunkIndex - oldChunkIndex == new Vector2(1, 0)) {
            GetRightSlice(curChunkIndex);
        } else if (curChunkIndex - oldChunkIndex == new Vector2(-1, 0)) {
            GetLeftSlice(curChunkIndex);
        } else {
            GetWholeTile(curChunkIndex);
        }
        oldChunkIndex = curChunkIndex;
    }

    /// <summary>
    /// Holds the arguments of one load until the socket answers; the callback may be null.
    /// </summary>
    protected class LoadData {
        public int mapX;
        public int mapY;
        public bool isCenter;
        public bool isFixedXY;

        public System.Action callback;
    }
    /// <summary>
    /// Applies arriving socket data with the parameters of the latest load; the callback stays
    /// stored, so it runs again on each later data message until the next LoadNewMap replaces it.
    /// </summary>
    protected void OnMapSocketData() {
        if (!IsLoaded()) {
            return;
        }
        
        mapview.UpdateMapData(mapProxy.Map, curLoadData.mapX, curLoadData.mapY, curLoadData.isCenter);

        // The first load counts as done only if the map was active when its data arrived.
        if (map.activeInHierarchy) {
            isFirstLoad = false;
        }
        if (curLoadData.isFixedXY) {
            SetMainChromeXY(curLoadData.mapX, curLoadData.mapY);
        }
        if (curLoadData.callback != null) {
            curLoadData.callback();
        }
        
    }

    // 根据位置获取对应的chunk索引
    public Vector2 GetChunkIndex(Vector2 pos) {
        // The cast comes before the division, so values are cut toward zero and a negative
        // position is then moved down one chunk. With 25 the index is 2; with -5 it is 0 - 1 = -1.
        Vector2 index;
        index.x = (int)pos.x / CHUNK_LEN;
        index.y = (int)pos.y / CHUNK_LEN;
        if (pos.x < 0) {
            index.x -= 1;
        }
        if (pos.y < 0) {
            index.y -= 1;
        }
        // Logs both values as warnings on every call, including each binary request from the view.
        Debug.LogWarning("cur position is ~~~~" + pos);
        Debug.LogWarning("cur chunkIndex is ~~~~" + index.x + "<x y>" + index.y);
        return index;
    }

    /// <summary>
    /// Tests against the same three by three window that is loaded, with both ends included. For
    /// chunk (2, 3), x from 10 to 40 and y from 20 to 50 are in view.
    /// </summary>
    public bool IsInView(int x, int y) {
        Vector4 left_bound = GetChunkBound(new Vector2(curChunkIndex.x - 1, curChunkIndex.y - 1));
        Vector4 right_bound = GetChunkBound(new Vector2(curChunkIndex.x + 1, curChunkIndex.y + 1));
        return (x >= left_bound.x && y >= left_bound.y && x <= right_bound.z && y <= right_bound.w);
    }
    /// <summary>
    /// Returns (minX, minY, maxX, maxY) of the loaded window around curChunkIndex.
    /// </summary>
    public Vector4 GetViewBound() {
        Vector4 left_bound = GetChunkBound(new Vector2(curChunkIndex.x - 1, curChunkIndex.y - 1));
        Vector4 right_bound = GetChunkBound(new Vector2(curChunkIndex.x + 1, curChunkIndex.y + 1));
        return new Vector4(left_bound.x, left_bound.y, right_bound.z, right_bound.w);
    }

    /// <summary>
    /// Redraws a single tile only while the map is visible; a hidden map gets no update here.
    /// </summary>
    public void UpdateOneTerrain(MapTerrainVO vo) {
        if (IsVisible()) {
            mapview.UpdateTerrain(vo);
        }
    }

    // 根据chunk的索引获取chunk的范围
    public Vector4 GetChunkBound(Vector2 chunkIndex) {
        Vector2 chunkPosition;
        // Returns (minX, minY, maxX, maxY); chunk (2, 3) gives (20, 30, 30, 40), and the max
        // values are the min of the next chunk.
        chunkPosition.x = chunkIndex.x * CHUNK_LEN;
        chunkPosition.y = chunkIndex.y * CHUNK_LEN;
        return new Vector4(
            chunkIndex.x * CHUNK_LEN,
            chunkIndex.y * CHUNK_LEN,
            chunkPosition.x + CHUNK_LEN,
            chunkPosition.y + CHUNK_LEN);
    }


    /// <summary>
    /// Loads terrain and JSON for all nine chunks around the centre; the slice methods below load
    /// only terrain and leave JSON to the view's JSON request.
    /// </summary>
    protected virtual void GetWholeTile(Vector2 center) {
        Vector4 left_bound = GetChunkBound(new Vector2(center.x - 1, center.y - 1));
        Vector4 right_bound = GetChunkBound(new Vector2(center.x + 1, center.y + 1));
        mapProxy.LoadNewTerrain(new Vector2(left_bound.x, left_bound.y), new Vector2(right_bound.z, right_bound.w));
        mapProxy.LoadMapJson(new Vector4(left_bound.x, left_bound.y, right_bound.z, right_bound.w));
    }

    /// <summary>
    /// Loads the column of three chunks at x - 1; for centre (2, 3) this is tiles (10, 20) to (20,
    /// 50).
    /// </summary>
    private void GetLeftSlice(Vector2 center) {
        Vector4 left_bound = GetChunkBound(new Vector2(center.x - 1, center.y - 1));
        Vector4 right_bound = GetChunkBound(new Vector2(center.x - 1, center.y + 1));
        mapProxy.LoadNewTerrain(new Vector2(left_bound.x, left_bound.y), new Vector2(right_bound.z, right_bound.w));
    }

    /// <summary>
    /// Loads the column of three chunks at x + 1; for centre (2, 3) this is tiles (30, 20) to (40,
    /// 50).
    /// </summary>
    private void GetRightSlice(Vector2 center) {
        Vector4 left_bound = GetChunkBound(new Vector2(center.x + 1, center.y - 1));
        Vector4 right_bound = GetChunkBound(new Vector2(center.x + 1, center.y + 1));

        mapProxy.LoadNewTerrain(new Vector2(left_bound.x, left_bound.y), new Vector2(right_bound.z, right_bound.w));
    }

    /// <summary>
    /// Loads the row of three chunks at y + 1; for centre (2, 3) this is tiles (10, 40) to (40,
    /// 50).
    /// </summary>
    private void GetTopSlice(Vector2 center) {
        Vector4 left_bound = GetChunkBound(new Vector2(center.x - 1, center.y + 1));
        Vector4 right_bound = GetChunkBound(new Vector2(center.x + 1, center.y + 1));
        mapProxy.LoadNewTerrain(new Vector2(left_bound.x, left_bound.y), new Vector2(right_bound.z, right_bound.w));
    }

    /// <summary>
    /// Loads the row of three chunks at y - 1; for centre (2, 3) this is tiles (10, 20) to (40,
    /// 30).
    /// </summary>
    private void GetBottomSlice(Vector2 center) {
        Vector4 left_bound = GetChunkBound(new Vector2(center.x - 1, center.y - 1));
        Vector4 right_bound = GetChunkBound(new Vector2(center.x + 1, center.y - 1));

        mapProxy.LoadNewTerrain(new Vector2(left_bound.x, left_bound.y), new Vector2(right_bound.z, right_bound.w));
    }
}
