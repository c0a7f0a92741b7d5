/*
 * Draws a single march as a line from its current progress point to its end, with an icon group
 * that moves along it. Create sets the visuals and the starting position from server time. For
 * world-boss marches these visuals are soldiers, the general's icon and level, and the dragon's
 * textures. Update then moves the point each frame from the job's remaining time, and fills the
 * gaps between coarse server values with local frame time. After showAttack, Update instead
 * circles the dragon near the end point, the attack effect plays for ATTACK_TIME and the caller's
 * callback runs.
 */
using UnityEngine;
using System.Collections;
using job;
using PrivetorUtilities;
using comm;
using march;
using System;

public class WorldBossMarchLine : MonoBehaviour
{
    public static float CameraAngle = 60;
    public static int RenderQueueOffset = 3000;//所有的渲染队列要加这个基础值,3000(background)--5000(transparent)
    private const int LineRenderQueue = 101;
    private const int BgRenderQueue = 102;
    private const int IconRenderQueue = 103;
    /// <summary>
    /// It is public because the container uses it as its UIPanel's default depth.
    /// </summary>
    public const int LvRenderQueue = 104;
    /// <summary>
    /// The unit is degrees per second for RotateAround, so one full circle takes 6 seconds.
    /// </summary>
    private const float DRAGON_ATTACK_FLY_SPEED = 60.0f;
    /// <summary>
    /// This is how many seconds the attack coroutine waits before it destroys the effect and runs
    /// the callback.
    /// </summary>
    private const float ATTACK_TIME = 8.57f;//攻城动画

    public GameObject attackEffectPrefab;
    GameObject attackEffect;

    public GameObject soliderPrefab;

    public LineRenderer line;
    public GameObject obj3d;
    public GameObject obj2d;
    public GameObject dragon;
    public GameObject image;
    public GameObject imageGeneral;
    public GameObject imageGroup;
    public UISprite attackBuff;
    public UILabel ulbLevel;
    public Job rustJob;
    public march.March rustMarch;
    /// <summary>
    /// It reads rustMarch, so it only works after Create.
    /// </summary>
    public bool isShowDragon
    {
        get
        {
            return rustMarch.dragon_type != DragonType.ZERO_DRAGON;
        }
    }
    /// <summary>
    /// isInited gates Update. Create sets it, reaching full progress clears it, and the attack sets
    /// it again only when a dragon is shown. isCompleted switches Update to circling the dragon.
    /// </summary>
    bool isInited = false;
    bool isCompleted = false;
    Vector3 start;
    Vector3 end;

    /// <summary>
    /// percent holds the last progress read from the job. passedTime adds up frame time while that
    /// reading does not change.
    /// </summary>
    float passedTime = 0;
    float percent = 0;
    Renderer myRenderer = null;
    /// <summary>
    /// It is set while the attack runs, so OnDisable can still run the callback if the object is
    /// disabled midway.
    /// </summary>
    System.Action animationCallback;

    // Use this for initialization
    void Start()
    {
        // The two points are the current position and the end.
        line.SetVertexCount(2);
    }

