/*
 * Replays one recorded battle turn on the PvP scene by driving the shared SkillPlayer and applying
 * results as each hit lands. Play looks up the skill and, for multi-hit skills, splits each
 * defender's record by the hit count. Special skills first show HUD skill info. PlaySkill
 * subscribes OnSkillEnd and OnSkillEvent to the SkillPlayer callbacks and starts the animation.
 * Each to-target event is one hit: it applies damage, buffs, power and deaths for each defender,
 * and the last hit may apply rebound damage to the attacker. At skill end the attacker's own
 * status changes run, and then Stop unsubscribes and clears the turn state.
 */
using System;
using System.Collections.Generic;
using SyveNia;
using UnityEngine;

namespace JalroVo
{
    public class TurnPlayer : IEventDispatcher
    {
        public enum AfterStatusChangeType
        {
            AttackHit,
            SkillEnd,
            Rebound
        }

        private BattleRecord.TurnInfo _data;
        private DragonPvPScene _scene;
        /// <summary>
        /// PlaySkill checks this flag, so a turn stopped while the special-skill HUD info is still
        /// showing never starts its animation.
        /// </summary>
        private bool _isPlaying;

        private SkillPlayer _skillPlayer;

        public bool IsPlaying
        {
            get
            {
                return this._isPlaying;
            }
        }

        public void Play(DragonPvPScene scene, BattleRecord.TurnInfo data)
        {
            _skillPlayer = SkillPlayer.Instance;
            _scene = scene;
            _data = data;
            _isPlaying = true;

            // The out parameter replaces the new instance, so skill is null when the ID is not in
            // the skill table; the turn then goes straight to PlaySkill with no HUD info.
            SkillVO skill = new SkillVO();
            SkillPlayer.Instance.GetSkillByID(_data.skill_id, out skill);

            if (skill != null)
            {
                _hitCount = skill.hitCount;
                _currentHit = 0;

                // Split is given the hit count here, before any hit plays; PlayResult later reads
                // one result per hit index through GetHitResult.
                if(_hitCount > 1)
                { 
                    // 拆分成一次攻击
                    for (int i = 0; i < _data.defend_list.Count; i++)
                    {
                        data.defend_list[i].Split(_hitCount);
                    }
                }

                // Special skills show their name and icon at the attacker's HUD position, or at
                // zero if the view is not a DragonView. The skill itself starts only from the
                // completion callback.
                if (skill.isSpecial)
                {
                    DragonView view = _scene.GetActor(_data.source).BaseView as DragonView;
                    Singleton<HudPlayer>.Instance.PlaySkillInfo(_data.source, skill.name, skill.iconName, view == null ? Vector2.zero : view.hudScreenPos, () =>
                    {
                        this.PlaySkill(this._scene, this._data);
                    });
                    return;
                }
            }
            PlaySkill(_scene, _data);
        }

        public void PlaySkill(DragonPvPScene scene, BattleRecord.TurnInfo data)
        {
            if (!IsPlaying)
                return;

            // Target views follow the order of defend_list. The data argument supplies the IDs and
            // _data supplies the array length; when called from Play they are the same object.
            DragonView source = _scene.GetActor(data.source).BaseView as DragonView;
            DragonView[] targets = new DragonView[_data.defend_list.Count];
            for (int i = 0; i < targets.Length; i++)
            {
                Dragon d = _scene.GetActor<Dragon>(data.defend_list[i].target);
                targets[i] = d.View;
            }
            // Handlers are added with += because the SkillPlayer is a shared singleton. Stop
            // removes them again; if they stayed, later skills would still call back into this
            // finished turn.
            _skillPlayer.mSkillEndCallback += OnSkillEnd;
            _skillPlayer.mSkillToTargetCallback += OnSkillEvent;
            _skillPlayer.PlaySkill(source, targets, _data.skill_id);
        }

