/*
 * Shows one dragon in the cover table: UpdateData takes a Vo, starts the portrait and selection
 * border loads and sets the level, while Highlight, called on select and deselect, stores the
 * selection in that same Vo and toggles the border and gray shading. Unavailable dragons are drawn
 * in gray with the in-training label shown.
 */
using System;
using UnityEngine;

public class DragonQuestDialogItem : CoverItem
{
    public class Vo
    {
        public string dragon;
        public bool available;
        public bool selected;
        public int level;
    }

    public UITexture texture;
    public UITexture border;
    public GameObject lvl;
    public UILabel lblLevel;
    public UILabel lblInTraining;
    public DragonQuestDialogItem.Vo vo;

    /// <summary>
    /// The loaders' callbacks read the vo field when the texture arrives, so a later UpdateData
    /// call changes what they apply. The portrait path uses the lowercased dragon name; for example
    /// Fire gives UITextures/dragon_quest/dragon_quest_fire.
    /// </summary>
    public override void UpdateData(object data)
    {
        base.UpdateData(data);
        vo = data as DragonQuestDialogItem.Vo;
       
        if (vo != null)
        {
            AssetManager.Instance.LoadTexture("UITextures/dragon_quest/dragon_quest_" + vo.dragon.ToLower(), (Texture2D tex) =>
            {
                if (tex)
                {
                    texture.shader = vo.available ? Shader.Find("Unlit/Transparent Colored") : Shader.Find("Unlit/Transparent Colored (Gray)");
                    texture.mainTexture = tex;
                }
            }, this.texture, string.Empty);

            AssetManager.Instance.LoadTexture("dragon_quest_selected", (Texture2D tex) =>
            {
                if (tex)
                {
                    border.enabled = vo.selected;
                    border.mainTexture = tex;
                }
            }, this.border, "UITextures/dragon_quest/dragon_quest_selected");

            if(lblInTraining != null)
            {
                lblInTraining.text = PrivetorUtilities.DI18n.T("buildings.dragon-quest-entrance.trainning");
            }
            
            // The level badge shows only for level 1 or more, though the number is written either
            // way.
            lvl.SetActive(vo.level >= 1);
            SetLevel(vo.level);

        }
    }
    public void Gray(bool gray)
    {
        texture.shader = gray ? Shader.Find("Unlit/Transparent Colored (Gray)") : Shader.Find("Unlit/Transparent Colored");
    }
	
	/// <summary>
	/// Writing selected back into vo keeps a border load that finishes later in step with the
	/// highlight.
	/// </summary>
	public void Highlight( bool enabled )
	{
        vo.selected = enabled;
		this.border.enabled = enabled;
        if (lblInTraining != null)
            lblInTraining.gameObject.SetActive(!vo.available);
        Gray(!vo.available);
    }

    public void SetLevel(int level)
    {
        if (lblLevel != null)
            lblLevel.text = level.ToString();
    }
}
