/*
 * Handles a tap on a map slot. Hit either reports straight to the attached SlotBuildComponent, or
 * it starts a fade effect on the slot's renderer and reports once Update sees the effect finish.
 * The effect object and the HasHitInProgress flag are static, so every slot and subclass shares
 * them. SetMap must be called before a hit can reach the map.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;
	
public class BuildingSlot : MonoBehaviour
{
	public int slotId;
	public string[] buildingList;
	public bool useSpecialSlot;
	
	protected static FadeInAndOut hitEffect;
	
	private bool _isHitted = false;
	/// <summary>
	/// Setting this also sets the static HasHitInProgress, so the last slot to change it decides
	/// the shared flag.
	/// </summary>
	protected bool isHitted
	{
		get
		{
			return _isHitted;	
		}
		set
		{
			_isHitted = value;
			HasHitInProgress = value;
		}
	}
	
	public static bool HasHitInProgress = false;
	
	protected SlotBuildComponent map;
	
	// Use this for initialization
	void Start()
	{
	}

	public void SetMap(SlotBuildComponent mapView)
	{
		map = mapView;
	}
	
	// finish hit
	protected virtual void DoHit()
	{
		if (map != null)
			map.OnHitSlot();
	}
	
	// Update is called once per frame
	protected virtual void Update()
	{
		if (hitEffect != null && isHitted)
		{
			hitEffect.Update();
			if (hitEffect.finished())
			{
				isHitted = false;
				 DoHit();
			}
		}
	}
	
	public virtual GameObject MainRenderer
	{
		get
		{
			// The renderer is the child named after the slot id, e.g. slot 5 looks for a child
			// named "5".
			Transform child = transform.Find(slotId + "");
			return child != null ? child.gameObject : null;
		}
	}
	
	public void Hit()
	{
		if (MainRenderer == null)
		{
			DoHit();
			return;
		}
		isHitted = true;
		MainRenderer.SendMessage("OnSlotClicked", SendMessageOptions.DontRequireReceiver);
		AddHitEffect();
		SoundManager.Instance.PlaySound("SFX/on_tap");
	}
	
	public void HitEffect(){
		AddHitEffect();
		SoundManager.Instance.PlaySound("SFX/on_tap");
		Invoke("ResetSlot",1.0f);
	}
	
	void ResetSlot(){
		hitEffect.UpdateMaterial();
	}
	
	protected virtual void AddHitEffect()
	{
		if(hitEffect == null)
			hitEffect = new FadeInAndOut();
		hitEffect.addGameObject(MainRenderer);
	}
	
	protected virtual void OnDestroy()
	{
		// unload building textrue
		Transform obj = transform.Find(slotId + "");
		if (obj != null && obj.renderer != null && obj.renderer.sharedMaterial.mainTexture != null)
			AssetManager.Instance.UnloadBuilding(obj.renderer.sharedMaterial.mainTexture.name, this);
		
		if (hitEffect != null && isHitted)
		{
			isHitted = false;
			if (map != null)
				map.OnHitSlot();
		}
	}
}
