/*
 * Plain data holders for the general-selection screens: a list entry wrapping a GeneralVO with
 * selection state, the options telling the filter dialog which screen opened it, and the filter
 * criteria it returns.
 */
using UnityEngine;
public class UI_GeneralVO
{
    public GeneralVO vo;
    public GeneralVO mainGeneralvo;
    public bool selected;
    public int assigedIndex;
    public int sameSkillsCount;

    public UI_GeneralVO(GeneralVO vo)
    {
        this.vo = vo;
    }
}

public class UI_General_option
{
    public const int multi_max = 6;
    public string source = "";
    public bool multi = false;
    public bool subGeneral = false;
    public int cur_selected_count = 0;
    public GeneralVO mainGeneralvo = null;
    public int skill_type=-1;

}
public class UI_Filter_option
{
    public System.Collections.Generic.List<int> races;
    public System.Collections.Generic.List<int> skills;
    /// <summary>
    /// Null means no rarity sort. GeneralFilterDialog sets true for a downward-flipped arrow and
    /// false otherwise, and never sets both this and time.
    /// </summary>
    public bool? rare=null;
    public bool? time=null;
}
public class UI_filter_wapper
{
    public UI_General_option option;
    public UI_Filter_option filter_option;

    public UI_filter_wapper(UI_General_option option, UI_Filter_option filter_option)
    {
        this.option = option;
        this.filter_option = filter_option;
    }
}
