/*
 * A map header that reads requested coordinates from two input fields and spreads its buttons and
 * fog strips across the screen width.
 */
using UnityEngine;

public class MapHeader : MonoBehaviour
{
	public UIImageButton btnBookmark;			// 书签
	public UIImageButton btnReturnCity;			// 返回城堡
	public GameObject btnShowLevel;			// 显示层次
    public GameObject SearchPanel;
	
	public UIImageButton btnSearch;				//搜索
	
	public GameObject LoadingFlag;			// 地图读取中显示的动画
	public UILabel lblX;
	public UILabel lblY;
	public UIInput inputX;
	public UIInput inputY;
	public UITexture fogtop;
	public UITexture fogbottom;
	
	// 请求的 X 坐标
	public int xCoord
	{
		get
		{
			int result = 0;
			// Text that fails to parse yields 0, and the field is rewritten with the parsed value,
			// e.g. "12a" becomes "0".
			int.TryParse(inputX.text, out result);
			inputX.text = result + "";
			return result;
		}
	}

	// 请求的Y坐标
	public int yCoord
	{
		get
		{
			int result = 0;
			int.TryParse(inputY.text, out result);
			inputY.text = result + "";
			return result;
		}
	}
	
	public void Layout(float width, float height)
	{

		float uiWidth = NGUITools.FindInParents<UIRoot>(gameObject).manualWidth;
		
		GameObject[] objs = new GameObject[]{
				btnBookmark.gameObject,
				btnReturnCity.gameObject,
				btnShowLevel,
                SearchPanel
		};
		
		// These are design x positions for objs, in the same order, scaled by width over the
		// UIRoot manual width, e.g. 136.4 at width 2048 with manual width 1024 gives 272.8.
		float[] oriX = new float[] { 136.4f, 42.3f, 230f, 452.9f };

		int index = 0;
		foreach (var obj in objs)
		{
			Vector3 pos = obj.transform.localPosition;
			pos.x = oriX[index] / uiWidth * width;
			obj.transform.localPosition = pos;
			++index;
		}
		
		Vector3 scale = fogtop.transform.localScale;
		scale.x = width;
		fogtop.transform.localScale = scale;
		
		scale = fogbottom.transform.localScale;
		scale.x = width;
		fogbottom.transform.localScale = scale;
		
		Vector3 p = fogbottom.transform.localPosition;
		// Places the bottom fog by the given height, e.g. height 768 puts it at y -668.
		p.y = -(height - 100);
		fogbottom.transform.localPosition = p;
			
	}
	
	void Start()
	{
	}

	void Update()
	{
	}
}
