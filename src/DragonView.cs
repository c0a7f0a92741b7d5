/*
 * Drives one dragon model in battle: it binds an animator controller chosen from the dragon type
 * string, plays animation states, attaches and removes effect objects, and projects HUD anchor
 * points to screen space. Animation events arrive from a DragonAnimCallback on the same object,
 * and private bridge methods pass them on to public SkillPlayerCallback fields set by the skill
 * player. A second Animator on a child named "gutou", when present, gets the same controller and
 * every state change, so both stay in step. Effects come from SkillPlayer's cached resources and
 * are reused by name once attached.
 */
using System;
using UnityEngine;
using SyveNia;
using PrivetorUtilities;

public class DragonView : AbstractActorView
{
    /// <summary>
    /// Public hooks that the skill player fills; the bridge methods below invoke them when the
    /// matching animation event fires.
    /// </summary>
    public SkillPlayerCallback mSkillEndCallback;
    public SkillPlayerCallback mSkillToTargetCallback;
    public SkillPlayerCallback mSkillStage_Attack;
    public SkillPlayerCallback mSkillStage_Back;
    public SkillPlayerCallback mForceEndSkill;
    public SkillPlayerCallback mLoadControllerFail;
    public SkillPlayerCallback mLoadControllerFinish;

    // 血条部分.
    public const string HudBaseDummyName = "Bip01/Bip01 Pelvis/Bip01 Spine/dummy_ground";

    /// <summary>
    /// Bone used as the HUD anchor; SetupHudDummy fills it lazily, falling back to the dragon's own
    /// transform.
    /// </summary>
    public Transform hudBaseDummy = null;
    /// <summary>
    /// Added after projection, so it is in screen pixels and lifts the HUD point 50 pixels above
    /// the projected position.
    /// </summary>
    public Vector3 hudOffset = new Vector3(0.0f, 50.0f, 0.0f);
    /// <summary>
    /// Written by UpdateHud from hudBaseDummy, while localHudScreenPos below is written by
    /// UpdateLoalHud from the dragon's own origin.
    /// </summary>
    public Vector2 hudScreenPos = Vector2.zero;
    public Vector2 localHudScreenPos = Vector2.zero;


    /// <summary>
    /// Keeps its previous value when SetDragonID gets an unmatched prefix.
    /// </summary>
    public DragonID mDragonID = DragonID.EarthDragon;

    private DragonAnimCallback mAnimCallback;
    private Animator animator;
    private Animator gutouAnim;//runtime controller created as vut scene mode and can not be set to other models.

    public delegate void SkillPlayerCallback();

    /// <summary>
    /// Awake wires the animation-event handlers before any skill plays; without a
    /// DragonAnimCallback, no skill stage callbacks will ever fire, and only an error is logged.
    /// </summary>
    public void  Awake()
    {
        mAnimCallback = transform.GetComponent<DragonAnimCallback>();
        if (mAnimCallback!=null){
            mAnimCallback.SkillAttackHandler    = HandleSkillAttack;
            mAnimCallback.SkillToTargetHandler  = HandleSkillToTarget;
            mAnimCallback.SkillBackHandler      = HandleSkillBack;
            mAnimCallback.SkillEndHandler       = HandleSkillEnd;
        }else{
         Debuger.LogError("no dragon animation callback");
        }
        // Zeroes the local position so the dragon starts on its parent's origin.
        gameObject.transform.localPosition = new Vector3();
    }


