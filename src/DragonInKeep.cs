/*
 * Controller for one dragon in the keep. Awake caches its animators, hashes state names and
 * schedules RandomAction. Each frame, Update advances the current DragonFeedingAction, reports
 * animator state changes and pins the dragon to the terrain height. Public calls such as WalkTo,
 * GotoFeeding, Feed and BackToIdle replace the current action or fire triggers, mirrored onto the
 * optional gutou animator. eatCount and foodBoxOpen block walking and random actions while a feed
 * is pending, with an 18-second fallback that ends feeds if swallow never finishes. State changes
 * also toggle the food and build sound names from the dragon type and age.
 */
using UnityEngine;
using System.Collections.Generic;
using PrivetorUtilities;

public class DragonInKeep : MonoBehaviour
{
    string _dragonType;            //Toxic
    string _sound_prefix_shorthands;            //gtdg
    int _transformat;
    string _dragonAge;

    //Dictionary<"GreatDragon", "gtdg">
    public static System.Collections.Generic.Dictionary<string, string> dragonType2SoundShorthand = new Dictionary<string, string>()
    {
        {"GreatDragon".ToLower(), "gtdg"},
        {"WaterDragon".ToLower(), "wtdg"},
        {"NightshadeDragon".ToLower(), "nsdg"},
        {"EarthDragon".ToLower(), "etdg"},
        {"FireDragon".ToLower(), "frdg"},
        {"ToxicDragon".ToLower(), "gtdg"},
        {"FrostDragon".ToLower(), "frdg"},
        {"DarkDragon".ToLower(), "dkdg"},
        {"SilverDragon".ToLower(), "srdg"},
        {"VoidDragon".ToLower(), "vddg"}
    };

    /// <summary>
    /// Setting the type also picks the sound prefix.
    /// </summary>
    public string dragonType
    {
        get
        {
            return _dragonType;
        }
        set
        {
            _dragonType = value;
            // Keys are lowercased on both sides, so the match ignores case; a type missing from
            // the table throws KeyNotFoundException.
            _sound_prefix_shorthands = dragonType2SoundShorthand[_dragonType.ToLower()];
        }
    }

    /// <summary>
    /// Write-only; the derived age string is used only to build sound names.
    /// </summary>
    public int transformat
    {
        set
        {
            _transformat = value;
            _dragonAge = DragonConstants.DragonAge(_transformat);
        }
    }

    private string dragonAge
    {
        get
        {
            return _dragonAge;
        }
    }

    public Transform bornPoint = null;

    private Animator mAnim = null;
    public Animator gutouAnim = null;

    private const int kInjuredState = -1; //此状态下只显示idle动画

    private int mCurrAnimStateHash = -1;

    private int kIdleHash = -1;
    private int kTurnLeftHash = -1;
    private int kTurnRightHash = -1;
    private int kWalkHash = -1;
    private int kEatHash = -1;
    private int kSwallowHash = -1;

    private Dictionary<int, string> hash2State = null;

    public float walkSpeed = 2.0f;
    public float rotSpeed = 90f;

    private DragonFeedingAction mCurrState = null;

    public System.Action DestroyHandler = null;

    private GameObject mCurrEffect = null;

    //[PREFAB WIRING]
    public Dictionary<string/*effectName*/, Effect> mEffects = null;
    public GameObject mFood = null;
    public GameObject mClickEffect = null;

    public Collider mTerrain = null;//计算龙的高度
    public BoxCollider mRandomPlane = null;//随机动作的区域
    public Collider mWalkPlane = null;//巡地的区域

    //[PREFAB WIRING]

    public int eatCount = 0;
    public bool foodBoxOpen = false;//喂食的时候巡地能继续

    private bool _injured;
    /// <summary>
    /// While an Animator exists, the getter re-reads the state parameter and overwrites the stored
    /// value, so the setter only has an effect without one.
    /// </summary>
    public bool Injured
    {
        get
        {
            if (mAnim != null)
            {
                _injured = mAnim.GetInteger("state") == kInjuredState;
            }
            return _injured;
        }
        set
        {
            _injured = value;
        }
    }

    /// <summary>
    /// Hashes carry the layer prefix because they are compared with nameHash from layer 0 in
    /// Update.
    /// </summary>
    private void BindStateHash()
    {
        string prefix = "Base.";

        kIdleHash = Animator.StringToHash(prefix + "idle");
        kTurnLeftHash = Animator.StringToHash(prefix + "turn_left");
        kTurnRightHash = Animator.StringToHash(prefix + "turn_right");
        kWalkHash = Animator.StringToHash(prefix + "walk_1");
        kEatHash = Animator.StringToHash(prefix + "eat_1");
        kSwallowHash = Animator.StringToHash(prefix + "swallow_1");

        ClearTriggers();

        // Add throws on a duplicate hash, so AllStates must not repeat a name.
        hash2State = hash2State ?? new Dictionary<int, string>();
        hash2State.Clear();
        //!!!all states
        foreach (string state in DragonInKeepTriggers.AllStates)
        {
            int hash = Animator.StringToHash(prefix + state);
            hash2State.Add(hash, state);
        }
    }

