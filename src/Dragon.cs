/*
 * Shows one dragon model under DragonContainer and keeps its animator, skin, visibility, activity
 * and injury state in step with it. DragonTransform removes the previous instance and asks
 * AssetManager for a model matching dragonType, transformat and lod. OnLoadDragonCompleted then
 * instantiates the model, keeps it inactive and starts two asynchronous loads: the animator
 * controller and the skin through DragonDecorator. Each load sets its flag and calls
 * CheckDragonLoaded, which activates the model only when animatorLoaded, skinLoaded and
 * effectLoaded are all true. Visible, Active, IsInjured and the chosen skin are held in fields, so
 * values set before a model exists are applied once it arrives.
 */
using System;
using UnityEngine;
using System.Collections;

public class Dragon : MonoBehaviour
{
    public string dragonType;
    public Camera flyCamera;
    public string scene;
    public int lod =0;
    public float DKadultCameraSize = 10;
    public float DKbabyCameraSize = 10;

    public float DQadultCameraSize;
    public float DQadolescenttCameraSize;
    public float DQbabyCameraSize;

    public Vector2 DQadultCameraOffset;
    public Vector2 DQadolescenttCameraOffset;
    public Vector2 DQbabyCameraOffset;
    public Vector2 DKadultCameraOffset;
    public Vector2 DKbabyCameraOffset;

    public GameObject DragonContainer;
    private GameObject currentModel;
    private DragonModel player;
    private DragonDecorator decorator;

    /// <summary>
    /// Starts at 100, so a first DragonTransform(100) without force returns early and loads
    /// nothing, while any other value loads a model.
    /// </summary>
    int transformat =100;
    /// <summary>
    /// Holds the skin name without its "&lt;type&gt;_skin_" prefix; empty means no skin. It is
    /// handed to each new decorator, so a skin chosen earlier survives a transform.
    /// </summary>
    string currSkin = string.Empty;
    bool bInjured;
    bool bExcited;
    public float hAngle = 50;
    public float vAngle = 50;
    public bool animatorLoaded;
    public bool skinLoaded;
    /// <summary>
    /// Defaults to true; while it stays true, CheckDragonLoaded waits only on animatorLoaded and
    /// skinLoaded.
    /// </summary>
    public bool effectLoaded = true;

    public event EventHandler OnTransformBegin;
    public event EventHandler OnTransformOver;
    public System.Action DestroyHandler;

    public GameObject DragonGo
    {
        get { return currentModel; }
    }

    /// <summary>
    /// Runs once per finished load, so it is called twice for each model; only the call that finds
    /// every flag set activates the model and applies the injury.
    /// </summary>
    public void CheckDragonLoaded()
    {
        if (currentModel != null)
        {
            if (animatorLoaded && skinLoaded && effectLoaded)
            {
                UpdateActive();

                player.SetInjured(bInjured);
            }
        }
    }

    /// <summary>
    /// Re-applies injury on re-enable; SyncInjured skips this while the model is missing or
    /// inactive.
    /// </summary>
    void OnEnable()
    {
        SyncInjured();
    }

    void Start()
    {
    }

    void Update()
    {

    }

    void OnDestroy()
    {
        if (DestroyHandler != null)
            DestroyHandler();
    }

    public void PlayAnim(string animName)
    {
        if (player != null )
        {
            player.Act(animName);
        }
    }

    /// <summary>
    /// The asset name is lower-cased. Scene "pvp" gives "pvp_&lt;shorthand&gt;_&lt;age&gt;", and
    /// any other scene gets an "ac_" prefix, as in
    /// "ac_&lt;scene&gt;_&lt;shorthand&gt;_&lt;age&gt;".
    /// </summary>
    public void LoadAnimator(string scene, Action onCompleted)
    {
        string ori_runtime_name = ((scene != "pvp" ? "ac_" : string.Empty) + scene + "_" + DragonConstants.DragonType2Shorthand(dragonType) + "_" + DragonConstants.DragonAge(transformat)).ToLower();
        AssetManager.Instance.LoadDragonAnimator(ori_runtime_name, (UnityEngine.Object obj) =>
            {
                RuntimeAnimatorController runtimeAnimatorController = obj as RuntimeAnimatorController;

                // If the result is not a controller, onCompleted is not called, so animatorLoaded
                // stays false and the model stays inactive.
                if (runtimeAnimatorController != null)
                {
                    Animator animator = currentModel.GetComponent<Animator>();
                    if (animator == null)
                    {
                        animator = currentModel.AddComponent<Animator>();
                    }
                    animator.runtimeAnimatorController = runtimeAnimatorController;

                    if (onCompleted != null)
                        onCompleted();
                }
            }, currentModel);
    }