    /// <summary>
    /// An empty or null type string does nothing. Otherwise, the text before the first '_' picks
    /// both the controller resource and the DragonID.
    /// </summary>
    public void BindDragonController(string dragonType)
    {
        if (string.IsNullOrEmpty(dragonType))
            return;
        
        int    split_pos          = dragonType.IndexOf('_');
        // Example: "firedragon_x" gives prefix "firedragon", the resource "pvp_" +
        // DragonType2Shorthand("firedragon") + "_adult", and DragonID.FireDragon.
        string dragon_name_prefix = dragonType.Substring(0, split_pos);
        string controller_res     = "pvp_" + DragonConstants.DragonType2Shorthand(dragon_name_prefix) +"_adult";

        // Reuses an existing Animator or adds one, so later PlayAnim calls have a component to
        // drive.
        animator = gameObject.GetComponent<Animator>();
        if(null == animator){
            animator = gameObject.AddComponent<Animator>();
        }

        Transform transGutou = transform.FindChild("gutou");
        if (null != transGutou){
            gutouAnim = transGutou.GetComponent<Animator>();
        }

        // Loads asynchronously; animator and gutouAnim are read inside the callback, so they must
        // be set before this call.
        AssetManagerInternal.Instance.LoadAsset(this, controller_res, string.Empty, typeof(RuntimeAnimatorController), (UnityEngine.Object obj) => {
            if (null != obj) {

                RuntimeAnimatorController controller = obj as RuntimeAnimatorController;

                if (controller != null) {
                    animator.runtimeAnimatorController = controller;

                    if(null != gutouAnim){
                        gutouAnim.runtimeAnimatorController = controller;
                    }
                }

                // Finish fires whenever a non-null object arrives, even if it did not cast to a
                // controller and nothing was assigned; fail fires only for a null result.
                if (null != mLoadControllerFinish) {
                    mLoadControllerFinish();
                }

            }else if (null != mLoadControllerFail){
                mLoadControllerFail();
            }
        }, false);

        // Runs right after the load request and does not wait for the load callback.
        SetDragonID(dragon_name_prefix);
    }

    public void SetForward(Vector3 forward)
    {
        gameObject.transform.forward = forward;
    }

    public void SetLocalPosition(Vector3 pos)
    {
        gameObject.transform.localPosition = pos;
    }

    public Vector3 GetWorldPosition()
    {
        return transform.position;
    }

    //顾名思义. remix for firstperson mode.
    public void SetOnlyPre(bool onlyPre)
    {
        // Sets the "only_pre" bool on both animators; a missing main animator is logged, while the
        // child animator is optional.
        if(null!=this.animator)
        this.animator.SetBool("only_pre", onlyPre);
        else
            Debuger.LogError(" DragonView::SetOnlyPre; animator is null.");


        if (null != this.gutouAnim)
        {
            gutouAnim.SetBool("only_pre", onlyPre); 
        }
    }

    /// <summary>
    /// Returns false for an empty name, a missing animator or an animator with no controller yet,
    /// which is the case until BindDragonController's load completes.
    /// </summary>
    public bool PlayAnim(string animName, int playTimes)
    {
        if (string.IsNullOrEmpty(animName))
            return false;

        if(null == animator){
            Debuger.LogError("no animator");
            return false;
        }

        if(null == animator.runtimeAnimatorController){
            Debuger.LogError("no runtime animator controller.");
            return false;
        }
        
        // The child animator gets the same state so its playback matches the main one.
        animator.Play(animName);
		
		if (null != gutouAnim)
		{
			gutouAnim.Play(animName);
		}
        return true;
    }
    
