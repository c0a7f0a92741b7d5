/*
 * A tab button that shows a label and swaps between a normal and a pressed sprite, and sends
 * clicks to its owning list.
 */
using UnityEngine;

public class TabImageButton : MonoBehaviour
{
	public delegate void TabImageButtonClickHandler (TabButtonVO vo, TabImageButton button);
	
	public TabImageButtonClickHandler clickTabHandler;
	public UISprite target;
	public UILabel buttonLabel;
	public TabButtonVO tabVO;

	public virtual void SetData (TabButtonVO vo)
	{
		tabVO = vo;
		buttonLabel.text = vo.label;
	}

	public void SetPress ()
	{
		// Passes this button with its data, so the list can change the selection.
		clickTabHandler (tabVO, this);
	}

	public void SetPressSkin ()
	{
		target.spriteName = tabVO.pressSkin;
		target.MakePixelPerfect ();
	}

	public void SetNormalSkin ()
	{
		target.spriteName = tabVO.normalSkin;
		target.MakePixelPerfect ();


	}

}