    /// <summary>
    /// The container calls this right after it instantiates and parents the line, before it
    /// activates it.
    /// </summary>
    public void Create(job.Job vo, march.March rustMarch, Vector3 startPos, Vector3 endPos)
    {
        Debuger.LogWarning("Create");
        rustJob = vo;
        this.rustMarch = rustMarch;

        imageGeneral.SetActive(false);
        if (rustMarch.march_type == march.MarchType.WORLD_BOSS_MARCH)
        {
            imageGeneral.SetActive(true);

            Transform soldiersTrans = obj3d.transform.FindChild("army").FindChild("soldiers");

            if (rustMarch.march_status == MarchStatus.MARCH_STATUS_MARCHING)
            {
                // The soldiers transform must have at least 12 children, or GetChild fails.
                for (int i = 0; i < 12; i++)
                {
                    Transform childTrans = soldiersTrans.GetChild(i);
                    GameObject solider = Instantiate(soliderPrefab) as GameObject;
                    solider.transform.parent = childTrans;
                    solider.transform.localPosition = Vector3.zero;
                    solider.transform.localRotation = Quaternion.identity;
                    solider.transform.localScale = Vector3.one;
                    NGUITools.SetLayer(solider.gameObject, childTrans.gameObject.layer);
                }
            }

            GeneralVO generalVO = GeneralProxy.Instance.GetGeneralById((int)rustMarch.general_id);
            string iconPath = generalVO.icon;

            ulbLevel.gameObject.SetActive(true);
            ulbLevel.text = generalVO.level + "";

            // The icon loads asynchronously. The callback checks that the texture, this object and
            // imageGeneral still exist, builds a material with the icon queue and destroys the old
            // instanced material.
            AssetManager.Instance.LoadIcon(iconPath, (Texture2D obj) =>
            {
                if (obj && gameObject && imageGeneral)
                {
                    Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
                    mat.renderQueue = WorldBossMarchLine.RenderQueueOffset + IconRenderQueue;
                    mat.mainTexture = obj;
                    Destroy(imageGeneral.renderer.material);
                    imageGeneral.renderer.material = mat;
                }
            }, this);
            imageGeneral.renderer.material.mainTextureOffset = Vector2.zero;
            imageGeneral.renderer.material.mainTextureScale = Vector2.one;
            imageGeneral.transform.localScale = new Vector3(130, 1, 130);

            // The background is widened to 135, against the icon's 130.
            Vector3 imgBgLocalScale = image.transform.localScale;
            imgBgLocalScale.x = 135;
            image.transform.localScale = imgBgLocalScale;

            LoadMarchImage("UITextures/march/", "march_bg");
            dragon.SetActive(false);

            // Body and wing textures load on their own, and the dragon appears only after both
            // callbacks have run.
            if (isShowDragon)
            {
                GreatDragon cityDragon = CityProxy.instance.City.GetDragonByType(DragonConstants.RustDRAGON[rustMarch.dragon_type]);
                int skinId = cityDragon.transform;
                Transform bodyTrans = dragon.transform.FindChild("body");
                myRenderer = bodyTrans.GetComponent<Renderer>();

                bool isBodyOk = false;
                bool isWingOk = false;
                System.Action<Texture2D> showBody = (Texture2D obj) =>
                {
                    SetDragonSkinTexture(myRenderer, obj, "_ID01Tex");
                    isBodyOk = true;
                    if (isBodyOk && isWingOk)
                        dragon.SetActive(true);
                };
                System.Action<Texture2D> showWing = (Texture2D obj) =>
                {
                    SetDragonSkinTexture(myRenderer, obj, "_ID02Tex");
                    isWingOk = true;
                    if (isBodyOk && isWingOk)
                        dragon.SetActive(true);
                };

                string dataSource = rustMarch.dragon_type == DragonType.GREAT_DRAGON ? string.Empty : "march";
                // A great dragon with skin 0 uses skin 2.
                skinId = rustMarch.dragon_type == DragonType.GREAT_DRAGON && skinId == 0 ? 2 : skinId;

                string dragonType = DragonConstants.RustDRAGON[rustMarch.dragon_type];

                AssetManager.Instance.LoadDragonTexture(dragonType, skinId, true, showBody, gameObject, dataSource);
                AssetManager.Instance.LoadDragonTexture(dragonType, skinId, false, showWing, gameObject, dataSource);

                // void dragon skin sparkle
                if (dragonType == "VoidDragon".ToLower() || dragonType == "VoidDragon")
                {
                    VoidDragonDecorator voidDragonDecorator = new VoidDragonDecorator();
                    voidDragonDecorator.SetDragonSkinShader(skinId, myRenderer);

                    dragon.SetActive(true);
                }
            }
        }

        image.renderer.material.renderQueue = WorldBossMarchLine.RenderQueueOffset + BgRenderQueue;
        line.material.renderQueue = WorldBossMarchLine.RenderQueueOffset + LineRenderQueue;

        // The line follows its parent's active state, and Update repeats this every frame.
        gameObject.SetActive(transform.parent.gameObject.activeInHierarchy);
        start = startPos;
        end = endPos;

        float passTime = Utils.ToShortSeconds(ApplicationVO.CurrentServerTime);
        // Progress comes back on a 0 to 100 scale. For example, 40 gives 0.4, so the point sits
        // 40% of the way from start to end.
        percent = RustJob.ProgressInShortSeconds(rustJob, passTime) / 100.0f;
        Vector3 position = (end - start) * percent + start;

        Vector3 start1 = position;
        Vector3 end1 = end;
        Vector3 curPos = position;

        line.SetPosition(0, start1);
        line.SetPosition(1, end1);

        float newWidth = 0.3f;
        line.SetWidth(50 * newWidth, 50 * newWidth);

        // The texture repeats once per 100 × width units. With length 315 and width 0.3, scale is
        // 10.5 and offset is −0.5. U then runs from −0.5 to 10, which ends on a whole tile at the
        // end point, so the pattern does not creep as the start moves.
        float scale = (start1 - end1).magnitude / 100.0f / newWidth;
        line.material.mainTextureScale = new Vector2(scale, 1);
        line.material.mainTextureOffset = new Vector2(Mathf.FloorToInt(scale) - scale, 0);

        imageGroup.transform.localPosition = new Vector3(curPos.x, 0, curPos.z);
        // The icon group is placed at the current x/z on the ground plane and tilted −30° about X.
        imageGroup.transform.localRotation = Quaternion.Euler(-30, 0, 0);

        if (rustMarch.march_type == march.MarchType.WORLD_BOSS_MARCH)
        {
            Vector3 dis = end1 - start1;
            // The army is turned toward the end, on top of the prefab's own local rotation.
            Quaternion rotationX = Quaternion.LookRotation(dis);
            obj3d.transform.localRotation *= rotationX;
        }
        else
        {
            // Other march types hide the 3D army and move the 2D part to z 0.6.
            obj3d.SetActive(false);
            obj2d.transform.localPosition = new Vector3(0, 0, 0.6f);
        }
        isInited = true;
    }