        public void Stop()
        {
            // The flag is cleared first so that a pending HUD callback does nothing.
            // SkillPlayer.Stop returns at once if its skill has already finished.
            _isPlaying = false;
            if (_skillPlayer != null)
            {
                _skillPlayer.Stop();
                _skillPlayer.mSkillEndCallback -= OnSkillEnd;
                _skillPlayer.mSkillToTargetCallback -= OnSkillEvent;
                _skillPlayer = null;
            }

            _scene = null;
            _data = null;
        }

        void OnSkillEnd()
        {
            // This must run before Stop, which nulls the _scene and _data that
            // PlayAfterStatusChange reads.
            PlayAfterStatusChange(AfterStatusChangeType.SkillEnd);
            Stop();
        }

        /// <summary>
        /// Index of the hit the next to-target event applies; Play resets it to 0 when the skill is
        /// known.
        /// </summary>
        int _currentHit;
        int _hitCount;
        /// <summary>
        /// Called once per to-target event. With _hitCount 3, the events carry hit indices 0, 1 and
        /// 2, and the rebound check passes only at index 2; PlayResult's range guard skips any
        /// extra event.
        /// </summary>
        void OnSkillEvent()
        {
            BattleRecord.DefendInfo defendInfo = null;
            for (int i = 0; i < _data.defend_list.Count; i++)
            {
                defendInfo = _data.defend_list[i];
                PlayResult(defendInfo, _currentHit);
            }

            PlayAfterStatusChange(AfterStatusChangeType.AttackHit);

            bool isSkillEnd = _hitCount == 1 || _currentHit == (_hitCount-1);
            if(isSkillEnd)
            {
                BattleRecord.ReboundTurn rebound = this._data.rebound_turn;
                // A rebound amount of zero shows nothing.
                if (rebound != null && rebound.numerica != 0)
                {
                    PlayRebound(rebound);
                }
            }

            _currentHit++;
        }

        void PlayResult(BattleRecord.DefendInfo defendInfo, int hitCount)
        {
            // Tiles outside 0..11, and hit indices at or beyond the skill's hit count, are
            // ignored.
            if (defendInfo != null
                && hitCount < _hitCount 
                && DragonPvPCommon.IsValidTile(defendInfo.target))
            {
                Dragon target = _scene.GetActor(defendInfo.target) as Dragon;

                int damage = defendInfo.GetHitResult(hitCount);
                bool dead = false;
                // Buff icons and power apply on the first hit only, and death on the last, so a
                // three-hit skill shows its buffs at hit 0 and the kill at hit 2.
                bool isFirstHit = hitCount == 0;
                bool isSkillEnd = _hitCount == 1 || (hitCount == (_hitCount - 1));

                List<BattleRecord.StatusChange> after_attack_list = defendInfo.after_attack_list;
                BattleRecord.StatusChange stateInfo = null;
                for (int i = 0; i < after_attack_list.Count; i++)
                {
                    stateInfo = after_attack_list[i];
                    switch (stateInfo.type)
                    {
                        case 0://技能效果变化
                            if(isFirstHit)   // buffIcon显示只需要第一击进行
                            {
                            switch (stateInfo.status)
                            {
                                // Status 0 and status 2 both add the buff icon, and status 1
                                // removes it; args holds the buff ID, and int.Parse throws on
                                // non-numeric text.
                                case 0:
                                    AddBuff(target, int.Parse(stateInfo.args));
                                    break;
                                case 2:
                                    AddBuff(target, int.Parse(stateInfo.args));
                                    break;
                                case 1:
                                    RemoveBuff(target, int.Parse(stateInfo.args));
                                    break;
                            }
                            }
                            break;
                        case 1://技能造成死亡
                            if (isSkillEnd)
                            {
                                dead = true;
                            }
                            break;
                        case 2:
                            if(isFirstHit)
                            { 
                                target.Data.SetPower(Int32.Parse(stateInfo.args));
                            }
                            break;
                    }
                }

                // HP is updated on every hit with that hit's own value, after the status changes
                // and before the hit animation.
                target.Data.UpdateHp(damage);

                // Passing dead makes SkillPlayer play the target's death animation and sound
                // instead of the hurt ones.
                _skillPlayer.PlaySkillResult(target.View, _data.skill_id, hitCount, dead);
                if (dead)
                {
                    target.NotifyDead(false);
                    EventManager.Get().SendEvent(this, SyveNia.EventType.DragonPvP_DragonDie, target.Data.tileId);
                }
                // The turn types (BattleRecord.TurnInfo, 0..4) hold no fatigue hurt, so every hit
                // pops its damage number.
                {
                    Singleton<HudPlayer>.Instance.PopupDamageInfo(DamageInfoPara.GetDamage(_data.type), damage, target.View.localHudScreenPos);
                }
            }
        }

