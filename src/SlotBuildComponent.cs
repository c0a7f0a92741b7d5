using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scene of building slots seen by a top-down camera (city, field, dragon island...). The slot
/// anchors are the children "PosSlot&lt;id&gt;" of buildings; each slot shows one object (ground, a
/// building or a construction animation) made by the Instantiate... methods, which subclasses
/// choose. A tap on a slot flashes it (BuildingSlot.Hit) and then raises SlotClicked with its id.
/// The camera pans and zooms to focus on a slot; Lock stops taps (GlobalMovable off only holds the
/// scene still while a guidance step runs: its step may ask for a tap on a slot).
/// </summary>
public class SlotBuildComponent : MonoBehaviour
{
	public class SlotClickedEventArgs : EventArgs
	{
		private int slotID;

		public SlotClickedEventArgs(int slotID)
		{
			this.slotID = slotID;
		}

		public int SlotID
		{
			get { return slotID; }
		}
	}

	public const float DEFAULT_SCALE_FACTOR = 1f;

	/// <summary>
	/// Off while a guidance task runs: the scene is not dragged (taps still reach the slots).
	/// </summary>
	public static bool GlobalMovable = true;

	public Camera curCamera;
	public Transform buildings;
	public Renderer bg;
	public BuildingSlot ground;
	public CityBuilding normalBuilding;
	public BuildingSlot normalBuildingAni;
	public Transform dragonPoint;
	public Transform waterdragonPoint;
	public Transform nightshadedragonPoint;
	public Transform earthdragonPoint;
	public Transform firedragonPoint;
	/// <summary>
	/// Height of the scene (world units) that the camera shows at the default scale.
	/// </summary>
	public float designHeight = 1024f;

	[HideInInspector] public string location;
	[HideInInspector] public BuildingVO curBuild;
	[HideInInspector] public Dictionary<string, BuildingManifestVO> buildingsManifest;
	[HideInInspector] public Func<string, bool> HaveDragonEgg;

	/// <summary>
	/// Heights (screen pixels) of the chrome above and below the scene.
	/// </summary>
	public event Func<float> HeadHeight;
	public event Func<float> FootHeight;
	public event EventHandler<SlotClickedEventArgs> SlotClicked;

	protected Hashtable materialTable = new Hashtable();
	protected int hitSlotId;
	protected BuildingSlot hittedSlot;
	protected bool haveSetCamera;

	private readonly Dictionary<int, Transform> anchors = new Dictionary<int, Transform>();
	private readonly Dictionary<int, BuildingSlot> slots = new Dictionary<int, BuildingSlot>();
	private bool locked;

	private bool focusing;
	private float focusElapsed;
	private float focusDuration;
	private Vector3 focusFrom;
	private Vector3 focusTo;
	private float sizeFrom;
	private float sizeTo;
	private Action focusComplete;

	public bool Lock
	{
		get { return locked; }
		set { locked = value; }
	}

	/// <summary>
	/// The building under construction.
	/// </summary>
	public BuildingVO CurrentBuilding
	{
		get { return curBuild; }
		set { curBuild = value; }
	}

	public virtual void Awake()
	{
	}

	/// <summary>
	/// A tap on the scene goes to HitSlot; a running focus moves the camera on.
	/// </summary>
	public virtual void Update()
	{
		if (!locked && curCamera != null && Input.GetMouseButtonUp(0))
		{
			RaycastHit hit;
			if (Physics.Raycast(curCamera.ScreenPointToRay(Input.mousePosition), out hit, curCamera.farClipPlane, curCamera.cullingMask))
			{
				HitSlot(hit);
			}
		}
		if (focusing)
		{
			StepFocus(Time.deltaTime);
		}
	}

	private void StepFocus(float deltaTime)
	{
		focusElapsed += deltaTime;
		float t = focusDuration > 0f ? Mathf.Clamp01(focusElapsed / focusDuration) : 1f;
		curCamera.transform.localPosition = Vector3.Lerp(focusFrom, focusTo, t);
		curCamera.orthographicSize = Mathf.Lerp(sizeFrom, sizeTo, t);
		if (t >= 1f)
		{
			focusing = false;
			Action complete = focusComplete;
			focusComplete = null;
			if (complete != null)
			{
				complete();
			}
		}
	}

