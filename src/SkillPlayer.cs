/*
 * Plays table-driven skill animations, effects and sounds for PvP dragons, and manages the
 * battle's effect resources. The constructor loads the skill, behaviour, dragon and buff tables.
 * Each skill names up to four behaviours (pre, attack, back and effect); a behaviour lists
 * animations, effect keys placed at dummy points or positions, and sounds. PlaySkill plays the pre
 * behaviour and registers stage, to-target, end and timeout handlers on the source view, which
 * play the later stages; Stop resets that state. BattlePrepare must run before Update,
 * GetCachedEffectRes and BattleEnd, because it creates the caches those read.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;


public class SkillPlayer : Singleton<SkillPlayer>
{
    private const string EffPlayType_DummyPoint = "dummypoint";
    private const string EffPlayType_Position = "position";
    // 技能效果类型.
    private const string SkillEffectType_Damage = "damage";
    private const string SkillEffectType_Buff = "buff";
    private const string SkillEffectType_Heal = "heal";

    private const string SkillStage_Pre = "pre";
    private const string SkillStage_Attack = "attack";
    private const string SkillStage_Back = "back";

    private const string SOUND_DIR = "PVP/";

    /// <summary>
    /// Source of the skill in progress; PlaySkill sets it together with mTargets, the stage
    /// handlers read both, and Stop clears both.
    /// </summary>
    private DragonView mSkillSource = null;
    private DragonView[] mTargets = null;
    private KBN.DataTable.DataTable dtSkill;
    private KBN.DataTable.DataTable dtBehavior;
    private KBN.DataTable.DataTable dtDragon;
    private KBN.DataTable.DataTable dtBuff;

    // 当前技能示例播放中的所有状态
    private List<SoundManager.Sound> loopSoundList;

    // 战场使用到的技能特效资源缓存（不含重复）.
    private Dictionary<string, GameObject> mSkillEffectResCache;
    // 战场生成的技能特效 effect,不重复
    public List<GameObject> mSkillEffectCache;
    // 当前正在进行的技能（如果打了之前的技能的解除，解除技能的时候会将正在播放的技能显示隐藏，最终效果就会很难看）
    private int mCurrentSkillID;

    // 战场存储的特效预加载句柄.
    private Object mSkillEffectHandler = new Texture2D(2, 2);

    // 技能表演的正常结束，常规为结束，异常为中断
    private bool hasFinish = true;

    // 移动类技能，朝向会随着移动到的目标发生变化，注意。
    private Vector3 mOldForward;
    //追击类技能  (施法者的初始位置)
    private Vector3 mSrcOldPosition;

    /// <summary>
    /// These are multicast delegates: TurnPlayer adds and removes its handlers.
    /// mEffectCacheComplete fires when effect preloading finishes.
    /// </summary>
    public delegate void SkillCallback();
    public SkillCallback mSkillEndCallback;
    public SkillCallback mSkillToTargetCallback;
    public SkillCallback mEffectCacheComplete;

    /// <summary>
    /// Parses the four data tables from text assets under Resources/Data. loopSoundList is created
    /// here so that PlaySound and Stop can use it.
    /// </summary>
    public SkillPlayer()
    {
        TextAsset text = Resources.Load("Data/skillDB") as TextAsset;
        string textStr = text.text;
        dtSkill = new KBN.DataTable.DataTable();
        dtSkill.UpdateItemsFromString<SkillVO>(textStr, 0);

        text = Resources.Load("Data/behaviorDB") as TextAsset;
        textStr = text.text;
        dtBehavior = new KBN.DataTable.DataTable();
        dtBehavior.UpdateItemsFromString<BehaviorVO>(textStr, 0);

        text = Resources.Load("Data/dragonDB") as TextAsset;
        textStr = text.text;
        dtDragon = new KBN.DataTable.DataTable();
        dtDragon.UpdateItemsFromString<DragonBehaviorVO>(textStr, 0);

        text = Resources.Load("Data/buffDB") as TextAsset;
        textStr = text.text;
        dtBuff = new KBN.DataTable.DataTable();
        dtBuff.UpdateItemsFromString<SkillBuffVO>(textStr, 0);

        loopSoundList = new List<SoundManager.Sound>();
    }

    /// <summary>
    /// Runs StopBattleEffect, which reads mSkillEffectCache, so BattlePrepare must have run first.
    /// </summary>
    public void Update()
    {
        StopBattleEffect();
    }

    public void PlaySkill(DragonView source, DragonView[] targets, int skillID)
    {
        mSkillSource = source;

        // A null source returns before hasFinish is cleared, so no timeout or handler is set and
        // no end callback will follow.
        if (source == null)
        {
            return;
        }
        // hasFinish false marks a skill in progress so that Stop will clean up. The view is then
        // asked to invoke ForceEndSkill after 7 seconds, which Stop cancels with CancelInvoke.
        hasFinish = false;

        // 时常技能表现结束后调用.
        source.Invoke("ForceEndSkill", 7f);

        // 播放的技能.
        SkillVO skill = null;
        // The lookup yields null for an unknown ID; such a skill plays no behaviour and ends at
        // once.
        GetSkillByID(skillID, out skill);

        // Becomes true only if the pre behaviour actually starts an animation; otherwise the skill
        // is ended at once below.
        bool hasValidAction = false;

        // A skill with only a pre behaviour (attack and back IDs both 0) is flagged on the view.
        if (skill != null && skill.prebhID != 0 && skill.atkbhID == 0 && skill.bkbhID == 0)
        {
            mSkillSource.SetOnlyPre(true);
        }
        if (skill != null)
        {
            hasValidAction = PlayBehavior(source, skill.prebhID, true);
        }

        // 保存目标列表.
        mTargets = targets;

        // 注册回调.
        source.mSkillEndCallback = HandleSkillEnd;
        source.mSkillToTargetCallback = HandleSkillToTarget;
        source.mSkillStage_Attack = HandleSkillStage_Attack;
        source.mSkillStage_Back = HandleSkillStage_Back;
        source.mForceEndSkill = ForceEndSkill;

        // Recorded before HandleSkillEnd can run below, since the stage handlers, the timeout and
        // the effect release all look this ID up.
        mCurrentSkillID = skillID;

        // Moving skills save their start position so that the back stage and Stop can return the
        // source there.
        if (AnimNeedTransform(skillID))
        {
            mSrcOldPosition = mSkillSource.transform.position;
        }

        if (!hasValidAction)
        {
            HandleSkillEnd();
        }
    }

    public void PlayBuff(DragonView target, int skillID)
    {
        // 播放的技能.
        SkillVO skill = null;
        GetSkillByID(skillID, out skill);
        if (skill == null)
        {
            return;
        }
        string effect = skill.Effect;
        // Only skills whose Effect is "buff", ignoring case and outer spaces, play; others return
        // silently.
        if (effect.Trim().ToLower() != SkillEffectType_Buff)
        {
            return;
        }

        int bhID = skill.EffectBH;
        PlayBehavior(target, bhID, true);
    }

    public void StopBuff(DragonView source, int skillID)
    {
        // 播放的技能.
        SkillVO skill = null;
        GetSkillByID(skillID, out skill);
        if (skill == null)
        {
            return;
        }
        string effect = skill.Effect;
        if (effect.Trim().ToLower() != SkillEffectType_Buff) // 只能解除Buff类的！！
        {
            return;
        }
        int bhID = skill.EffectBH;
        BehaviorVO behavior;
        GetBehaviorByID(bhID, out behavior);

        if (behavior == null)
        {
            return;
        }

        // Removes the effect behaviour's effects in the same way as ReleaseEffectUnderBH, but only
        // for buff skills.
        if (behavior.playtype.Trim().ToLower() == EffPlayType_DummyPoint)
        {
            for (int i = 0; i < behavior.dummypoint.Count; i++)
            {
                string dummypointName = behavior.dummypoint[i];
                string effKey = behavior.effkey[i];
                source.RemoveEffect(dummypointName, effKey);
            }
        }
        else if (behavior.playtype.Trim().ToLower() == EffPlayType_Position)
        {
            for (int i = 0; i < behavior.effkey.Count; i++)
            {
                Vector3 pos = new Vector3(behavior.positionX[i], behavior.positionY[i], behavior.positionZ[i]);
                string effKey = behavior.effkey[i];
                source.RemoveEffect(pos, effKey);
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(behavior.playtype.Trim()))
            {
                Debuger.LogError("Unknown effect play type:" + behavior.playtype.Trim());
            }
        }
    }

    // 解除BH下的效果
    public void ReleaseEffectUnderBH(DragonView source, BehaviorVO behavior)
    {
        if (behavior == null)
        {
            return;
        }

        if (behavior.playtype.Trim().ToLower() == EffPlayType_DummyPoint)
        {
            for (int i = 0; i < behavior.dummypoint.Count; i++)
            {
                string dummypointName = behavior.dummypoint[i];
                string effKey = behavior.effkey[i];
                source.RemoveEffect(dummypointName, effKey);
            }
        }
        else if (behavior.playtype.Trim().ToLower() == EffPlayType_Position)
        {
            for (int i = 0; i < behavior.effkey.Count; i++)
            {
                Vector3 pos = new Vector3(behavior.positionX[i], behavior.positionY[i], behavior.positionZ[i]);
                string effKey = behavior.effkey[i];
                source.RemoveEffect(pos, effKey);
            }
        }
        else
        {
            // An empty play type means the behaviour has no effects, and it is skipped without a
            // log.
            if (!string.IsNullOrEmpty(behavior.playtype.Trim()))
            {
                Debuger.LogError("Unknown effect play type:" + behavior.playtype.Trim());
            }
        }
    }

    // 解除技能下不同BH的效果缓存.
    public void ReleaseSkillEffect(DragonView source, int skillID)
    {
        // 播放的技能.
        SkillVO skill = null;
        GetSkillByID(skillID, out skill);
        // With no view there are no effects to release.
        if (skill == null || source == null)
        {
            return;
        }

        BehaviorVO behavior = null;
        // The pre, attack, back and effect behaviours are released in turn. An ID missing from the
        // table yields null, which ReleaseEffectUnderBH ignores.
        int bhID = skill.prebhID;
        GetBehaviorByID(bhID, out behavior);
        ReleaseEffectUnderBH(source, behavior);

        bhID = skill.atkbhID;
        GetBehaviorByID(bhID, out behavior);
        ReleaseEffectUnderBH(source, behavior);

        bhID = skill.bkbhID;
        GetBehaviorByID(bhID, out behavior);
        ReleaseEffectUnderBH(source, behavior);

        bhID = skill.EffectBH;
        GetBehaviorByID(bhID, out behavior);
        ReleaseEffectUnderBH(source, behavior);
    }

    public void PlaySkillResult(DragonView target, int skillID, int skillCounter, bool isDead)
    {
        // A skill ID of 0 falls back to the skill now playing.
        int id = (skillID != 0) ? skillID : mCurrentSkillID;

        // 可能死亡的情况
        if (isDead)
        {
            // 播放的技能.
            SkillVO skill = null;
            GetSkillByID(id, out skill);
            if (skill == null)
            {
                return;
            }
            string effect = skill.Effect;
            // Death visuals play only for damage and heal skills; for any other effect type, a
            // dead target gets nothing here.
            if (effect.Trim().ToLower() != SkillEffectType_Damage && effect.Trim().ToLower() != SkillEffectType_Heal)
            {
                return;
            }
            int bhID = skill.EffectBH;

            BehaviorVO behavior;
            GetBehaviorByID(bhID, out behavior);
            if (behavior == null)
            {
                return;
            }

            // 角色死亡的动作、特效.
            if (target.mDragonID != 0)
            {
                DragonBehaviorVO dragonBehavior = null;
                GetDragonByID((int)target.mDragonID, out dragonBehavior);
                // A copy is changed, so the table's row keeps its own animation and sound.
                behavior = behavior.Clone();
                // The dragon's death animation and sound replace the behaviour's own, and each
                // plays once.
                behavior.anikey = dragonBehavior.deadani;
                behavior.aniplaytimes = 1;
                behavior.sdkey = dragonBehavior.deadsd;
                behavior.sdplaytimes = 1;
            }
            else
            {
                // With no dragon ID, the behaviour's own animation and sound play instead.
                Debuger.LogError(" SkillPlayer::PlaySkillResult; target.mDragonID == 0 for dead");
            }
            PlayBehavior(target, behavior, true);
        }
        // 没死亡的情况
        else
        {
            // The attacked flag is set before the skill lookup, so even an unknown skill marks the
            // target as attacked.
            target.SetAttacked();
            // 角色的受击动作、特效.
            // 播放的技能.
            SkillVO skill = null;
            GetSkillByID(id, out skill);
            if (skill == null)
            {
                return;
            }

            int bhID = skill.EffectBH;

            BehaviorVO behavior;
            GetBehaviorByID(bhID, out behavior);
            if (behavior == null)
            {
                return;
            }
            if (target.mDragonID != 0)
            {
                DragonBehaviorVO dragonBehavior = null;
                GetDragonByID((int)target.mDragonID, out dragonBehavior);
                behavior = behavior.Clone();
                // The dragon's hurt animation and sound replace the behaviour's own on a copy,
                // each played once, as in the death branch.
                behavior.anikey = dragonBehavior.hurtani;
                behavior.aniplaytimes = 1;
                behavior.sdkey = dragonBehavior.hurtsd;
                behavior.sdplaytimes = 1;
            }
            else
            {
                Debuger.LogError(" SkillPlayer::PlaySkillResult; target.mDragonID == 0 for attacked");
            }

            // 如果是buff得话，就不需要播受击动画了.
            string effect = skill.Effect;
			// Heal skills skip the hurt animation too; damage skills and any other effect type
			// keep it.
			bool includeAnim = effect.Trim().ToLower() != SkillEffectType_Heal && effect.Trim().ToLower() != SkillEffectType_Buff;
            // 只播放一次受击效果，不然多次alpha效果就会叠加.
            PlayBehavior(target, behavior, includeAnim, skillCounter == 0);
        }
    }

    public void Stop()
    {
        // Returns at once when the skill has finished or never started, so a second call does
        // nothing.
        if (hasFinish)
        {
            return;
        }
        hasFinish = true;

        if (mSkillSource != null)
        {
            mSkillSource.CancelInvoke("ForceEndSkill");
        }

        // Moving skills are put back at the position saved in PlaySkill, since the attack stage
        // moved them onto the first target.
        if (AnimNeedTransform(mCurrentSkillID) && mSkillSource != null)
        {
            mSkillSource.transform.position = mSrcOldPosition;
        }

        mSkillSource = null;
        if (mTargets != null)
        {
            for (int i = 0; i < mTargets.Length; i++)
            {
                mTargets[i] = null;
            }
            mTargets = null;
        }

        // Stops each looping sound recorded by PlaySound; sounds played without looping are not
        // touched.
        foreach (var sound in this.loopSoundList)
        {
            SoundManager.Instance.StopSound(sound);
        }
    }

    #region Skill Callbacks

    // 技能处理结束，返回idle状态.
    public void HandleSkillEnd()
    {
        // The effects of all four behaviours are removed from the source and from each target
        // before the end callback runs. With a null source nothing is released, but the callback
        // still fires.
        if (mSkillSource != null)
        {
            // 释放当前使用的技能特效资源.
            ReleaseSkillEffect(mSkillSource, mCurrentSkillID);
            for (int i = 0; mTargets != null && i < mTargets.Length; i++)
            {
                ReleaseSkillEffect(mTargets[i], mCurrentSkillID);
            }
        }
        else
        {
            Debuger.LogError(" SkillPlayer::HandleSkillEnd; null skillSource");
        }

        // When a TurnPlayer is subscribed, this reaches its OnSkillEnd, which applies the
        // attacker's end-of-skill changes and then calls Stop.
        if (mSkillEndCallback != null)
        {
            //最终调用DragonView里面的再次回调
            mSkillEndCallback();
        }
    }

    /// <summary>
    /// Registered on the view as mForceEndSkill; it logs a timeout and then ends the skill through
    /// HandleSkillEnd.
    /// </summary>
    public void ForceEndSkill()
    {
        Debuger.LogWarning("force end skill~~");
        SkillVO skill = null;
        GetSkillByID(mCurrentSkillID, out skill);
        if (mSkillSource != null)
        {
            Debuger.LogError("skill timeout!!" + mSkillSource.name + "--" + skill.name);
        }
        else
        {
            Debuger.LogError("skill timeout!! --" + skill.name);
        }
        HandleSkillEnd();
    }

    /// <summary>
    /// Forwards the view's to-target event; TurnPlayer counts each call as one hit.
    /// </summary>
    public void HandleSkillToTarget()
    {
        if (mSkillToTargetCallback != null)
        {
            mSkillToTargetCallback();
        }
    }

    public void HandleSkillStage_Attack()
    {
        SkillVO skill = null;
        GetSkillByID(mCurrentSkillID, out skill);
        if (skill == null)
        {
            return;
        }

        int bhID = skill.atkbhID;
        // An attack behaviour ID of 0 or below means the attack stage has no visuals.
        if (bhID <= 0)
        {
            return;
        }

        // Moving skills jump the source to the first target's position before the attack behaviour
        // plays.
        if (AnimNeedTransform(mCurrentSkillID))
        {
            if (mTargets != null && mTargets.Length >= 1 && mSkillSource != null && mTargets[0] != null)
            {
                mSkillSource.transform.position = mTargets[0].transform.position;
            }
        }

        // includeAnim is false, so this stage plays only the behaviour's effects and sounds, not
        // its animation.
        PlayBehavior(mSkillSource, bhID, false);
    }

    public void HandleSkillStage_Back()
    {
        SkillVO skill = null;
        GetSkillByID(mCurrentSkillID, out skill);
        if (skill == null)
        {
            return;
        }

        int bhID = skill.bkbhID;
        if (bhID <= 0)
        {
            return;
        }

        // Moving skills return the source to the start position saved in PlaySkill.
        if (AnimNeedTransform(mCurrentSkillID))
        {
            if (mSkillSource != null)
            {
                mSkillSource.transform.position = mSrcOldPosition;
            }
        }

        PlayBehavior(mSkillSource, bhID, false);
    }
    #endregion

    #region Effect Cache

    /// <summary>
    /// Replaces both caches with new ones; objects left in the old caches are no longer tracked, so
    /// it is BattleEnd that destroys and unloads them.
    /// </summary>
    public void BattlePrepare(List<int> skillIDs)
    {
        if (skillIDs == null)
        {
            Debuger.LogError("BattlePrepare: skillID list is null.");
        }

        // 存储的cache是：字段<效果名字，效果>
        mSkillEffectResCache = new Dictionary<string, GameObject>();
        mSkillEffectCache = new List<GameObject>();
        // Each effect key of the pre, attack, back and effect behaviours of every known skill is
        // collected; unknown skill IDs are skipped.
        foreach (int skillID in skillIDs)
        {
            SkillVO skill = null;
            GetSkillByID(skillID, out skill);
            if (skill == null)
            {
                continue;
            }
            CacheBahaviorEffect(skill.prebhID);
            CacheBahaviorEffect(skill.atkbhID);
            CacheBahaviorEffect(skill.bkbhID);
            CacheBahaviorEffect(skill.EffectBH);
        }

        PreloadEffect();
    }

    // 预加载BH中的效果.
    private void CacheBahaviorEffect(int behaviorID)
    {
        BehaviorVO behavior = null;
        GetBehaviorByID(behaviorID, out behavior);
        if (behavior != null)
        {
            foreach (string effectKey in behavior.effkey)
            {
                if (!string.IsNullOrEmpty(effectKey))
                {
                    // Each key is stored once, with a null value that PreloadEffect later fills
                    // with the loaded object.
                    if (!mSkillEffectResCache.ContainsKey(effectKey))
                    {
                        mSkillEffectResCache.Add(effectKey, null);
                    }
                }
            }
        }
    }

    public void BattleEnd()
    {
        // 战斗结束，解除所有战场对效果资源的引用.
        DeleteBattleEffect();
        UnloadBattleEffectRes();
    }

    public GameObject GetCachedEffectRes(string effectName)
    {
        if (string.IsNullOrEmpty(effectName))
        {
            return null;
        }
        // Returns null for empty names, for keys BattlePrepare did not collect, and for keys whose
        // load has not finished or failed.
        if (mSkillEffectResCache.ContainsKey(effectName))
        {
            return mSkillEffectResCache[effectName];
        }
        return null;
    }

    public void PrintUnloadedEffect()
    {
        StringBuilder sb = new StringBuilder();
        bool cacheMiss = false;
        // Lists each key still holding null, meaning not yet loaded or failed, in one
        // semicolon-separated error.
        foreach (KeyValuePair<string, GameObject> obj in mSkillEffectResCache)
        {
            if (obj.Value == null)
            {
                sb.Append(obj.Key + ";");
                cacheMiss = true;
            }
        }
        if (cacheMiss)
        {
            Debuger.LogError("Please send the message to Alex Sample:" + sb.ToString());
        }
    }

    private void PreloadEffect()
    {
        // Records which keys have returned from the asset loader; completion fires when the last
        // one returns.
        Dictionary<string, bool> effectPreloaded = new Dictionary<string, bool>();
        foreach (KeyValuePair<string, GameObject> obj in mSkillEffectResCache)
        {
            effectPreloaded.Add(obj.Key, false);
        }

        string[] keys = new string[mSkillEffectResCache.Count];
        mSkillEffectResCache.Keys.CopyTo(keys, 0);

        // With no effect to load, the cache is complete at once.
        if (keys.Length == 0 && mEffectCacheComplete != null)
        {
            mEffectCacheComplete();
        }

        foreach (string key in keys)
        {
            // Each callback uses its own key copy. A failed load still marks its key as done, so
            // completion can fire with some entries left null.
            string effect = key;
            // mSkillEffectHandler is passed with every load here and again with every unload in
            // UnloadBattleEffectRes.
            AssetManager.Instance.LoadGameObject(effect,
                obj =>
                {
                    effectPreloaded[effect] = true;

                    if (obj != null)
                    {
                        GameObject bullet = obj as GameObject;
                        if (bullet != null)
                        {
                            mSkillEffectResCache[effect] = bullet;
                        }
                    }
                    else
                    {
                        Debuger.LogError("Preload effect fail:" + effect);
                    }

                    // Example: with keys a, b and c loading, whichever callback returns last sees
                    // all three marked true and fires mEffectCacheComplete.
                    bool cacheComplete = true;
                    foreach (KeyValuePair<string, bool> pair in effectPreloaded)
                    {
                        cacheComplete = cacheComplete && pair.Value;
                    }
                    if (cacheComplete && mEffectCacheComplete != null)
                    {
                        mEffectCacheComplete();
                    }
                }, mSkillEffectHandler);
        }
    }

    private void StopBattleEffect()
    {
        // Deactivates each spawned effect once none of its particle systems, inactive children
        // included, is alive; an effect with no particle system is deactivated on the first check.
        for (int i = 0; i < mSkillEffectCache.Count; i++)
        {
            GameObject effect = mSkillEffectCache[i];
            if (effect != null)
            {
                ParticleSystem[] particles = effect.GetComponentsInChildren<ParticleSystem>(true);
                bool shouldStop = true;
                foreach(ParticleSystem particle in particles)
                {
                    if (particle.IsAlive())
                    {
                        shouldStop = false;
                    }
                }
                if (shouldStop)
                {
                    effect.SetActive(false);
                }
            }
        }
    }

    // 销毁战场生成的特效.
    private void DeleteBattleEffect()
    {
        // Destroys every spawned effect, then clears the list so that Update finds none.
        for (int i = 0; i < mSkillEffectCache.Count; i++)
        {
            GameObject effect = mSkillEffectCache[i];
            if (effect != null)
            {
                effect.transform.parent = null;
                Object.Destroy(effect);
                effect = null;
            }
        }
        mSkillEffectCache.Clear();
    }

    // 卸载战斗所用到的资源.
    private void UnloadBattleEffectRes()
    {
        // Keys are copied first because the loop writes into the dictionary it would otherwise be
        // enumerating. Each key is unloaded with the handle used for preloading, and then the map
        // is cleared.
        string[] keys = new string[mSkillEffectResCache.Count];
        mSkillEffectResCache.Keys.CopyTo(keys, 0);
        foreach (string key in keys)
        {
            AssetManager.Instance.UnloadAsset<GameObject>(key, mSkillEffectHandler);
            mSkillEffectResCache[key] = null;
        }
        mSkillEffectResCache.Clear();
    }
    #endregion

    #region Data Managment
    /// <summary>
    /// Each lookup converts the int ID to a string key and returns null through the out parameter
    /// when the table has no such row.
    /// </summary>
    public void GetSkillByID(int id, out SkillVO skill)
    {
        if (dtSkill.Contains(id.ToString()))
        {
            skill = dtSkill.GetItem<SkillVO>(id.ToString());
        }
        else
        {
            skill = null;
        }
    }

    public void GetBuffByID(int id, out SkillBuffVO buff)
    {
        if (dtBuff.Contains(id.ToString()))
        {
            buff = dtBuff.GetItem<SkillBuffVO>(id.ToString());
        }
        else
        {
            buff = null;
        }
    }

    private void GetBehaviorByID(int id, out BehaviorVO behavior)
    {
        if (dtBehavior.Contains(id.ToString()))
        {
            behavior = dtBehavior.GetItem<BehaviorVO>(id.ToString());
        }
        else
        {
            behavior = null;
        }
    }

    private void GetDragonByID(int id, out DragonBehaviorVO dragonBehavior)
    {
        if (dtDragon.Contains(id.ToString()))
        {
            dragonBehavior = dtDragon.GetItem<DragonBehaviorVO>(id.ToString());
        }
        else
        {
            dragonBehavior = null;
        }
    }
    #endregion


    /// <summary>
    /// Returns false when the behaviour ID is unknown; otherwise it returns the result of the
    /// overload below.
    /// </summary>
    private bool PlayBehavior(DragonView source, int behaviorID, bool includeAnim)
    {
        BehaviorVO behavior = null;
        GetBehaviorByID(behaviorID, out behavior);
        if (behavior == null)
        {
            return false;
        }

        return PlayBehavior(source, behavior, includeAnim);
    }

    private bool PlayBehavior(DragonView source, BehaviorVO behavior, bool includeAnim, bool includeEffect = true)
    {
        // Returns true only when an animation actually starts. Effects and sounds alone count as
        // no valid action, so PlaySkill ends at once a pre stage that has only effects.
        if (source == null) return false;
        bool hasValidAction = false;

        // 受击时是否需要播放什么.
        if (includeAnim)
        {
            // anikey can hold several names separated by ';', and one is picked at random on each
            // call. "a;b" plays a or b, while an empty anikey gives one empty entry and no
            // animation.
            string[] aniKeys = behavior.anikey.Split(new char[] { ';' });
            System.Random random = new System.Random();
            int index = random.Next(aniKeys.Length);
            if (!string.IsNullOrEmpty(aniKeys[index]))
            {
                int aniPlayTimes = behavior.aniplaytimes;
                if (source.PlayAnim(aniKeys[index], aniPlayTimes))
                {
                    // 确实有播放动作.
                    hasValidAction = true;
                }
            }
        }
        if (includeEffect)
        {
            // Dummy-point behaviours pair dummypoint[i] with effkey[i] and effplaytimes[i], and
            // position behaviours pair effkey[i] with positionX/Y/Z[i] and effplaytimes[i]. Either
            // way, sfsound plays once after the effects.
            if (behavior.playtype.Trim().ToLower() == EffPlayType_DummyPoint)
            {
                for (int i = 0; i < behavior.dummypoint.Count; i++)
                {
                    string dummypointName = behavior.dummypoint[i];
                    string effKey = behavior.effkey[i];
                    int effPlayTimes = behavior.effplaytimes[i];
                    source.PlayEffect(dummypointName, effKey, effPlayTimes);
                }
                PlaySound(behavior.sfsound, 1);
            }
            else if (behavior.playtype.Trim().ToLower() == EffPlayType_Position)
            {
                for (int i = 0; i < behavior.effkey.Count; i++)
                {
                    Vector3 pos = new Vector3(behavior.positionX[i], behavior.positionY[i], behavior.positionZ[i]);
                    string effKey = behavior.effkey[i];
                    int effPlayTimes = behavior.effplaytimes[i];
                    source.PlayEffect(pos, effKey, effPlayTimes);
                }
                PlaySound(behavior.sfsound, 1);
            }
            else
            {
                if (!string.IsNullOrEmpty(behavior.playtype.Trim()))
                {
                    Debuger.LogError("Unknown effect play type:" + behavior.playtype.Trim());
                }
            }
        }
        // sdkey plays whether or not effects were included, so when PlaySkillResult suppresses
        // effects on later hits, the sound still plays on them.
        string soundKey = behavior.sdkey;
        int playTimes = behavior.sdplaytimes;
        PlaySound(soundKey, playTimes);

        return hasValidAction;
    }

    private void PlaySound(string soundName, int playTimes)
    {
        if (string.IsNullOrEmpty(soundName))
        {
            return;
        }

        // A play count of -1 loops and is kept in loopSoundList for Stop; any other count plays
        // without looping. For example, "x" plays "PVP/x".
        if (playTimes == -1)
        {
            var sound = SoundManager.Instance.PlaySound(SOUND_DIR + soundName, null, 0, true);
            this.loopSoundList.Add(sound);
        }
        else
        {
            SoundManager.Instance.PlaySound(SOUND_DIR + soundName, null, 0, false);
        }
    }

    /// <summary>
    /// A skill ID absent from the skill table does not move.
    /// </summary>
    private bool AnimNeedTransform(int skillID)
    {
        SkillVO skill = null;
        GetSkillByID(skillID, out skill);
        return skill != null && skill.moveAnim > 0;
    }
}