    /// <summary>
    /// Returns the negated local position of the "center" child, so that child lands on the
    /// container origin. For example, a center at (0,2,1) places the model at (0,-2,-1). Returns
    /// zero when there is no model or no "center" child.
    /// </summary>
    Vector3 CenterPosition
    {
        get{
            if (currentModel != null) {
                Transform centerTransform = currentModel.transform.Find ("center");
                if (centerTransform != null) {
                    return -centerTransform.localPosition;
                }
            }
            return Vector3.zero;
        }
    }

    void OnLoadDragonCompleted(GameObject go)
    {

        currentModel =  Instantiate(go) as GameObject;
        // AddChild keeps the prefab's own local position, scale and rotation, and the next line
        // then overrides the position with the centring offset.
        AddChild(currentModel);
        currentModel.transform.localPosition = CenterPosition;
        player = currentModel.GetComponent<DragonModel>();
        if (player == null )
        {
            player = currentModel.AddComponent<DragonModel>();
        }
        player.DragonType = dragonType;
        player.Age = DragonConstants.DragonAge(transformat);
        player.Init();
        // Stays hidden until CheckDragonLoaded sees both loads done, so the model never shows
        // without its animator or skin.
        currentModel.SetActive(false);
        // Resetting the flags stops a previous model's completed loads from counting for this one.
        animatorLoaded = false;
        skinLoaded = false;
        LoadAnimator(scene, () =>
        {
            animatorLoaded =  true;
            CheckDragonLoaded();
        });
        //skin
        decorator = new DragonDecorator(currentModel, dragonType, transformat);
        decorator.WearSkin(currSkin, () =>{
            skinLoaded = true;
            CheckDragonLoaded();
        });
        if (lod != 0)
        {
            SetDragonInCityColor(currentModel);
        }

        // Applies the stored visibility to the fresh instance, whose layers come from the prefab.
        UpdateModelLayer();
        if (transformat != 0)
        {
            UnArmorDragon();
        }

        // Fires once the instance is set up, matching OnTransformBegin raised in DragonTransform.
        if (OnTransformOver != null)
            OnTransformOver(this, EventArgs.Empty);
    }

    #region roate,ok
    bool bRotating;
	/// <summary>
	/// Calls are ignored while a tween runs. iTween drives a value from 0 to angle.y over 1 second,
	/// linearly, and calls RotateUpdate and RotateComplete by name on this GameObject. The turn
	/// always starts from 0, not from the current rotation.
	/// </summary>
	private void Rotate(Vector3 angle)
	{

		if (bRotating) {
			return;
		}
		bRotating = true;
		
		Hashtable args = new Hashtable();
		args.Add("from", 0);
		args.Add("to", angle.y);
		args.Add("time", 1);
		args.Add("easetype", iTween.EaseType.linear);
		args.Add("onstart", "OnTweenStart");
		args.Add("onstarttarget", gameObject);
		args.Add("onupdate", "RotateUpdate");
		args.Add("onupdatetarget", gameObject);
		args.Add("oncomplete", "RotateComplete");
		args.Add("oncompletetarget", gameObject);
		iTween.ValueTo(gameObject, args);
	}
	
	private void RotateUpdate(float factor)
	{
        Debuger.Log("factor:==." + factor);
		Quaternion quat = Quaternion.Euler(0, factor, 0);
		// Sets an absolute yaw; for example, factor 45 leaves the model turned 45° about Y.
		currentModel.transform.localRotation = quat;
	}
	
	private void RotateComplete()
	{
		// Clearing the flag lets the next Rotate call start.
		bRotating = false;
	}

    #endregion

    void SetDragonInCityColor(GameObject dragon)
    {
        SkinnedMeshRenderer[] renders = dragon.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        foreach (SkinnedMeshRenderer r in renders)
        {
            // Reading r.material gives each renderer its own material instance before _Color is
            // set to white.
            if (r.material.HasProperty("_Color"))
            {
                r.material.SetColor("_Color", Color.white);
            }
        }
    }

    /// <summary>
    /// The same transformat is ignored unless force is set. A negative value removes the current
    /// model and loads nothing; for example, DragonTransform(-1) leaves DragonGo null.
    /// </summary>
    public void DragonTransform(int transformat, bool force = false)
    {
        if (!force && this.transformat == transformat)
        {
            return;
        }
        this.transformat = transformat;
        GameObject old = currentModel;
        // Cleared before OnTransformBegin, so handlers already see DragonGo and DragonTrans as
        // null.
        currentModel = null;
        if (OnTransformBegin != null)
            OnTransformBegin(this, EventArgs.Empty);
        if (old != null)
        {
            AssetManager.Instance.UnloadDragon(old.name, this);
            Destroy(old);
            old = null;
        }
        if (transformat >= 0)
        {
            AssetManager.Instance.LoadDragon(dragonType, transformat, lod, (UnityEngine.Object obj) =>
            {
                GameObject go = obj as GameObject;
                if (go != null)
                {
                    OnLoadDragonCompleted(go);
                }

            }, this);
        }
    }