    private void ClearTriggers()
    {
        foreach (string trigger in DragonInKeepTriggers.AllTriggers)
        {
            mAnim.ResetTrigger(trigger);
        }
    }

    /// <summary>
    /// Must be called from outside, since Awake does not wire these callbacks.
    /// </summary>
    public void InitAnimCallback()
    {
        DragonEffectCallback etb = GetComponent<DragonEffectCallback>();

        if(etb != null)
            etb.PlayEffectHandler = (effectName) => { OnEffectCallback(effectName); };

        DragonSoundCallback sb = GetComponent<DragonSoundCallback>();
        if (sb != null)
            sb.PlaySoundHandler = (soundName) => { OnSoundCallback(soundName); };
    }

    private void Awake()
    {
        mAnim = GetComponent<Animator>();

		Transform gt = transform.FindChild("gutou");
		if (gt)
			gutouAnim = gt.GetComponent<Animator>();

        // Needs mAnim already set, because binding also resets triggers on it.
        BindStateHash();

		// A child named shadow is required; its local height is fixed at 0.02.
		Transform shadow = transform.Find("shadow");
        Vector3 vec = shadow.localPosition;
        vec.y = 0.02f;
        shadow.localPosition = vec;

        // The first random action comes after 20 seconds, then one every 10.
        InvokeRepeating("RandomAction", 20, 10);
    }

    private void Update()
    {
        if (mCurrState != null)
        {
            // Dropping the finished action here lets new ones start cleanly; an action list must
            // not be updated after it returns false.
            bool retVal = mCurrState.Update(Time.deltaTime);

            if (!retVal)
            {
                mCurrState = null;
            }
        }

        // OnAnimStateChanged fires once per transition, with -1 as the old hash on the first
        // frame.
        AnimatorStateInfo currStateInfo = mAnim.GetCurrentAnimatorStateInfo(0);
        if (currStateInfo.nameHash != mCurrAnimStateHash)
        {
            int oldstate = mCurrAnimStateHash;

            mCurrAnimStateHash = currStateInfo.nameHash;

            OnAnimStateChanged(oldstate, mCurrAnimStateHash);
        }

        // Runs after the action has moved the dragon, so terrain height overrides whatever y the
        // walk computed.
        Vector3 currPos = transform.position;
        currPos.y = HeightOfTerrian(currPos.x, currPos.z);
        transform.position = currPos;
    }

    private void OnDestroy()
    {
        if (DestroyHandler != null)
            DestroyHandler();
    }

    private void OnAnimStateChanged(int oldStateHash, int curStateHash)
    {
        // Food is visible only while the eat state plays.
        if (curStateHash == kEatHash)
        {
            mFood.SetActive(true);
        }

        if (oldStateHash == kEatHash)
        {
            mFood.SetActive(false);
        }

        // Leaving swallow ends a feed; FeedEndDelay is the 18 s fallback, and OnFeedEnd cancels it
        // once no feed remains pending.
        if (oldStateHash == kSwallowHash)
        {
            //再一次cancelinovk
            mFood.SetActive(false);
            OnFeedEnd();
        }
        
        if(hash2State != null)
        {
            if (hash2State.ContainsKey(curStateHash))
            {
                string destState = hash2State[curStateHash];

                //"poke_eye_l":"poke_eye_r" => "poke_eye"
                //"shake_hands_r":"shake_hands_l" => "shake_hands"
                if (DragonInKeepTriggers.SoundSwith.ContainsKey(destState))
                {
                    destState = DragonInKeepTriggers.SoundSwith[destState];
                }

                // Example: type GreatDragon and state poke_eye_l give gtdg, then the age, then
                // poke_eye, joined by underscores.
                OnSoundCallback(_sound_prefix_shorthands + "_" + dragonAge + "_" + destState);
            }
        }
    }

    /// <summary>
    /// 有可能是自动触发也可能是事件触发
    /// </summary>
    private void OnFeedEnd()
    {
        // Each call settles one feed. Two Feed calls make eatCount 2; the first swallow exit
        // leaves 1 and keeps the fallback timer, and the second reaches 0 and cancels it.
        ApplicationFacade.Instance.SendNotification("dragon_feed_end", new Vector2(400, 300));
        eatCount -= 1;
        if (eatCount <= 0)
            CancelInvoke("FeedEndDelay");
    }

