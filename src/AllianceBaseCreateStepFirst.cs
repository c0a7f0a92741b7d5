/*
 * Shows a position and description with a create button whose visibility and enabled state follow
 * the player's alliance membership and role. Button presses go to two optional callbacks that the
 * owner sets.
 */
using System;
using UnityEngine;

public class AllianceBaseCreateStepFirst : MonoBehaviour 
{
	public UILabel labelPos;
	public UILabel labelDesc;
	public UIImageButton btnCreate;

	public Action OnGoToStepSecond;
    public Action OnGoToBookMark;

	public void SetContent(string pos, string desc)
	{
		labelPos.text = pos;
		labelDesc.text = desc;

		// Without an alliance the button is hidden. Otherwise it is shown, but it can only be
		// clicked when alliance_role equals "overlord".
		if (PlayerProxy.Instance.PlayerVO.alliance == null)
		{
			btnCreate.gameObject.SetActive(false);
		}
		else
		{
			btnCreate.gameObject.SetActive(true);
			btnCreate.isEnabled = PlayerProxy.Instance.PlayerVO.alliance_role == "overlord";
		}
	}

    public void GoToBookMark()
    {
        if (OnGoToBookMark != null)
        {
            OnGoToBookMark();
        }
    }

	public void CreateAllianceBase()
	{
		if (OnGoToStepSecond != null)
		{
			OnGoToStepSecond();
		} 
	}
}