    private void LoadMarchImage(string path, string fileName)
    {
        // The texture is applied only if it loaded. The full path is path plus file name.
        AssetManager.Instance.LoadTexture(fileName, (Texture2D tex) =>
        {
            if (tex)
                image.renderer.material.mainTexture = tex;
        }, image, path + fileName);
    }

    // Update is called once per frame
    void Update()
    {
        if (!isInited) return;
        gameObject.SetActive(transform.parent.gameObject.activeInHierarchy);
        // Once the attack has begun, only the dragon moves. It circles a point 15 x and 35 z away
        // from the end, at its own height.
        if (isCompleted)
        {
            Vector3 dragonRotateCenter = end;
            dragonRotateCenter.x = dragonRotateCenter.x + 15.0f;
            dragonRotateCenter.z = dragonRotateCenter.z + 35.0f;
            dragonRotateCenter.y = dragon.transform.position.y;
            dragon.transform.RotateAround(dragonRotateCenter, Vector3.up, DRAGON_ATTACK_FLY_SPEED * Time.deltaTime);

            return;
        }

        // Example: remaining 30 of 100 gives 0.7. While the reading equals the stored one, frame
        // time is taken off the remaining time, so passedTime 0.5 gives 0.705. A new reading is
        // stored and passedTime resets.
        float percent = 1.0f - (float)RustJob.RemainingTime(rustJob) / (float)rustJob.duration;
        if (this.percent == percent)
        {
            passedTime += Time.deltaTime;
            percent = 1.0f - (RustJob.RemainingTime(rustJob) - passedTime) / rustJob.duration;
        }
        else
        {
            this.percent = percent;
            passedTime = 0;
        }

        // Near-complete progress snaps to 1 and clears isInited, so this frame is the last one
        // that moves the line until the attack starts.
        if (Mathf.Abs(percent - 1) < 0.001f)
        {
            percent = 1;
            isInited = false;
        }

        Vector3 position = (end - start) * percent + start;
        Vector3 start1 = position;
        Vector3 end1 = end;
        Vector3 curPos = position;

        line.SetPosition(0, start1);
        line.SetPosition(1, end1);

        float newWidth = 0.15f;
        line.SetWidth(50 * newWidth, 50 * newWidth);

        // This is the same tiling as in Create, but with width 0.15 and a period of 128.
        float scale = (start1 - end1).magnitude / 128.0f / newWidth;
        line.material.mainTextureScale = new Vector2(scale, 1);
        line.material.mainTextureOffset = new Vector2(Mathf.FloorToInt(scale) - scale, 0);

        imageGroup.transform.localPosition = new Vector3(curPos.x, 0, curPos.z);
    }

    public void UpdateMapLayout(Vector3 startPos, Vector3 endPos)
    {
        // These are used at the next interpolation. The end is also the center the dragon circles.
        start = startPos;
        end = endPos;
    }

    #region DragonSkin
    //设置红龙皮肤
    private void SetDragonSkinTexture(Renderer rd, Texture texture, string texturePropertyName)
    {
        // Scale and offset are reset so the whole texture fills the named property on the
        // renderer's material.
        rd.material.SetTexture(texturePropertyName, texture);
        rd.material.SetTextureScale(texturePropertyName, Vector2.one);
        rd.material.SetTextureOffset(texturePropertyName, Vector2.zero);
    }

