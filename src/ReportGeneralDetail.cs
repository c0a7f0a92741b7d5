/*
 * Fills a foldable report panel for one general with a head row, the icon and quality-coloured
 * name, and one row per unlocked skill. When assistants are enabled, it also adds a label and
 * skill rows for each assistant. Assistant stats are scaled by quality and summed. Up to four
 * attribute rows are then filled through the ProcAttr handler, with shown rows packed from slot 0.
 * SetFold flips the fold arrow and resizes the background to the clip height.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using UnityEngine;

public class ReportGeneralDetail : ReportClipTable
{
    /// <summary>
    /// Carries one attribute row: its title, icon sprite name, base value, summed assistant bonus,
    /// and whether both values print as percentages after division by 10000.
    /// </summary>
    public class ProcAttrEventArgs : EventArgs
    {
        public string title;
        public string ico;
        public int val;
        public float assistantAttr;
        public bool isboost = false; 

        public ProcAttrEventArgs(string title, string ico, int val,float assistantAttr,bool isboost)
        {
            this.title = title;
            this.ico = ico;
            this.val = val;
            this.assistantAttr = assistantAttr;
            this.isboost = isboost;
        }
    }

    /// <summary>
    /// sprAttrs and lblAttrs must each hold at least this many entries.
    /// </summary>
    public const int AttrsCount = 4;

    public GameObject head;

    public GeneralIcon generalIcon;

    public UILabel lblName;
    public UISprite[] sprAttrs;

    public UILabel[] lblAttrs;

    public UISprite bg;

    /// <summary>
    /// Extra height added below each skill or assistant row.
    /// </summary>
    public int offset = 10;

    public UIButton btnGeneralFold;

    public GameObject sklTemplate;
    public GameObject assistantTemplate;

    /// <summary>
    /// Running assistant bonuses; SetData adds to them and never resets them.
    /// </summary>
    private float assistantLife = 0;
    private float assistantAttack = 0;
    private float assistantDefense = 0;
    private float assistantLeadership = 0;
    private EventHandler<ProcAttrEventArgs> ProcAttr;
    /// <summary>
    /// Skill multiplier of the latest assistant whose quality was 3 or 4; it starts at 1.0.
    /// </summary>
    private float multiple = 1.0f;

    public void SetData(GeneralVO general)
    {
        Add(head);

        generalIcon.SetData(general, GeneralIcon.Type.Icon, true);

        lblName.text = general.name;
        lblName.color = GeneralConsts.GetQualityColor(general.quality);

        // Every attribute slot starts hidden, and ProcAttr re-enables only the slots it fills.
        for (int i = 0; i < AttrsCount; i++)
        {
            sprAttrs[i].gameObject.SetActive(false);
            lblAttrs[i].gameObject.SetActive(false);
        }


        // Instantiate copies the active state, so the templates are active while they are cloned
        // and the clones start visible. The templates are hidden again at the end.
        sklTemplate.SetActive(true);
        assistantTemplate.SetActive(true);
        for (int i = 0; i < general.skills.Count; i++)
        {
            // The general's own skills show at full strength once its level reaches each skill's
            // unlock level.
            if (general.level >= general.skills[i].unlockLevel)
            {
                CreateSkill(general.skills[i],1.0f);
            }
        }

        if (GeneralProxy.Instance.IsAssistantSwitch && general.assistant_list != null)
        {
            foreach (var list in general.assistant_list)
            {
                var assistantVO = new GeneralVO();

                assistantVO.LoadFromJson(list);

                GeneralManifestProxy.Instance.ConfigureTemplate(assistantVO);

                CreateAssistantLabel(assistantVO.name,assistantVO.quality);

                // A quality 3 assistant adds a fifth of its stats and a quality 4 assistant adds
                // half, so a quality 4 assistant with attack 200 adds 100. Any other quality adds
                // nothing and reuses the previous multiple for its skills.
                if (assistantVO.quality == 3)
                {
                    multiple = 0.2f;

                    assistantLife += assistantVO.life * multiple;
                    assistantAttack += assistantVO.attack * multiple;
                    assistantDefense += assistantVO.defense * multiple;
                    assistantLeadership += assistantVO.leadership * multiple;
                }
                else if (assistantVO.quality == 4)
                {
                    multiple = 0.5f;

                    assistantLife += assistantVO.life * multiple;
                    assistantAttack += assistantVO.attack * multiple;
                    assistantDefense += assistantVO.defense * multiple;
                    assistantLeadership += assistantVO.leadership * multiple;
                }

                for (int i = 0; i < assistantVO.skills.Count; i++)
                {
                    // Every assistant skill gets its template looked up by id, whether or not it
                    // is unlocked.
                    assistantVO.skills[i].template = GeneralManifestProxy.Instance.GetSkillTemplateById(assistantVO.skills[i].id);
                     
                    if (assistantVO.level >= assistantVO.skills[i].unlockLevel)
                    {

                        CreateSkill(assistantVO.skills[i], multiple);
                    }
                }
            }
        }

        // The handler captures this index and advances it only when it shows a row, so rows fill
        // consecutive slots. With life 0 and attack 500, attack lands in slot 0.
        int attrIdx = 0;

        ProcAttr = new EventHandler<ProcAttrEventArgs>((sender, e) =>
        {
            if (e.val > 0 || e.assistantAttr > 0)
            {
                sprAttrs[attrIdx].gameObject.SetActive(true);
                lblAttrs[attrIdx].gameObject.SetActive(true);
                
                sprAttrs[attrIdx].spriteName = e.ico;
                // Boost values are divided by 10000, so 1500 becomes 0.15 and prints as 15.0%
                // under P1. When assistants are present, the bonus follows inside an NGUI colour
                // tag, and non-boost bonuses are truncated to int before formatting.
                if (GeneralProxy.Instance.IsAssistantSwitch && general.assistant_list != null && general.assistant_list.Count > 0)
                    lblAttrs[attrIdx].text = e.title + ": " + (e.isboost ? "+" + ((float)(e.val) / 10000f).ToString("P1") + "     [006400](+" + ((float)(e.assistantAttr) / 10000f).ToString("P1") + ")[-]": Utils.FormattedNumber(e.val) + "     [006400](+" + Utils.FormattedNumber((int)e.assistantAttr) + ")[-]");
                else
                    lblAttrs[attrIdx].text = e.title + ": " + (e.isboost ? "+" + ((float)(e.val) / 10000f).ToString("P1") : Utils.FormattedNumber(e.val));

                attrIdx++;
            }
        });

        // The order of these calls sets the slot order; only leadership prints as a plain number.
        ProcAttr(this, new ProcAttrEventArgs(DI18n.T("common.life"), "life", general.life, assistantLife,true));
        ProcAttr(this, new ProcAttrEventArgs(DI18n.T("common.attack"), "melee_attack", general.attack, assistantAttack,true));
        ProcAttr(this, new ProcAttrEventArgs(DI18n.T("common.defense"), "defense", general.defense, assistantDefense,true));
        ProcAttr(this, new ProcAttrEventArgs(DI18n.T("dialogs.general.com.leadership"), "speed", general.leadership, assistantLeadership,false));

        sklTemplate.SetActive(false);
        assistantTemplate.SetActive(false);
    }

    void CreateSkill(GeneralVO.GeneralSkill skill,float multiple)
    {
        // Setting the parent keeps the world transform, so the local scale is reset to one
        // afterward.
        GameObject skillObject = UnityEngine.Object.Instantiate(sklTemplate) as GameObject;
        skillObject.transform.parent = this.transform;

        skillObject.transform.localScale = Vector3.one;
        skillObject.transform.Find("sprSkill").GetComponent<UISprite>().spriteName = skill.icon;
        var lblSkill = skillObject.transform.Find("lblSkill").GetComponent<UILabel>();

        // The sign comes from the unscaled boost, and the value described is the boost times the
        // multiplier passed in.
        lblSkill.text = skill.name + (skill.boost >= 0 ? "+" : "-") + SkillDetails.GetSkillValueDesc(skill.boost * multiple);

        ReportLayout layout = skillObject.GetComponent<ReportLayout>();

        // Row height is the label's scaled height minus its local y plus offset. For example, a
        // label 40 high at y -10 with offset 10 gives 60.
        layout.height = lblSkill.relativeSize.y * lblSkill.transform.localScale.y - lblSkill.transform.localPosition.y + offset;
        

        Add(skillObject, true);
    }

    void CreateAssistantLabel(string name,int quality)
    {
        var assistant = UnityEngine.Object.Instantiate(assistantTemplate) as GameObject;

        assistant.transform.parent = this.transform;
        assistant.transform.localScale = Vector3.one;
        var lblAssistant = assistant.transform.Find("Assistantlbl").GetComponent<UILabel>();
        var dic = new Dictionary<string, object>(); ;
        dic.Add("general", name);
        lblAssistant.text = DI18n.T("battlereport.assistant.title", dic);
        // Quality 4 and quality 3 get fixed colours; any other quality keeps the template's
        // colour.
        if (quality == 4)
        {
            lblAssistant.color = new Color(0.91f, 0.412f, 0.143f, 1f);
        }
        else if (quality == 3)
        {
            lblAssistant.color = new Color(0.237f, 0.07f, 0.71f, 1f);
        }

        var layout = assistant.GetComponent<ReportLayout>();
        layout.height = lblAssistant.relativeSize.y * lblAssistant.transform.localScale.y - lblAssistant.transform.localPosition.y + offset;
        Add(assistant, true);
    }


    void ScaleBg(float clipHeight)
    {
        Vector3 newScale = bg.transform.localScale;
        newScale.y = clipHeight;
        bg.transform.localScale = newScale;
    }

    /// <summary>
    /// Hands the inherited SetFold a callback that keeps the magnitude of the fold button target's
    /// y scale but sets its sign: positive when folded, negative when open. The callback then sizes
    /// the background to ClipHeight.
    /// </summary>
    public void SetFold(bool isfold)
    {
        SetFold(isfold, () =>
        {
            Vector3 newScale = btnGeneralFold.tweenTarget.transform.localScale;
            float height = Mathf.Abs(newScale.y);
            newScale.y = isfold ? height : -height;
            btnGeneralFold.tweenTarget.transform.localScale = newScale;
            ScaleBg(ClipHeight);
        });
    }

    public void SwapFold()
    {
        // Toggles using the inherited fold state.
        SetFold(!fold);
    }
}