	/// <summary>
	/// Finds the slot anchors (PosSlot&lt;id&gt;) under buildings.
	/// </summary>
	protected void SortSlot()
	{
		anchors.Clear();
		for (int i = 0; i < buildings.childCount; i++)
		{
			Transform child = buildings.GetChild(i);
			int id;
			if (child.name.StartsWith("PosSlot") && int.TryParse(child.name.Substring(7), out id))
			{
				anchors[id] = child;
			}
		}
	}

	public virtual void Show(CityVO city = null)
	{
		Refresh(city);
	}

	protected virtual void Refresh(CityVO city)
	{
	}

	public virtual void RefreshSlot(int slot, CityVO city)
	{
	}

	public virtual void RefreshSlot(int slot, string location, CityVO city)
	{
	}

	public virtual void ReLoadAssets()
	{
	}

	public virtual void UnLoadAssets()
	{
	}

	/// <summary>
	/// What the slot shows now, or its anchor while it shows nothing.
	/// </summary>
	public GameObject GetSlot(int slotId)
	{
		BuildingSlot slot;
		if (slots.TryGetValue(slotId, out slot) && slot != null)
		{
			return slot.gameObject;
		}
		Transform anchor;
		return anchors.TryGetValue(slotId, out anchor) ? anchor.gameObject : null;
	}

	public GameObject GetSlotByIndex(int index)
	{
		return GetSlot(index);
	}

	/// <summary>
	/// The building the slot shows, or null for ground and construction.
	/// </summary>
	public CityBuilding GetBuilding(int slotId)
	{
		BuildingSlot slot;
		return slots.TryGetValue(slotId, out slot) ? slot as CityBuilding : null;
	}

	public BuildingSlot AddBuilding(int slotId, string buildingType, int buildingLevel)
	{
		return AddBuilding(slotId, location, buildingType, buildingLevel);
	}

	/// <summary>
	/// Replaces what the slot shows with the building (or "Ground") of that type and level.
	/// </summary>
	public virtual BuildingSlot AddBuilding(int slotId, string location, string buildingType, int buildingLevel)
	{
		DestroyOldBuilding(slotId);
		BuildingSlot building = InstantiateBuilding(buildingType, buildingLevel, slotId, location);
		Place(building, slotId);
		return building;
	}

	public void AddBuildingAnimation(int slotId, string buildingType)
	{
		AddBuildingAnimation(slotId, location, buildingType);
	}

	/// <summary>
	/// Replaces what the slot shows with the construction animation of the building type.
	/// </summary>
	public virtual void AddBuildingAnimation(int slotId, string location, string buildingType)
	{
		DestroyOldBuilding(slotId);
		Place(InstantiateBuildingAnimation(buildingType), slotId);
	}

	protected virtual void DestroyOldBuilding(int slotId)
	{
		BuildingSlot old;
		if (slots.TryGetValue(slotId, out old))
		{
			slots.Remove(slotId);
			if (old != null)
			{
				Destroy(old.gameObject);
			}
		}
	}

	protected virtual BuildingSlot InstantiateBuilding(string buildType, int level, int slotId, string location)
	{
		return InstantiateBuilding(buildType, level, slotId);
	}

	protected virtual BuildingSlot InstantiateBuilding(string buildType, int level, int slotId)
	{
		if (buildType == "Ground")
		{
			return InstantiateGround();
		}
		CityBuilding building = Instantiate(normalBuilding) as CityBuilding;
		building.level.text = level.ToString();
		return building;
	}

	protected virtual BuildingSlot InstantiateBuildingAnimation(string buildType)
	{
		return Instantiate(normalBuildingAni) as BuildingSlot;
	}

	protected BuildingSlot InstantiateGround()
	{
		return Instantiate(ground) as BuildingSlot;
	}

	/// <summary>
	/// Puts the object at the slot's anchor as what the slot shows; it takes the anchor's list of
	/// allowed buildings.
	/// </summary>
	private void Place(BuildingSlot building, int slotId)
	{
		if (building == null)
		{
			return;
		}
		Transform t = building.transform;
		Vector3 scale = t.localScale;
		t.parent = buildings;
		t.localScale = scale;
		Transform anchor;
		if (anchors.TryGetValue(slotId, out anchor))
		{
			t.localPosition = anchor.localPosition;
			BuildingSlot shell = anchor.GetComponent<BuildingSlot>();
			if (shell != null && shell.buildingList != null)
			{
				building.buildingList = shell.buildingList;
			}
		}
		building.slotId = slotId;
		building.SetMap(this);
		slots[slotId] = building;
	}

