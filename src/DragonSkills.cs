/*
 * A MonoBehaviour groups a dragon's common, PvP and battle skill panels. Awake finds or adds the
 * common and PvP components on named child objects, while the battle panel must already be
 * assigned. Show stores the dragon type, builds four slot objects over the common panel, refreshes
 * it, and activates exactly one of the PvP or battle panels according to the NEW_DRAGON_SKILL
 * flag. It then counts the active slots. UpdateSkills and UpdateBattleSkills rely on the
 * dragonType that Show stored.
 */
using UnityEngine;
using System.Collections.Generic;
using PrivetorUtilities;

public class DragonSkills : MonoBehaviour
{
    #region delegate

    public delegate void OnClickUpgradeSkillHandle();

    #endregion
    #region property
    public DragonCommonSkills dragonCommonSkills;
    public DragonPVPSkills dragonPVPSkills;
    public DragonBattleSkills dragonBattleSkills;
    /// <summary>
    /// Called by UpgradeSkill, and only when it has been set.
    /// </summary>
    public OnClickUpgradeSkillHandle onClickUpgradeSkillHandle;
    private int nUsedSkill;
    public string dragonType;
    public bool isShow = false;

    /// <summary>
    /// Null until Show runs; UpdateBuffProgress returns early while it is null.
    /// </summary>
    private List<ADragonSkillSlot> skillSlots;
    /// <summary>
    /// Holds how many slots returned true from Update during the last UpdateBuffProgress pass.
    /// </summary>
    private int UsedSkill {
        get {
            return this.nUsedSkill;
        }
        set {
            this.nUsedSkill = value;
        }
    }
    #endregion

    #region MonoBehaviour
    public void Awake () {
        InitDragonSkills ();
    }
    #endregion

    /// <summary>
    /// Fills only the references that are still null, looking for children named "CommonSkill" and
    /// "PVPSkill" and adding the component when it is missing. dragonBattleSkills is never resolved
    /// here.
    /// </summary>
    public void InitDragonSkills(){
        if (this.dragonCommonSkills == null) {
            GameObject tempObj = this.gameObject.transform.FindChild("CommonSkill").gameObject;
            if (tempObj == null) {
                Debuger.LogError ("CommonSkill NOT find");
            }
            if (tempObj.GetComponent<DragonCommonSkills> () == null) {
                tempObj.AddComponent<DragonCommonSkills> ();
            }
            this.dragonCommonSkills = tempObj.GetComponent<DragonCommonSkills> ();
        }
        if (this.dragonPVPSkills == null) {
            GameObject tempObj = this.gameObject.transform.FindChild("PVPSkill").gameObject;
            if (tempObj == null) {
                Debuger.LogError ("pvpSkill NOT find");
            }
            if (tempObj.GetComponent<DragonPVPSkills> () == null) {
                tempObj.AddComponent<DragonPVPSkills> ();
            }
            this.dragonPVPSkills = tempObj.GetComponent<DragonPVPSkills> ();
        }
    }

    #region update
    public void Show(string dragonType){
        isShow = true;
        this.dragonType = dragonType;
        skillSlots = new List<ADragonSkillSlot>();
        // Slots 0 to 3 all sit on the common panel. The two buff slots carry the keys
        // "dragon_attack" and "dragon_defense", and the other two are given an empty string.
        skillSlots.Add(new DragonSkillSlotBuff(dragonCommonSkills, 0, "dragon_attack"));
        skillSlots.Add(new DragonSkillSlotBuff(dragonCommonSkills, 1, "dragon_defense"));
        skillSlots.Add(new DragonSkillTrans(dragonCommonSkills, 2, string.Empty));
        skillSlots.Add(new DragonSkillJob(dragonCommonSkills, 3, string.Empty));
        this.dragonCommonSkills.UpdateSkills (dragonType);
        
        if(ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.NEW_DRAGON_SKILL)){
            dragonPVPSkills.gameObject.SetActive(false);
            dragonBattleSkills.gameObject.SetActive(true);
            UpdateBattleSkills();
        }else{
            dragonPVPSkills.gameObject.SetActive(true);
            dragonBattleSkills.gameObject.SetActive(false);
            dragonPVPSkills.UpdatePVPSkill();
        }
        UpdateBuffProgress();
    }

    public void UpdateSkills(){
        this.dragonCommonSkills.UpdateSkills (dragonType);
    }

    public void UpdatePVPSkill(){
        this.dragonPVPSkills.UpdatePVPSkill ();
    }

    public void UpdateBattleSkills(){
        this.dragonBattleSkills.UpdateSkills (dragonType);
    }

    private void UpgradeSkill(){
        if (onClickUpgradeSkillHandle != null) {
            onClickUpgradeSkillHandle();
        }
    }

    /// <summary>
    /// 更新Buff进度条
    /// </summary>
    public void UpdateBuffProgress()
    {
        // This local shadows the field. It counts the slots whose Update returns true, for example
        // 2 of 4, and stores the count through UsedSkill.
        int nUsedSkill = 0;
        if(skillSlots == null){
            return;
        }
        for (int i = 0; i < skillSlots.Count; i++)
        {
            nUsedSkill +=  skillSlots[i].Update() ? 1 : 0;
        }
        UsedSkill = nUsedSkill;
    }
    #endregion

    #region handle UI event
    /// <summary>
    /// skill详情
    /// </summary>
    private void OnInfo(object target, System.EventArgs args) {
        var defaultDialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        defaultDialogsProxy.OpenDialog("dragonSkillDetail", (args as ListItem.ItemEventArgs).body);
    }
    #endregion
}
