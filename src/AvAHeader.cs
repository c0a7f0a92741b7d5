/*
 * Lays out and feeds a header bar. Layout right-aligns the rubies button, rescales four controls'
 * creation-time x positions from the root's design width to the given width, and centers the
 * timer's parent. The coordinate properties read the input fields and also rewrite them.
 * UpdateCountdownTimeString shows the remaining cooldown.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class AvAHeader : MonoBehaviour
{
	public UIImageButton btnReturnCity;
	public UIImageButton btnMsg;
	public UIImageButton btnGreatWonder;
	public GameObject SearchPanel;
	public UIImageButton btnSearch;
	public BuyRubiesButton btnBuyRubies;
	
	public UILabel lblX;
	public UILabel lblY;
	public UIInput inputX;
	public UIInput inputY;

    public UITexture fogtop;

    public UITexture fogbottom;

    public UILabel time;

    public int xCoord
    {
        get
        { 
			int result = 0;
			// Unparseable text yields 0, and the field is rewritten with the parsed number, so
			// reading the property normalizes the input: "007" becomes "7".
			int.TryParse(inputX.text, out result);
			inputX.text = string.Concat(result, string.Empty);
            return result;
        }
    }

    public int yCoord
    {
        get
        {
			int result = 0;
			int.TryParse(inputY.text, out result);
			inputY.text = string.Concat(result, string.Empty);
            return result;
        }
    }
	
	public void Layout(float width, float height)
	{
		float w = btnBuyRubies.GetComponent<UIImageButton>().target.gameObject.transform.localScale.x;
		// Puts the button's origin one target-width in from the right edge.
		btnBuyRubies.gameObject.transform.localPosition = new Vector3(width - w, 0, 0);
		
		
		float vo = NGUITools.FindInParents<UIRoot>(gameObject).manualWidth;
		GameObject[] gos = {btnReturnCity.gameObject, btnMsg.gameObject, btnGreatWonder.gameObject, SearchPanel};

		// Entries must stay in the same order as gos.
		float[] r = {32, 97, 162, 366}; //r is the x position value when created
		
		int i = 0;
		foreach (GameObject go in gos)
		{
			Vector3 pos = go.transform.localPosition;
			// Proportional scaling, e.g. with manualWidth 960 and width 1280, 97 becomes
			// 97/960*1280 ≈ 129.3.
			pos.x = r[i]/vo*width;
			go.transform.localPosition = pos;
	
			i++;
			
			
		}
		
		// Center the timer
		Vector3 p = time.gameObject.transform.parent.localPosition;
		p.x = width / 2;
		time.gameObject.transform.parent.localPosition = p;
	}
	
	
	void Start()
	{
	}
	
	void Update()
	{
	}
	
	public void UpdateCountdownTimeString()
	{
		// Shows one second less than the cooldown, clamped so it never goes below zero.
		time.text = StringFormatter.FormatTime8(Mathf.Max(0, AvAProxy.Instance.NextKeyTimeCD() - 1), 2);
	}
}
