/*
 * Displays one recruited general as an image icon and hands the optional click callback, possibly
 * null, to that icon.
 */
using UnityEngine;
using PrivetorUtilities;

/**
 * 单抽武将展示
 */
public class RecruitGeneralResultOne : MonoBehaviour {

    public GeneralIcon generalIcon;                   //武将信息

    public void SetData(GeneralVO general, System.Action<GeneralVO> generalClickHandler = null)
    {
        generalIcon.SetData(general, GeneralIcon.Type.Image, false);
        generalIcon.GeneralClickHandler = generalClickHandler;
    }
}