	/// <summary>
	/// A tap on the scene: the slot hit (or the slot above the object hit) flashes, then reports.
	/// </summary>
	public virtual void HitSlot(RaycastHit raycastHit)
	{
		if (locked)
		{
			return;
		}
		for (Transform t = raycastHit.transform; t != null && t != buildings; t = t.parent)
		{
			BuildingSlot slot = t.GetComponent<BuildingSlot>();
			if (slot != null)
			{
				hitSlotId = slot.slotId;
				hittedSlot = slot;
				slot.Hit();
				return;
			}
		}
	}

	/// <summary>
	/// The slot hit has finished its flash; a slot with an id is reported (a dynamic slot's, -1,
	/// handles its own tap).
	/// </summary>
	public void OnHitSlot()
	{
		hittedSlot = null;
		if (hitSlotId >= 0)
		{
			AddSlotClickedHandler();
		}
	}

	/// <summary>
	/// Reports the slot hit (hitSlotId) to the SlotClicked listeners.
	/// </summary>
	protected void AddSlotClickedHandler()
	{
		if (SlotClicked != null)
		{
			SlotClicked(this, new SlotClickedEventArgs(hitSlotId));
		}
	}

	public void SetCameraPosition(Vector3 position)
	{
		focusing = false;
		curCamera.transform.localPosition = position;
	}

	private float DefaultSize
	{
		get { return designHeight / 2f; }
	}

	/// <summary>
	/// Fits the camera to the screen between the chrome's head and foot, showing designHeight.
	/// </summary>
	public void AdjustCameraRegion()
	{
		float head = HeadHeight != null ? HeadHeight() : 0f;
		float foot = FootHeight != null ? FootHeight() : 0f;
		float height = Screen.height > 0 ? Screen.height : 1f;
		curCamera.rect = new Rect(0f, foot / height, 1f, Mathf.Max(0f, height - head - foot) / height);
		curCamera.orthographicSize = DefaultSize;
	}

	/// <summary>
	/// Zooms to scale times the default (larger is closer).
	/// </summary>
	public void ScaleTo(float scale, float duration = 0f)
	{
		MoveCamera(curCamera.transform.localPosition, scale, duration, null);
	}

	public void ScaleToDefault(float duration)
	{
		ScaleTo(DEFAULT_SCALE_FACTOR, duration);
	}

	public void FocusOn(BuildingSlot slot, float scale, float duration, float screenY = 0.5f, Action onComplete = null)
	{
		FocusOn(slot.transform, scale, duration, screenY, onComplete);
	}

	/// <summary>
	/// Pans and zooms so the target stands at screenY of the view's height (0 bottom, 1 top) and
	/// the scene shows at scale, over duration; then onComplete.
	/// </summary>
	public void FocusOn(Transform target, float scale, float duration, float screenY = 0.5f, Action onComplete = null)
	{
		Transform cameraTransform = curCamera.transform;
		Vector3 local = cameraTransform.parent != null ? cameraTransform.parent.InverseTransformPoint(target.position) : target.position;
		float size = DefaultSize / scale;
		Vector3 position = cameraTransform.localPosition;
		position.x = local.x;
		position.z = local.z - (screenY - 0.5f) * 2f * size;
		MoveCamera(position, scale, duration, onComplete);
	}

	public void FocusOnTransfrom(Transform target, float scale, float duration, float screenY, Action onComplete)
	{
		FocusOn(target, scale, duration, screenY, onComplete);
	}

	private void MoveCamera(Vector3 position, float scale, float duration, Action onComplete)
	{
		focusFrom = curCamera.transform.localPosition;
		focusTo = position;
		sizeFrom = curCamera.orthographicSize;
		sizeTo = DefaultSize / scale;
		focusElapsed = 0f;
		focusDuration = duration;
		focusComplete = onComplete;
		focusing = true;
		if (duration <= 0f)
		{
			StepFocus(0f);
		}
	}
}