    public void WalkTo(Vector3 pos, bool withClickEffect = true)
    {
        // Walking may only interrupt idle, turn or walk animations.
        bool canWalk = mCurrAnimStateHash == kIdleHash ||
                        mCurrAnimStateHash == kTurnLeftHash ||
                        mCurrAnimStateHash == kTurnRightHash ||
                        mCurrAnimStateHash == kWalkHash;
        //Dragon walking to feed
        if (Injured || !canWalk || mCurrState is DragonWalkToFeed || eatCount > 0 || foodBoxOpen)
            return;


        //必须有巡地的合法区域
        bool retVal = false;
        if (mWalkPlane != null)
        {
            // The target must lie over mWalkPlane; the ray starts at y 5 and reaches 10 units
            // down, so the plane has to sit between y 5 and -5.
            Ray ray = new Ray(new Vector3(pos.x, 5f, pos.z), Vector3.down);
            RaycastHit hitInfo;
            retVal = mWalkPlane.Raycast(ray, out hitInfo, 10f);
        }
        if (!retVal)
            return;

        if ((transform.position - pos).magnitude < 0.001f)
            return;

        DestroyCurrEffect();

        // Replaces any running action without calling its Exit.
        DragonWalkTo dwt = new DragonWalkTo(transform);
        mCurrState = dwt;

        Vector3[] pathCorners = CalcPathCorners(transform.position, pos);
        // CalcPathCorners returns source and destination, so this holds; Start runs before
        // ExitHandler is set, which works because Start never exits.
        if (pathCorners.Length >= 2)
        {
            dwt.Config(pathCorners, rotSpeed, walkSpeed);
            dwt.Start();
            dwt.ExitHandler = () => {
                SetState(0);//返回成功就设置idle状态
            };

            if (mClickEffect != null && withClickEffect)
            {
                mClickEffect.SetActive(true);
                pos.y += 0.05f;
                mClickEffect.transform.position = pos;

                // Restarts the 1.5-second hide timer, so repeated clicks keep the marker visible.
                CancelInvoke("HideClickEffect");
                Invoke("HideClickEffect", 1.5f);
            }
        }
    }

    private void HideClickEffect()
    {
        if (mClickEffect != null)
        {
            mClickEffect.SetActive(false);
        }
    }

    /// <summary>
    /// A straight line from src to dst, two points, with no obstacle handling.
    /// </summary>
    private Vector3[] CalcPathCorners(Vector3 src, Vector3 dst)
    {
        Vector3[] pathCorners = null;

        pathCorners = new Vector3[] {src, dst};

        return pathCorners;
    }

    public void GotoFeeding()
    {
        // Set even when injured, so walking and random actions stay blocked until BackToIdle.
        foodBoxOpen = true;

        if (Injured)
            return;

        //判断是否已经在bornpoint处
        Vector3 diff = transform.position - bornPoint.position;
        diff.y = 0;
        // Compared on the horizontal plane only, because terrain snapping changes y.
        if (diff.magnitude <= 0.001f)
        {
            SetState(0);
            return;
        }

        Vector3[] pathCorners = CalcPathCorners(transform.position, bornPoint.position);

        if (pathCorners.Length < 2)
        {
            SetState(0);
            return;
        }

        DestroyCurrEffect();

        // Walks to bornPoint, ends on the fixed feeding heading, then returns to idle.
        DragonWalkToFeed dwt = new DragonWalkToFeed(transform);
        mCurrState = dwt;
        dwt.Config(pathCorners, rotSpeed, walkSpeed);
        dwt.Start();
        dwt.ExitHandler = () => {
            SetState(0);
        };
    }

    public void Feed()
    {
        // Each call adds one pending feed and restarts the 18-second fallback, so the timeout
        // counts from the latest feed.
        SetTrigger("eat");
        eatCount += 1;

        CancelInvoke("FeedEndDelay");
        Invoke("FeedEndDelay", 18f);
    }

    private void FeedEndDelay()
    {
        // Forcing the count to 1 makes the following OnFeedEnd drop it to 0, clearing every
        // pending feed at once.
        eatCount = 1;
        OnFeedEnd();
    }

    public void BackToIdle()
    {
        foodBoxOpen = false;

        if (Injured)
            return;

        // With an action running and feeds pending, the action is left alone and the state is not
        // reset.
        if (mCurrState == null)
        {
            SetState(0);
        }
        else if (eatCount <= 0)
        {
            mCurrState = null;//去找开饭的中断行为，转入返回idle状态
            SetState(0);
        }
    }