        private void AddBuff(Dragon dragon, int buffId)
        {
            SkillBuffVO buffData = null;
            _skillPlayer.GetBuffByID(buffId, out buffData);
            // An unknown buff ID shows or removes nothing.
            if (buffData != null)
            {
                Singleton<HudPlayer>.Instance.AddBuff(dragon.Data.tileId, buffData.iconName);
            }
        }

        private void RemoveBuff(Dragon dragon, int buffId)
        {
            SkillBuffVO buffData = null;
            _skillPlayer.GetBuffByID(buffId, out buffData);
            if (buffData != null)
            {
                Singleton<HudPlayer>.Instance.RemoveBuff(dragon.Data.tileId, buffData.iconName);
            }
        }

        private void PlayRebound(BattleRecord.ReboundTurn rebound)
        {
            // Rebound damage hits the attacker (_data.source), not the rebound record's target;
            // that target appears only in the error log.
            Dragon target = _scene.GetActor(_data.source) as Dragon;
            int damage = rebound.numerica;
            if (target != null)
            {
                target.Data.UpdateHp(damage);
                Singleton<HudPlayer>.Instance.PopupDamageInfo(DamageType.Damage, damage, target.View.localHudScreenPos);
                PlayAfterStatusChange(AfterStatusChangeType.Rebound);
            }
            else
            {
                Debuger.LogError("[Not find rebound target:]" + rebound.target);
            }
        }

        /// <summary>
        ///在技能结束的时候，将所有效果统一播放，伤害不包括进去
        /// </summary>
        void PlayAfterStatusChange(AfterStatusChangeType type)
        {
            // Uses the attacker's own after_attack_list, while PlayResult uses each defender's
            // list. Buffs and self-death apply at SkillEnd, power applies at every AttackHit, and
            // no case acts on Rebound.
            Dragon owner = _scene.GetActor(_data.source) as Dragon;

            if (owner != null)
            {
                List<BattleRecord.StatusChange> after_attack_list = _data.after_attack_list;
                BattleRecord.StatusChange stateInfo = null;
                for (int i = 0; i < after_attack_list.Count; i++)
                {
                    stateInfo = after_attack_list[i];
                    switch (stateInfo.type)
                    {
                        case 0://技能效果变化
                            if (type == AfterStatusChangeType.SkillEnd)
                            {
                                switch (stateInfo.status)
                                {
                                    case 0:
                                        AddBuff(owner, int.Parse(stateInfo.args));
                                        break;
                                    case 2:
                                        AddBuff(owner, int.Parse(stateInfo.args));
                                        break;
                                    case 1:
                                        RemoveBuff(owner, int.Parse(stateInfo.args));
                                        break;
                                }
                            }
                            break;
                        case 1://技能造成死亡
                            if (type == AfterStatusChangeType.SkillEnd)
                            {
                                owner.NotifyDead(true);
                            }
                            break;
                        case 2:
                            if (type == AfterStatusChangeType.AttackHit)
                            {
                                owner.Data.SetPower(Int32.Parse(stateInfo.args));
                            }
                            break;
                    }
                }
            }
        }
    }
}