    /// <summary>
    /// Assigning transform.parent keeps the world pose and rewrites local values, so the saved
    /// local position, scale and rotation are put back relative to the container.
    /// </summary>
    private void AddChild(GameObject child)
    {
        Vector3 pos = child.transform.localPosition;
        Vector3 scale = child.transform.localScale;
        Quaternion rotation = child.transform.localRotation;
        child.transform.parent = DragonContainer.transform;
        child.transform.localPosition = pos;
        child.transform.localScale = scale;
        child.transform.localRotation = rotation;
    }

    /// <summary>
    /// Undoes any rotation, for example from Rotate, and re-centres the model on "center".
    /// </summary>
    public void ResetModel()
    {
        if (DragonTrans != null)
        {
            DragonTrans.localRotation = Quaternion.identity;
            DragonTrans.localPosition = CenterPosition;
        }
    }

    public Transform DragonTrans
    {
        get
        {
            if (currentModel == null)
                return null;
            return currentModel.transform;
        }
    }

    public DragonTransformat Transformat
    {
        get { return (DragonTransformat)transformat; }
    }


    public bool IsInjured
    {
        get {  return bInjured; }
        set
        {
            bInjured = value;
            SyncInjured();
        }
    }

    /// <summary>
    /// The model must be active in the hierarchy; otherwise the injury is applied later by
    /// CheckDragonLoaded.
    /// </summary>
    void SyncInjured()
    {
        if (player != null && currentModel != null && currentModel.activeInHierarchy )
        {
            player.SetInjured(bInjured);
        }
    }

    /// <summary>
    /// Setting true plays "excited" only when a model exists and the dragon is not injured; setting
    /// false only stores the value.
    /// </summary>
    public bool IsExcited
    {
        set
        {
            bExcited = value;
            if (bExcited)
            {
                if (player != null && !bInjured)
                {
                    player.Act("excited");
                }
            }
        }
    }

    bool mVisible = true;
    /// <summary>
    /// Only a change of value re-applies the layer: 10 when visible, 15 when hidden, set on the
    /// whole model hierarchy.
    /// </summary>
    public bool Visible
    {
        set
        {
            if (mVisible != value)
            {
                mVisible = value;
                UpdateModelLayer();
            }
        }
    }

    bool mActive = true;
    public bool Active
    {
        set
        {
            if (mActive != value)
            {
                mActive = value;
                UpdateActive();
            }
        }
    }

    /// <summary>
    /// Brings activeSelf in line with mActive, and does nothing without a model.
    /// </summary>
    void UpdateActive()
    {
        if (currentModel != null)
        {
            if (currentModel.activeSelf != mActive)
            {
                currentModel.SetActive(mActive);            
            }
        }
    }

    void UpdateModelLayer()
    {
        if (currentModel != null)
        {
            NGUITools.SetLayer(currentModel.gameObject, mVisible ? 10 : 15);
        }
    }

    /// <summary>
    /// Strips the prefix built from the lower-cased type; for example, type "Fire" with skin
    /// "fire_skin_gold" stores "gold". Re-wearing the current skin does nothing.
    /// </summary>
    public void WearSkin(string skin)
    {
        string s = skin.Replace(dragonType.ToLower() + "_skin_", string.Empty);

        if (currSkin == s)
        {
            return;
        }

        currSkin = s;
        DoWearSkin();
    }

    /// <summary>
    /// Only clears the skin if the stripped name is the one currently worn.
    /// </summary>
    public void UnWearSkin(string skin)
    {
        string s = skin.Replace(dragonType.ToLower() + "_skin_", string.Empty);

        if (currSkin != s)
        {
            return;
        }

        currSkin = string.Empty;
        DoWearSkin();
    }

    /// <summary>
    /// No callback is passed, so skinLoaded and the model's active state are untouched.
    /// </summary>
    void DoWearSkin()
    {
        if (decorator != null)
        {
            decorator.WearSkin(currSkin, null);
        }
    }

    public void ArmorDragon(DragonArmors armors)
    {
        if (decorator != null)
        {
            decorator.ArmorDragon(armors);
        }
    }

    void UnArmorDragon()
    {
        if (decorator != null)
        {
            decorator.UnArmorDragon();
        }
    }
}