    public void Upgrade()
    {
        SetTrigger("happy_1");
    }

    public void OnClickBody(string triggerName)
    {
        //Dragon feeding
        if (mCurrAnimStateHash == kIdleHash && !foodBoxOpen)
        {
            // Body clicks only play while idle with the food box closed.
            SetTrigger(triggerName);
        }
    }

    private void SetTrigger(string triggerName)
    {
        // Both animators get the same trigger or state, so the gutou child stays in step with the
        // body.
        if (mAnim)
        {
            mAnim.SetTrigger(triggerName);
        }
        if (gutouAnim)
        {
            gutouAnim.SetTrigger(triggerName);
        }
    }

    private void SetState(int state)
    {
        if (mAnim)
        {
            mAnim.SetInteger("state", state);
        }
        if (gutouAnim)
        {
            gutouAnim.SetInteger("state", state);
        }
    }

    private void RandomAction()
    {
        // Reads the state parameter rather than the animation actually playing.
        bool state_idle = mAnim.GetInteger("state") == 0;//state=idle
        if (mRandomPlane != null && state_idle && eatCount <= 0 && !foodBoxOpen)
        {
            // Integer Range excludes the max, so rand is 0 to 98; values 0 to 59 (60 of 99) walk,
            // and the rest play casual_1 on even values and casual_2 on odd.
            int rand = UnityEngine.Random.Range(0, 99);
            if (rand < 60)
            {
                // Each coordinate ends in [-0.5, 0.5] and is scaled by the box size; a size of (4,
                // 1, 6) gives x in [-2, 2] and z in [-3, 3] around the box transform's origin, not
                // its center offset.
                Vector2 normal2d = new Vector2(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
                normal2d *= 0.5f;
                Vector3 localPoint = new Vector3(normal2d.x, 0, normal2d.y);
                localPoint = Vector3.Scale(mRandomPlane.size, localPoint);
                Vector3 globalPoint = mRandomPlane.transform.TransformPoint(localPoint);

                // No click marker is shown; WalkTo's guards and walk-plane check still apply.
                WalkTo(globalPoint, false);
            }
            else
            {
                string actionName = rand % 2 == 0 ? "casual_1" : "casual_2";

                SetTrigger(actionName);
            }
        }
    }

    private void OnSoundCallback(string soundName)
    {
        if (Injured)
            return;
        
        //EarthDragon_Child_enter
        //only contains "EarthDragon"
        if (soundName.Contains(_sound_prefix_shorthands))
            soundName = _sound_prefix_shorthands + "/" + soundName;
        
        // A name containing the prefix is placed in a folder of that name, so gtdg_x is played as
        // DragonInkeepSound/gtdg/gtdg_x.
        SoundProxy sound = ApplicationFacade.Instance.RetrieveProxy("sound") as SoundProxy;
        if (sound != null)
        {
            sound.PlaySound("DragonInkeepSound/" + soundName, SoundChannel.SFX);
        }
    }

    private void OnEffectCallback(string effectName)
    {
        // mEffects must be assigned before effect callbacks arrive; unknown names are ignored.
        if (!mEffects.ContainsKey(effectName))
            return;

        Effect e = mEffects[effectName];

        if (e.effectTemplate != null)
        {
            // Only one effect lives at a time; a new one replaces the old and is destroyed after 5
            // seconds, with the timer restarting each time.
            DestroyCurrEffect();

            mCurrEffect = Instantiate(e.effectTemplate) as GameObject;
            NGUITools.SetLayer(mCurrEffect, 0);//default
            
            Utils.AddChild(e.slot, mCurrEffect);
            mCurrEffect.SetActive(true);

            CancelInvoke("DestroyCurrEffect");
            Invoke("DestroyCurrEffect", 5f);
        }
    }

    //生长过程中会弹出技能树让龙走动，如果上一次的effect没有清理，会有effect跟着行走的bug
    private void DestroyCurrEffect()
    {
        if (mCurrEffect != null)
        {
            NGUITools.Destroy(mCurrEffect);
            mCurrEffect = null;
        }
    }

    private float HeightOfTerrian(float x, float z)
    {
        if (mTerrain != null)
        {
            // The ray runs from y 5 down 10 units; terrain outside that band, or a missing
            // collider, gives height 0.
            Ray ray = new Ray(new Vector3(x, 5f, z), Vector3.down);
            RaycastHit hitInfo;
            if (mTerrain.Raycast(ray, out hitInfo, 10f))
            {
                return hitInfo.point.y;
            }
        }

        return 0f;
    }

    public class Effect
    {
        public Transform slot;
        public string effectName;

        public GameObject effectTemplate;
        public GameObject effectGameObject;//instantiate and destory it after some time
    }
}
