/*
 * Draws one march on the world map: a textured line from the march's current position to its
 * target, an icon group that rides along it, and, for attack or reinforce marches, a 3D army with
 * an optional dragon. Create must run first. It loads the general icon, background image and
 * dragon textures asynchronously, places everything from the job's progress, and sets isInited so
 * Update moves the icon and shortens the line each frame. showAttack then plays a fight at the
 * target and switches Update to circling the dragon there. UpdateMapLayout recomputes the
 * endpoints, and OnDisable and OnDestroy release the pending callback, the effect and the icon
 * material.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MarchLine : MonoBehaviour {
	/// <summary>
	/// Queues are drawn in ascending order, so after adding RenderQueueOffset the line (3101) goes
	/// first, then the background (3102), then the general icon (3103) on top.
	/// </summary>
	private const int LineRenderQueue = 101;
	private const int BgRenderQueue = 102;
	private const int IconRenderQueue = 103;
	public const int LvRenderQueue = 104;
	public static float CameraAngle = 60.0f;
	public static int RenderQueueOffset = 3000; // Additional render queue offset
	private const float DRAGON_ATTACK_FLY_SPEED = 60.0f;
	/// <summary>
	/// Seconds that playAttackAnimation waits after spawning the attack effect before it invokes
	/// the caller's callback.
	/// </summary>
	private const float ATTACK_TIME = 8.57f; // time dragons need to fly around the marching army before continuing
	public GameObject attackEffectPrefab;
	private GameObject attackEffect;
	public GameObject soliderPrefab;
	public LineRenderer line;
	private Material lineMaterial;
	public GameObject obj3d;
	public GameObject obj2d;
	public GameObject dragon;
	public GameObject image;
	public GameObject imageGeneral;
	public GameObject imageGroup;
	private Transform imageGroupTran;
	public UISprite attackBuff;
	public UILabel ulbLevel;
	public JobVO jobVO;
	public March marchVO;
	private bool isInited;
	private bool isCompleted;
	private MapLayout mapLayout;
	private Vector3 start;
	private Vector3 end;
	private float passedTime;
	private float percent;
	private Renderer myRenderer; // record the 3D dragon renderer for unload texture
	/// <summary>
	/// Set only while playAttackAnimation runs, so OnDisable can still notify the caller if the
	/// object is disabled before the wait ends.
	/// </summary>
	private Action animationCallback;// call back in the last second need to invoke.
	private Vector3 imageGroupLocalPosition;
	/// <summary>
	/// Create repeats these same null checks, so the cached material and transform are ready
	/// whichever of Start and Create runs first.
	/// </summary>
	void Start () {
		line.SetVertexCount(2);
		if( lineMaterial == null ) {
			lineMaterial = line.material;
		}
		if( imageGroupTran == null ) {
			imageGroupTran = imageGroup.transform;
		}
	}
	
	/// <summary>
	/// Must be called before Update does anything, because it sets isInited at the end.
	/// </summary>
	public void Create( JobVO vo, March march, MapLayout layout, bool inAvA ) {
		Debuger.LogWarning("Create");
		if( lineMaterial == null ) {
			lineMaterial = line.material;
		}
		if( imageGroupTran == null ) {
			imageGroupTran = imageGroup.transform;
		}
		mapLayout = layout;
		jobVO = vo;
		marchVO = march;
		
		imageGeneral.SetActive( false );
		if( marchVO.march_type == MarchType.ATTACK_MARCH || marchVO.march_type == MarchType.REINFORCE ) {
			imageGeneral.SetActive( true );
			Transform transSoldiers = obj3d.transform.FindChild("army").FindChild("soldiers");
			// && binds tighter than ||, so soldiers are skipped when units is null, when the sum
			// is 0, or when the sum is 1 and a dragon is shown.
			if( marchVO.units == null || marchVO.UnitSum == 0 || marchVO.UnitSum == 1 && isShowDragon ) {
				
			} else {
				// Reads exactly 12 children of army/soldiers, so that transform must have at least
				// 12 children.
				for (int i = 0; i < 12; i++) {
					Transform item = transSoldiers.GetChild(i);
					GameObject tempObj = Instantiate(soliderPrefab) as GameObject;
					tempObj.transform.parent = item;
					tempObj.transform.localPosition = Vector3.zero;
					tempObj.transform.localRotation = Quaternion.identity;
					tempObj.transform.localScale = Vector3.one;
					NGUITools.SetLayer(tempObj.gameObject, item.gameObject.layer);
				}
			}
			GeneralVO generalVO = GeneralProxy.Instance.GetGeneralById(marchVO.general_id);
			// When the general id is not found, a general is built from the AvA template id
			// instead.
			if (generalVO == null) {
				generalVO = GeneralProxy.Instance.CreateInitializeGeneral(marchVO.avaGeneralTemplateId);
			}
			
			string avatarPath = generalVO.icon;
			ulbLevel.gameObject.SetActive(true);
			ulbLevel.text = generalVO.level + "";
			AssetManager.Instance.LoadIcon(avatarPath, (Texture2D obj) => {
				// The icon loads asynchronously, so the callback first checks that this object and
				// imageGeneral still exist.
				if (obj && this.gameObject && imageGeneral) {
					Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
					mat.renderQueue = RenderQueueOffset + IconRenderQueue;//103;
					mat.mainTexture = obj;
					// Destroys the old per-renderer material before the new one is assigned, so
					// instances do not pile up; OnDestroy releases the last one.
					Destroy(imageGeneral.renderer.material);
					imageGeneral.renderer.material = mat;
				}
			}, this);
			
			// Adjust tiling and offset
			imageGeneral.renderer.material.mainTextureOffset = Vector2.zero;
			imageGeneral.renderer.material.mainTextureScale = Vector2.one;
			imageGeneral.transform.localScale = new Vector3(130f, 1f, 130f);
			
			Vector3 scale = image.transform.localScale;
			scale.x = 135;
			image.transform.localScale = scale;
			LoadMarchImage("UITextures/march/", "march_bg");
			
			dragon.SetActive( false );
			if(isShowDragon ) {
				//load dragon mesh
				int dragonLv = CityProxy.instance.City.GetDragonByType(marchVO.dragon).transform;
				Transform trans_dragon = dragon.transform.FindChild( "body" );
				myRenderer = trans_dragon.GetComponent<Renderer>();
				bool isBodyOk = false;
				bool isWingOk = false;
				//load dragon texture
				System.Action<Texture2D> loadTextureCallback = delegate(Texture2D obj) {
					SetDragonSkinTexture( myRenderer, obj, "_ID01Tex");
					isBodyOk = true;
					if (isBodyOk && isWingOk) {
						dragon.SetActive( true ); 
					}
				};
 
				System.Action<Texture2D> loadTextureCallback1 = delegate(Texture2D obj) {
					SetDragonSkinTexture( myRenderer, obj, "_ID02Tex");
					isWingOk = true;
					if (isBodyOk && isWingOk) {
						dragon.SetActive( true ); 
					}
				};
				string dragonIcon = marchVO.dragon == "GreatDragon" ? string.Empty:"march";	
				dragonLv = marchVO.dragon == "GreatDragon" && dragonLv == 0? 2 : dragonLv;//大天没有等级时等于2
				AssetManager.Instance.LoadDragonTexture(marchVO.dragon, dragonLv, true, loadTextureCallback, this.gameObject, dragonIcon);
				AssetManager.Instance.LoadDragonTexture(marchVO.dragon, dragonLv, false, loadTextureCallback1, this.gameObject, dragonIcon);
				
				// Matches both "VoidDragon" and its lowercase form. This dragon is shown at once
				// without waiting for the texture callbacks.
				if((marchVO.dragon == "VoidDragon".ToLower()|| marchVO.dragon == "VoidDragon")) {
					VoidDragonDecorator decorator = new VoidDragonDecorator();
					decorator.SetDragonSkinShader(dragonLv ,myRenderer);
					dragon.SetActive(true);
				}
			}
		} else if( marchVO.march_type == MarchType.SPY_MARCH ) {
			Vector3 scale = image.transform.localScale;
			scale.x = 180;
			image.transform.localScale = scale;
			LoadMarchImage("UITextures/march/", "march_spy");
			ulbLevel.gameObject.SetActive( false );
		} else if( marchVO.march_type == MarchType.TRANSPORT_MARCH ) { 
			Vector3 scale = image.transform.localScale;
			scale.x = 180;
			image.transform.localScale = scale;
			image.SetActive( true );
			LoadMarchImage("UITextures/march/", "march_transport");
			ulbLevel.gameObject.SetActive( false );
		}
		image.renderer.material.renderQueue = RenderQueueOffset + BgRenderQueue; //102
		lineMaterial.renderQueue = RenderQueueOffset + LineRenderQueue; //101
		
		// The march is active only while its parent is active in the hierarchy; Update repeats
		// this every frame.
		this.gameObject.SetActive( this.transform.parent.gameObject.activeInHierarchy );
		
		start = mapLayout.TileWorldPosition(marchVO.start_x, marchVO.start_y, 750, 750);
		end = mapLayout.TileWorldPosition(marchVO.x, marchVO.y, 750, 750);
		float cur = PrivetorUtilities.Utils.ToShortSeconds(ApplicationVO.CurrentServerTime);
		// Interpolates from start to end: with percent 0.25 the icon sits a quarter of the way
		// along the path.
		percent = jobVO.ProgressInShortSeconds(cur) / 100f;
		Vector3 posCur = (end - start) * percent + start;
		Vector3 posCurLine = posCur;
		Vector3 posEndLine = end;
		Vector3 posIcon = posCur;
		line.SetPosition(0, posCurLine);
		line.SetPosition(1, posEndLine);
		float lineWidthModifier = 0.3f;
		line.SetWidth(64f * lineWidthModifier, 64f * lineWidthModifier );
		// Sets how many times the line texture repeats. For example, a remaining length of 384
		// gives 384 / 128 / 0.3 = 10 repeats.
		float scaleFactor = ( posCurLine - posEndLine).magnitude / 128 / lineWidthModifier;
		lineMaterial.mainTextureScale = new Vector2(scaleFactor, 1);
		// Uses the negative fractional part as the offset, so the UVs end on a whole number. With
		// a scale of 10.4 and an offset of -0.4, u runs from -0.4 to 10.0, which keeps the pattern
		// anchored at the target end as the line shrinks.
		lineMaterial.mainTextureOffset = new Vector2(Mathf.FloorToInt(scaleFactor) - scaleFactor, 0);
		imageGroup.transform.localPosition = new Vector3(posIcon.x, 5, posIcon.z);
		// With the default CameraAngle of 60, this tilts the icon group -30 degrees about X.
		imageGroup.transform.localRotation = Quaternion.Euler(CameraAngle - 90, 0, 0);
		
		if(  marchVO.march_type == MarchType.ATTACK_MARCH || marchVO.march_type == MarchType.REINFORCE ) {
			Transform trans = obj3d.transform;
			Vector3 vec = posEndLine - posCurLine;
			Quaternion quat = Quaternion.LookRotation(vec);
			// Turns the 3D army to face along the remaining path. The 2D icon is then pulled 20
			// units back, against the direction of travel.
			trans.localRotation *= quat;
			
			//adjust Icon
			//fix local position
			obj2d.transform.position -= vec.normalized * 20;
		} else {
			obj3d.SetActive( false );
			obj2d.transform.localPosition = new Vector3(0, 40, 100);
		}
		isInited = true;
	}
	
	/// <summary>
	/// The texture is applied only if the load returns one; otherwise the image keeps its current
	/// material texture.
	/// </summary>
	private void LoadMarchImage( string path, string fileName ) {
		AssetManager.Instance.LoadTexture(
			fileName,
			delegate( Texture2D tex ) {
			if( tex ) {
				image.renderer.material.mainTexture = tex;
			}
		},
			image,
			path + fileName );
	}

	protected virtual bool IsAvA
	{
		get
		{
			return false;
		}
	}

	void Update () {
		if( !isInited ) {
			return;
		}
		
		this.gameObject.SetActive( this.transform.parent.gameObject.activeInHierarchy );
		
		// After an attack with a dragon, Update only turns the dragon around the target at its own
		// height, 60 degrees per second.
		if (isCompleted) {
			Vector3 target = end;
			target.y = dragon.transform.position.y;
			dragon.transform.RotateAround( target, Vector3.up, DRAGON_ATTACK_FLY_SPEED * Time.deltaTime);
			return;
		}
		
		float timeRemain = jobVO.RemainingTime();
		
		// Progress from the job's remaining time, for example 30 remaining of 120 gives 0.75.
		float newPercent = 1- timeRemain / jobVO.duration;
		
		// When the remaining time has not changed since the last frame, the frame time collected
		// in passedTime is subtracted so the icon keeps moving smoothly. A new value resets
		// passedTime.
		if( percent == newPercent ) {
			passedTime += Time.deltaTime;
			newPercent = 1 - (timeRemain - passedTime) / jobVO.duration;
		} else {
			
			percent = newPercent;
			passedTime = 0f;
		}
		// Snaps to the end within 0.001 and clears isInited, so this is the last frame that moves
		// the line.
		if( Mathf.Abs(newPercent - 1) < 0.001f ) {
			newPercent = 1;
			isInited = false;
		}
		Vector3 posAll = (end - start) * newPercent + start;
		Vector3 posCurLine = posAll;	
		Vector3 posEndLine = end;
		Vector3 posIcon = posAll;
		
		line.SetPosition(0, posCurLine);
		line.SetPosition(1, posEndLine);
		float lineWidthModifier = 0.3f;
		line.SetWidth(64f * lineWidthModifier, 64f * lineWidthModifier );
		float scaleFactor = ( posCurLine - posEndLine).magnitude / 128f / lineWidthModifier;
		lineMaterial.mainTextureScale = new Vector2(scaleFactor, 1);
		lineMaterial.mainTextureOffset = new Vector2(Mathf.FloorToInt(scaleFactor) - scaleFactor, 0);
		
		imageGroupLocalPosition.x = posIcon.x;
		imageGroupLocalPosition.y = 5f;
		imageGroupLocalPosition.z = posIcon.z;
		imageGroupTran.localPosition = imageGroupLocalPosition;
	}

	/// <summary>
	/// Changes only start and end; the line and icon move to the new positions on the next Update
	/// while isInited is set.
	/// </summary>
	public void UpdateMapLayout(MapLayout layout) {
		
		mapLayout = layout;
		start = layout.TileWorldPosition(marchVO.start_x, marchVO.start_y, 750, 750);
		end = layout.TileWorldPosition(marchVO.x, marchVO.y, 750, 750);
		
	}

	private void SetDragonSkinTexture( Renderer rd, Texture texture, string texturePropertyName ) {
		rd.material.SetTexture( texturePropertyName, texture );
		rd.material.SetTextureScale( texturePropertyName, Vector2.one );
		rd.material.SetTextureOffset( texturePropertyName, Vector2.zero );
	}
	
	public void unloadDragon() {
		
		// Unloads only when a dragon is wanted, its renderer was cached, and it is active, which
		// is after both textures loaded or after the void dragon shader was set.
		if (isShowDragon && this.myRenderer != null &&  dragon.activeSelf ) { //dragon model is need,then need unload dragon texture.
		    
			Debuger.LogWarning("unloadDragon");
			AssetManager.Instance.UnloadAsset<Texture2D>(myRenderer.material.GetTexture("_ID01Tex").name, this.gameObject, false );
			AssetManager.Instance.UnloadAsset<Texture2D>(myRenderer.material.GetTexture("_ID02Tex").name,this.gameObject, false );
		}
	}
	
	public void showAttack( Action callback, Action checkDataMissing ) {
		StartCoroutine(playAttackAnimation( callback, checkDataMissing ));
	}

	/// <summary>
	/// Moves the icon to the target. With a dragon, Update keeps running in orbit mode; without
	/// one, it stops.
	/// </summary>
	IEnumerator playAttackAnimation( Action callback, Action checkDataMissing ) {
		Debuger.LogWarning("playAttackAnimation");
		animationCallback = callback;
		imageGroup.transform.localPosition = new Vector3(end.x, 5, end.z);
		if (isShowDragon) {
			dragon.transform.localRotation *= Quaternion.Euler ( 0, 90, 0);
			isInited = true;
			isCompleted = true;
		} else {
			isInited = false;
		}
		
		line.gameObject.SetActive( false );
		
		Transform army = obj3d.transform.FindChild("army");
		Transform attackArmy = obj3d.transform.FindChild("attackArmy");
		Transform general = army.FindChild("general");
		Transform nsoldiers = attackArmy.FindChild("soldiers");
		Animator anim_g = general.GetComponent<Animator>();
		anim_g.SetBool("fight", true);
		
		// Moves the general under attackArmy's general slot and resets its local pose to match
		// that slot.
		general.parent = attackArmy.FindChild("general");
		general.localPosition = Vector3.zero ;
		general.localRotation = Quaternion.identity ;
		Transform soldier = null;
		for (int i = 0; i < nsoldiers.childCount; i ++) {
			Transform item = nsoldiers.GetChild(i);
			soldier = (Instantiate(soliderPrefab) as GameObject).transform;
			Animator anim_s = soldier.GetComponent<Animator>();
			anim_s.SetBool("fight", true);
			soldier.parent = item;
			NGUITools.SetLayer(soldier.gameObject, item.gameObject.layer);
			soldier.localPosition = Vector3.zero;
			soldier.localScale = Vector3.one;
			soldier.localRotation = Quaternion.identity;
			// Waits for the end of the frame after each odd index, so soldiers are created two per
			// frame: indices 0 and 1, then 2 and 3.
			if (!(i % 2 == 0)) {
				yield return new WaitForEndOfFrame ();
			}
		}
		army.gameObject.SetActive (false);
		attackArmy.transform.rotation = Quaternion.identity;
		
		attackEffect = Instantiate(attackEffectPrefab) as GameObject;		
		attackEffect.transform.parent = this.transform;
		attackEffect.transform.position = end;
		
		yield return new WaitForSeconds(ATTACK_TIME);
		Debuger.LogWarning("ATTACK_TIME FINISHED");
		// Cleared before callback is invoked, so a later OnDisable does not call it a second time.
		animationCallback = null;
		Destroy( attackEffect );
		attackEffect = null;
		
		callback();
	}

	public bool isShowDragon
	{
		get
		{
			// True whenever the march names a dragon, that is, any non-empty dragon string.
			return !string.IsNullOrEmpty(marchVO.dragon);
		}
	}

	void OnDisable() {
		// Invokes the caller's callback if the object is disabled during the attack wait, then
		// clears it so it runs at most once.
		if (animationCallback != null) {
			animationCallback();
			animationCallback = null;
		}
		if (attackEffect != null) {
			Destroy( attackEffect );
		}
	}

	void OnDestroy() {
		if (imageGeneral != null) {
			Destroy(imageGeneral.renderer.material);
		}
	}
}
