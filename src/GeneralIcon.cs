/*
 * Fills a general's portrait, name, level and merge count into whichever optional widgets are
 * assigned. When the assistant feature is on, it also colors the assistant dots by each slotted
 * assistant's quality. In report mode the assistants are parsed from the general's assistant_list
 * into a local dictionary; otherwise they are fetched from GeneralProxy by id. Clicks forward the
 * current general to GeneralClickHandler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class GeneralIcon : MonoBehaviour {

	public enum Type
	{
		Icon,
		Image
	}

	public LoadTexture texIcon;
	public UILabel lblName;
	public UILabel lblLevel;
	public UILabel lblMergedTimes;
	public UISprite sprMergedTimesBg;

	public GeneralVO general;

    public Action<GeneralVO> GeneralClickHandler;

    //武将副将功能
    public List<UISprite> AssistantCircleList;
    public GameObject assistantCircle;
    /// <summary>
    /// Rebuilt empty on every SetData call and filled only in report mode, keyed by assistant id.
    /// </summary>
    private Dictionary<int, GeneralVO> ag_list;

    public void SetData(GeneralVO ageneral, Type type = Type.Icon, bool isreport = false)
	{
		this.general = ageneral;   
        ag_list = new Dictionary<int, GeneralVO>();
		// A null general leaves the widgets showing the previous values; only the stored reference
		// and the dictionary are reset.
		if(general==null)
			return;
		
		if(texIcon != null){
            texIcon.spriteName = type == Type.Icon ? general.icon: general.image;
		}
		if(lblName != null){
			lblName.text = general.name;
			lblName.color = GeneralConsts.GetGeneralNameColor(general.quality);
			lblName.effectStyle = global::UILabel.Effect.Outline;
			lblName.effectColor = GeneralConsts.GetGeneralNameOutlineColor(general.quality);
			lblName.effectDistance = UnityEngine.Vector2.one;
		}
		
		if(lblLevel != null){
			lblLevel.text = general.level + string.Empty;
		}
		
		if(lblMergedTimes != null){
			lblMergedTimes.text = general.merged_times + string.Empty;
			lblMergedTimes.gameObject.SetActive(general.merged_times > 0);
		}
		
		if(sprMergedTimesBg != null){
			sprMergedTimesBg.gameObject.SetActive(general.merged_times>0);
		}
        
        // Dots need the global switch on, a general that can take assistants, and an assigned
        // circle; otherwise the circle is hidden.
        if (GeneralProxy.Instance.IsAssistantSwitch && !general.IsNotCapacitateAssistant && assistantCircle != null)
        {
            if (isreport)
            {
                // Report mode shows the circle only above quality 2 but still fills the dots. A
                // duplicate assistant id makes Dictionary.Add throw.
                assistantCircle.SetActive(general.quality > 2);
                foreach (List<List<int>> listAssiatant in general.assistant_list)
                {
                    GeneralVO gn_vo = new GeneralVO();
                    gn_vo.LoadFromJson(listAssiatant);
                    GeneralManifestProxy.Instance.ConfigureTemplate(gn_vo);
                    ag_list.Add(gn_vo.id, gn_vo);
                }
            }
            else
            {
                assistantCircle.SetActive(true);
            }
            //初始化六个点
            for (int i = 0; i < AssistantCircleList.Count; i++)
                AssistantCircleList[i].gameObject.SetActive(false);
            // AssistantCircleList needs at least as many entries as assistantGeneralList.
            for (int i = 0; i < general.assistantGeneralList.Count; i++)
                AssistantCircleList[i].gameObject.SetActive(true);
            //背景配置
            for (int i = 0; i < general.assistantGeneralList.Count; i++)
            {
                // Slot values -1 and 0 draw white. Any other value is an assistant id drawn orange
                // at quality 4 or purple at quality 3, while other qualities, or a failed lookup,
                // keep the dot's previous color. In report mode the id must be in ag_list, or the
                // indexer throws.
                switch (general.assistantGeneralList[i])
                {
                    case -1: //未开启
                    case 0: //开启未配将
                        AssistantCircleList[i].color = new UnityEngine.Color(1, 1 , 1, 1);//白
                        break;
                    default:
                        if (isreport)
                        {
                            if (ag_list[general.assistantGeneralList[i]].quality == 4)
                                AssistantCircleList[i].color = new UnityEngine.Color(0.91f, 0.412f, 0.143f, 1);//橙
                            else if (ag_list[general.assistantGeneralList[i]].quality == 3)
                                AssistantCircleList[i].color = new UnityEngine.Color(0.237f, 0.07f, 0.71f, 1);//紫
                        }
                        else
                        {
                            GeneralVO gvo = GeneralProxy.Instance.GetGeneralById(general.assistantGeneralList[i]);
                            if (gvo != null)
                            {
                                if (gvo.quality == 4)
                                    AssistantCircleList[i].color = new UnityEngine.Color(0.91f, 0.412f, 0.143f, 1);//橙
                                else if (gvo.quality == 3)
                                    AssistantCircleList[i].color = new UnityEngine.Color(0.237f, 0.07f, 0.71f, 1);//紫
                            }
                        }
                        break;
                }
            }
        }
        else if (assistantCircle != null)
            assistantCircle.SetActive(false);
	}
	
	void OnGeneralClicked()
	{
		if (GeneralClickHandler != null && general != null)
		{
			GeneralClickHandler(general);
		}
	}
}
