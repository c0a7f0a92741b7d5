/*
 * Lays out the world boss screen header for a given width: the ruby button is right-aligned, and
 * the city button and title keep their design x positions scaled to that width.
 */
using UnityEngine;

public class WorldBossHeader : MonoBehaviour {
	
	public BuyRubiesButton btnBuyRubies;
	
	public GameObject btnCity;
	public UILabel title;
	
	public string Title
	{
		set
		{
			title.text = value;
		}
	}
	
	public void Layout(float width, float height)
	{
		GameObject btn = btnBuyRubies.GetComponent<UIImageButton>().target.gameObject;
		// The button target's x scale serves as its width.
		float wButton = btn.transform.localScale.x;
		float left = width - wButton;
		btnBuyRubies.gameObject.transform.localPosition = new Vector3(left, 0, 0);
		
		float uiRootScaledWidth = NGUITools.FindInParents<UIRoot>(gameObject).manualWidth;
		GameObject[] gos = new GameObject[] {
			btnCity,
			title.gameObject
		};
		float[] xValues = new float[]{0, 280};
		
		for(int i = 0; i < gos.Length ; i++)
		{
			Vector3 pos = gos[i].transform.localPosition;
			// Multiplies the design x over manualWidth by the actual width; e.g. 280 with
			// manualWidth 640 at width 960 gives 420.
			pos.x = xValues[i]/uiRootScaledWidth * width;
			gos[i].transform.localPosition = pos;
		}
	}
}
