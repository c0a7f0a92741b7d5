/*
 * Shows one general in a merge slot, or an empty placeholder. UpdateData fills the icon, the
 * quality-coloured name, the level and the merge count, and swaps between the selected and
 * unselected groups. Clicks are forwarded to ClickHandler with the slot as the sender.
 */
using UnityEngine;
using System;

/**
 * 合将槽
 */
public class MergeGeneralSlot : MonoBehaviour
{
	public LoadTexture generalIcon;						//武将icon
	public UILabel generalName;
    public UILabel generalLevel;
    public GameObject generalLevelRoot;
    public UILabel generalTime;
    public GameObject generalTimeRoot;
    public TweenAlpha tweenAlpha;
    public GameObject selectGroup;
    public GameObject unSelectGroup;

    public EventHandler ClickHandler;

    void Awake()
    {
        // The slot starts as empty until UpdateData receives a general.
        selectGroup.gameObject.SetActive(false);
        unSelectGroup.gameObject.SetActive(true);
    }

    /**
     * 更新数据
     * @param general  武将信息
     */
    public void UpdateData(GeneralVO general, int quality = -1)
    {
        if (general != null)
        {
            generalIcon.spriteName = general.image;
            generalName.text = general.name;

            // Only a quality above 0 overrides the general's own quality, so the default -1, and
            // 0, fall back to general.quality.
            if (quality > 0)
            {
                generalName.color = GeneralConsts.GetGeneralNameColor(quality);
                generalName.effectColor = GeneralConsts.GetGeneralNameOutlineColor(quality);
            }
            else
            {
                generalName.color = GeneralConsts.GetGeneralNameColor(general.quality);
                generalName.effectColor = GeneralConsts.GetGeneralNameOutlineColor(general.quality);
            }

            generalLevel.text = general.level.ToString();
            // The level and merge-count badges are hidden when their value is 0.
            generalLevelRoot.SetActive(general.level != 0);

            generalTime.text = general.merged_times.ToString();
            generalTimeRoot.SetActive(general.merged_times != 0);

            selectGroup.gameObject.SetActive(true);
            unSelectGroup.gameObject.SetActive(false);
        }
        else
        {
            // With no general, the icon falls back to the default texture's name, or to an empty
            // string when there is none.
            generalIcon.spriteName = generalIcon.defaultTexture != null ? generalIcon.defaultTexture.name : string.Empty;
            generalName.text = string.Empty;
            generalLevel.text = string.Empty;
            generalTime.text = string.Empty;

            selectGroup.gameObject.SetActive(false);
            unSelectGroup.gameObject.SetActive(true);
        }
    }
	
	void OnClick()
	{
		if(ClickHandler != null)
		{
            ClickHandler(this, EventArgs.Empty);
		}
	}
}