    // 饰品播放.
    public void PlayEffect(string dummyNode,  string effect, int playTimes)
    {
        if (string.IsNullOrEmpty(effect))
        {
            return;
        }

        // Finds the attach node by name under the dragon; if it is missing, only a warning is
        // logged and nothing is shown.
        GameObject dummyObject = Utils.getChildGameObject(gameObject, dummyNode, true, true);
        if(null == dummyObject){
            Debuger.LogWarning("dummyObject is null!!!!!!!!!!!" + dummyNode);
            return;
        }

        // An effect already attached under the node with this name is reused, because every
        // attached effect is renamed to its resource name below.
        GameObject effectObject = null;
        //  not Single.
        //Find a own child.
        effectObject = Utils.getChildGameObject(dummyObject, effect, true, false);

        //support multiple instance.
        if (effectObject == null)
        {
            // Otherwise, a new copy is made from SkillPlayer's cached resource and added to its
            // effect cache list when that list exists; with no cached resource, an error is logged
            // and nothing is shown.
            GameObject cachedEffectRes = SkillPlayer.Instance.GetCachedEffectRes(effect);
            if (cachedEffectRes != null)
            {
                effectObject = UnityEngine.Object.Instantiate(cachedEffectRes) as GameObject;
                if (SkillPlayer.Instance.mSkillEffectCache != null)
                {
                    SkillPlayer.Instance.mSkillEffectCache.Add(effectObject);
                }
            }
            else{
                Debuger.LogError("not find res cached effect:" + effect);
            }
        }

        if (effectObject != null)
        {
            effectObject.SetActive(true);
            // Instantiate names copies with a "(Clone)" suffix; resetting the name to the plain
            // resource name lets the next call find and reuse this object.
            effectObject.name = effect;
            effectObject.transform.parent = dummyObject.transform;
            effectObject.transform.localPosition = new Vector3();
            // Cancels the dragon and node scales using their x components only. Example: dragon 2
            // and node 0.5 give 1, so the local scale is 1; dragon 4 and node 1 give 4, so the
            // local scale is 0.25.
            float dragonScale = this.transform.localScale.x * dummyObject.transform.localScale.x;
            effectObject.transform.localScale = new Vector3(1.0f / dragonScale, 1.0f / dragonScale, 1.0f / dragonScale);


            ParticleSystem[] particleSystems = effectObject.GetComponentsInChildren<ParticleSystem>(true);
            foreach (ParticleSystem particleSystem in particleSystems)
            {
                // Stop, Clear and time 0 restart a reused effect from its first frame instead of
                // continuing mid-play.
                particleSystem.Stop();
                particleSystem.Clear();
                particleSystem.time = 0.0f;
                particleSystem.Play();
            }

            TrailRenderer[] trailRenderers = effectObject.GetComponentsInChildren<TrailRenderer>(true);
            foreach (TrailRenderer trailRenderer in trailRenderers)
            {
                trailRenderer.enabled = true;
            }

            // An effect with neither particles nor trails still stays attached and active; the
            // case is only logged.
            if (particleSystems == null || particleSystems.Length == 0)
            {
                if (trailRenderers == null || trailRenderers.Length == 0)
                {
                    Debuger.LogError(" PlayEffect: " + effect + "; no particle system or trail render.");
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Places the effect at an offset from the dragon instead of on a named node, with the same
    /// reuse, restart and logging steps as the node overload.
    /// </summary>
    public void PlayEffect(Vector3 position,  string effect, int playTimes)
    {
        if (string.IsNullOrEmpty(effect))
        {
            return;
        }
        // Existing copies are searched for under the dragon's parent, but a found or new copy is
        // then attached under the dragon itself.
        GameObject rootObject = gameObject.transform.parent.gameObject;
        if (rootObject == null)
        {
            Debuger.LogWarning("rootObject is null!");
            return;
        }

        GameObject effectObject = null;
        //  not Single.
        //Find a own child.
        effectObject = Utils.getChildGameObject(rootObject, effect, true, false);

        //support multiple instance.
        if (effectObject == null)
        {
            GameObject cachedEffectRes = SkillPlayer.Instance.GetCachedEffectRes(effect);
            if (cachedEffectRes != null)
            {
                effectObject = UnityEngine.Object.Instantiate(cachedEffectRes) as GameObject;
                if (SkillPlayer.Instance.mSkillEffectCache != null)
                {
                    SkillPlayer.Instance.mSkillEffectCache.Add(effectObject);
                }
            }
            else{
                Debuger.LogError("not find res cached effect:" + effect);
            }
        }

        if (effectObject != null)
        {
            effectObject.SetActive(true);
            effectObject.name = effect;

            effectObject.transform.parent = gameObject.transform;
            float parentScale = this.gameObject.transform.localScale.x;
            // Dividing by the dragon's scale keeps the offset at its given size in the world.
            // Example: scale 2 and position (0, 10, 0) give local (0, 5, 0), which scales back to
            // 10 units.
            effectObject.transform.localPosition = position * 1.0f / parentScale;
            effectObject.transform.localScale = new Vector3(1.0f / parentScale, 1.0f / parentScale, 1.0f / parentScale);

            ParticleSystem[] particleSystems = effectObject.GetComponentsInChildren<ParticleSystem>(true);
            foreach (ParticleSystem particleSystem in particleSystems)
            {
                particleSystem.Stop();
                particleSystem.Clear();
                particleSystem.time = 0.0f;
                particleSystem.Play();
            }

            TrailRenderer[] trailRenderers = effectObject.GetComponentsInChildren<TrailRenderer>(true);
            foreach (TrailRenderer trailRenderer in trailRenderers)
            {
                trailRenderer.enabled = true;
            }

            if (particleSystems == null || particleSystems.Length == 0)
            {
                if (trailRenderers == null || trailRenderers.Length == 0)
                {
                    Debuger.LogError(" PlayEffect: " + effect + "; no particle system or trail render.");
                }
            }
        }
    }

    /// <summary>
    /// Acts on every active descendant of the node, not only the named effect; effect only has to
    /// be non-empty.
    /// </summary>
    public void RemoveEffect(string dummyNode, string effect, bool delete = false)
    {
        if (string.IsNullOrEmpty(dummyNode))
        {
            return;
        }

        if (string.IsNullOrEmpty(effect))
        {
            return;
        }

        GameObject dummyObject = Utils.getChildGameObject(gameObject, dummyNode, true, true);
        
        if(null != dummyObject){
            // Without includeInactive, this returns the node and its active descendants, so hidden
            // effects are skipped; the name check drops the node itself.
            Transform[] childTransforms = dummyObject.transform.GetComponentsInChildren<Transform>();

            foreach(Transform trans in childTransforms){
                if(trans.name == dummyNode){
                    continue;
                }
                
                if(delete){
                    // Destroy only takes effect at the end of the frame, so detaching first
                    // removes the object from the hierarchy at once, and a name lookup in the same
                    // frame will not find it.
                    trans.parent = null;
                    UnityEngine.Object.Destroy(trans.gameObject);
                }else{
                    trans.gameObject.SetActive(false);
                }
            }
        }else{
            Debuger.LogWarning("dummyObject is null~~~~~~~" + dummyNode);
        }
    }

    /// <summary>
    /// Finds the effect by name under the dragon's parent, then destroys or hides it; unlike the
    /// node overload, it does not detach before Destroy.
    /// </summary>
    public void RemoveEffect(Vector3 localPosition,  string effect, bool delete = false)
    {
        if (string.IsNullOrEmpty(effect))
        {
            return;
        }
        GameObject rootObject = gameObject.transform.parent.gameObject;
        if (rootObject == null)
        {
            return;
        }

        GameObject effectObject = Utils.getChildGameObject(rootObject, effect, true, false);

        if (effectObject != null)
        {
            if(delete){
                UnityEngine.Object.Destroy(effectObject);
            }else{
                effectObject.SetActive(false);
            }
        }
    }

    public void SetAttacked()
    {
    }

    /// <summary>
    /// Plays "dead_1" on the main animator and, when present, on the child animator.
    /// </summary>
    public void SetDead(){
        animator.Play("dead_1");
        
        if(null != gutouAnim){
            gutouAnim.Play("dead_1");
        }
    }
    /// <summary>
    /// Returns both animators to "idle_1" and refreshes the local HUD point from the dragon's
    /// current position.
    /// </summary>
    public void Reset(){
        animator.Play("idle_1");
        
        if(null != gutouAnim){
            gutouAnim.Play("idle_1");
        }

        UpdateLoalHud();


    }

    #region Bridges.
    /// <summary>
    /// The attack and back stages are optional and skip silently when unset, while the to-target
    /// and end stages log an error when their hook is missing.
    /// </summary>
    void HandleSkillAttack()
    {
        if (mSkillStage_Attack != null)
        {
            mSkillStage_Attack();
        }
    }

    void HandleSkillToTarget()
    {
        if (mSkillToTargetCallback != null)
        {
            mSkillToTargetCallback();
        }else{
             Debuger.LogError( "mSkillToTargetCallback == null");
        }
    }

    void HandleSkillBack()
    {
        if (mSkillStage_Back != null)
        {
            mSkillStage_Back();
        }
    }

    void HandleSkillEnd()
    {
        if ( mSkillEndCallback != null){
            mSkillEndCallback.Invoke();
        }else{
        Debuger.LogError( "mSkillEndCallback == null");
        }
     }
    #endregion

    /// <summary>
    /// Forwards to mForceEndSkill when it is set, and does nothing otherwise.
    /// </summary>
    void ForceEndSkill()
    {
        if (mForceEndSkill != null)
        {
            mForceEndSkill();
        }
    }

    /// <summary>
    /// Maps a lower-case type prefix to a DragonID; "darkdragon" gives BlackDragon and
    /// "nightshadedragon" gives NShadowDragon.
    /// </summary>
    private void SetDragonID(string dragonType)
    {
        if (dragonType == "earthdragon")
        {
            mDragonID = DragonID.EarthDragon;
        }
        else if (dragonType == "firedragon")
        {
            mDragonID = DragonID.FireDragon;
        }
        else if (dragonType == "greatdragon")
        {
            mDragonID = DragonID.GreatDragon;
        }
        else if (dragonType == "nightshadedragon")
        {
            mDragonID = DragonID.NShadowDragon;
        }
        else if (dragonType == "waterdragon")
        {
            mDragonID = DragonID.WaterDragon;
        }
        else if (dragonType == "toxicdragon")
        {
            mDragonID = DragonID.ToxicDragon;
        }
        else if (dragonType == "frostdragon")
        {
            mDragonID = DragonID.FrostDragon;
        }
        else if (dragonType == "darkdragon")
        {
            mDragonID = DragonID.BlackDragon;
        }
        else if (dragonType == "silverdragon")
        {
            mDragonID = DragonID.SilverDragon;
        }
        else if (dragonType == "voiddragon")
        {
            mDragonID = DragonID.VoidDragon;
        }
    }

#region HudBase.

    /// <summary>
    /// Looks the bone up by its full hierarchy path; if it is absent, the dragon's own transform
    /// serves as the anchor.
    /// </summary>
    public void SetupHudDummy(){

        hudBaseDummy = transform.Find( HudBaseDummyName );
        if( hudBaseDummy == null )   hudBaseDummy = transform;

    }

    /// <summary>
    /// Example: the origin projects to (300, 200, z), and adding hudOffset gives (300, 250). With
    /// no SceneCamera, this returns zero and leaves the stored value as it was.
    /// </summary>
    public Vector2 UpdateLoalHud(){
    
        if( SceneCamera == null )   return Vector2.zero;

        Vector3 screenPos = SceneCamera.WorldToScreenPoint( transform.position ) + hudOffset;
        localHudScreenPos.x = screenPos.x;
        localHudScreenPos.y = screenPos.y;

        return localHudScreenPos;
    }

    /// <summary>
    /// Same projection as UpdateLoalHud but anchored at hudBaseDummy, which is set up on first use.
    /// </summary>
    public Vector2 UpdateHud(){
    
        if( SceneCamera == null )   return Vector2.zero;
        if( hudBaseDummy == null )  SetupHudDummy();

        Vector3 screenPos = SceneCamera.WorldToScreenPoint( hudBaseDummy.position ) + hudOffset;
        hudScreenPos.x = screenPos.x;
        hudScreenPos.y = screenPos.y;

        return hudScreenPos;
    }

#endregion

}