    public void unloadDragon()
    {
        // It unloads by the names of the two textures held on the material, and only while the
        // dragon is shown and active.
        if (isShowDragon && myRenderer != null && dragon.activeSelf)
        {
            Debuger.LogWarning("unloadDragon");
            AssetManager.Instance.UnloadAsset<Texture2D>(myRenderer.material.GetTexture("_ID01Tex").name, gameObject, false);
            AssetManager.Instance.UnloadAsset<Texture2D>(myRenderer.material.GetTexture("_ID02Tex").name, gameObject, false);
        }
    }
    #endregion

    #region attack animation

    public void showAttack(System.Action callback,System.Action checkDataMissing)
    {
        // The coroutine stops if this object is disabled or destroyed. OnDisable then runs the
        // stored callback instead.
        StartCoroutine(playAttackAnimation(callback, checkDataMissing));
    }

    IEnumerator playAttackAnimation(System.Action callback, System.Action checkDataMissing)
    {
        Debuger.LogWarning("playAttackAnimation");
        // With a dragon, it turns 90° and switches Update to circling. Without one, Update stops.
        if (isShowDragon)
        {
            dragon.transform.localRotation *= Quaternion.Euler(0, 90, 0);
            isInited = true;
            isCompleted = true;
        }
        else
        {
            isInited = false;
        }


        animationCallback = callback;

        // The icon group moves to the same offset from the end that the dragon circles.
        imageGroup.transform.position = new Vector3(end.x + 15.0f, 0, end.z + 35.0f);
        line.gameObject.SetActive(false);

        Transform armyTrans = obj3d.transform.FindChild("army");
        Transform attackArmyTrans = obj3d.transform.FindChild("attackArmy");

        //起攻防转换
        Transform genTrans = armyTrans.FindChild("general");
        Transform nsoldiers = attackArmyTrans.FindChild("soldiers");

        Animator anim_g = genTrans.GetComponent<Animator>();
        anim_g.SetBool("fight", true);

        // The general moves from the marching army to the attack army's general slot, with its
        // fight animation on.
        genTrans.parent = attackArmyTrans.FindChild("general");
        genTrans.localPosition = Vector3.zero;
        genTrans.localRotation = Quaternion.identity;
        Transform soldier = null;

        // One fighting soldier goes into each slot. Waiting a frame after every odd index spreads
        // the work, so 6 slots take 3 waits.
        for (int i = 0; i < nsoldiers.childCount; i++)
        {
            Transform childTrans = nsoldiers.GetChild(i);
            soldier = (Instantiate(soliderPrefab) as GameObject).transform;
            Animator anim_s = soldier.GetComponent<Animator>();
            anim_s.SetBool("fight", true);
            soldier.parent = childTrans;
            NGUITools.SetLayer(soldier.gameObject, childTrans.gameObject.layer);
            soldier.localPosition = Vector3.zero;
            soldier.localScale = Vector3.one;
            soldier.localRotation = Quaternion.identity;
            if (i % 2 == 1)
            {
                yield return new WaitForEndOfFrame();
            }
        }
        // The marching army is hidden and the attack army's world rotation is reset.
        armyTrans.gameObject.SetActive(false);
        attackArmyTrans.transform.rotation = Quaternion.identity;

        //攻城特效
        attackEffect = Instantiate(attackEffectPrefab) as GameObject;
        attackEffect.transform.parent = transform;
        attackEffect.transform.position = new Vector3(end.x + 10, 0, end.z + 30);
        yield return new WaitForSeconds(ATTACK_TIME);
        Debuger.LogWarning("ATTACK_TIME FINISHED");
        // The stored callback is cleared before it is called. Otherwise the OnDisable that the
        // callback's Destroy triggers would run it a second time.
        animationCallback = null;
        Destroy(attackEffect);
        attackEffect = null;

        callback();
        
    }

    private void OnDisable()
    {
        // If the attack is cut short, this still runs the container's cleanup once and removes the
        // effect.
        if (animationCallback != null)
        {
            animationCallback();
            animationCallback = null;
        }
        if(attackEffect != null)
        {
            Destroy(attackEffect);
        }
    }

    void OnDestroy()
    {
        // This destroys the material instance given to imageGeneral.
        if (imageGeneral != null)
        {
            Destroy(imageGeneral.renderer.material);
        }
    }
    #endregion
}
