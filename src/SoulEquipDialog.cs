/*
 * Hosts the four soul circles and a background texture. SetData loads the background, passes the
 * dialog's click callbacks to each circle, and asks circle i to show slots i*6 to i*6+5, which
 * covers slots 0 to 23. UpdateNavigationRedPoint toggles a red dot on the second navigation
 * button, but only after SetNavigation has supplied the navigation.
 */
using UnityEngine;
using PrivetorUtilities;

public class SoulEquipDialog : MonoBehaviour
{
	public System.Collections.Generic.List<SoulEquipCircle> soulCircles;
	public UITexture                                        bg;
	
	public System.Action<int> onClickCircleCenter;
	public System.Action<int> onClickSlotItem;
	public System.Action      onClickHelpBtn;
	
	private ButtonsListNavigation navigation;
	
	private void SetLoadTextureBg()
	{
		// The callback can run after the load finishes. Both checks use Unity's destroyed-object
		// test, so a late load onto a destroyed widget does nothing.
		AssetManager.Instance.LoadTexture("basilica_bg", 
			       delegate(Texture2D tex) {
			if(tex && bg)
			{
				bg.mainTexture = tex;
			}
		}, bg, string.Empty);
	}
	
	public void SetData()
	{
		SetLoadTextureBg();
		for (int i = 0; i < 4; i++)
		{
			// Callbacks are assigned before SetCircleData because SetSlot copies onClickSlotItem
			// into each slot during that call.
			soulCircles [i].onClickCircleCenter = onClickCircleCenter;
			soulCircles [i].onClickSlotItem     = onClickSlotItem;
			soulCircles [i].SetCircleData (i * 6);
		}
	}
	
	public void SetNavigation(ButtonsListNavigation navigation)
	{
		this.navigation = navigation;
	}
	
	public void UpdateNavigationRedPoint(bool bShow)
	{
		// Without a navigation set, the red point cannot be updated, so the call returns silently.
		if (navigation == null)
		{
			return;
		}
		UICheckbox btn      = navigation.GetButtonAt(1);

		Transform routPoint = btn.transform.FindChild("redpoint");	
		routPoint.gameObject.SetActive(bShow);

		Transform check     = btn.transform.FindChild("Checkmark");
		routPoint.localScale = new Vector3(20f, 20f, 1f);
		// Uses the checkmark's x scale as its width and sets the red point 22 units inside it.
		routPoint.localPosition = new Vector3(check.localScale.x - 22, routPoint.localPosition.y, routPoint.localPosition.z);
	}
	
	private void DisplayDescription()
	{
		if (onClickHelpBtn != null)
		{
			onClickHelpBtn ();
		}
	}
	
	[ContextMenu ("ResetCircles")]
	public void ResetCircles ()
	{
		soulCircles [0].transform.localPosition = new Vector3 (206.0f, -249.0f, -2.0f);
		soulCircles [1].transform.localPosition = new Vector3 (430.0f, -536.0f, -2.0f);
		soulCircles [2].transform.localPosition = new Vector3 (206.0f, -825.0f, -2.0f);
		soulCircles [3].transform.localPosition = new Vector3 (430f, -1115f, -2.0f);
		
	}
}
