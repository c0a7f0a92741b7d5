/*
 * Plays a two-step tutorial tween: the arrow moves to local y 300 over one second and hides, then
 * the icon moves to local y 180 over one second and hides before the stored callback runs. iTween
 * reaches each next step by method name, so ArrowPlayOver and IconPlayOver must keep their names.
 */
using UnityEngine;
using System.Collections;

public class DragonFeedFTEAni : MonoBehaviour {
	
	public UISprite arrow;
	public LoadTexture iconProxy;
	
	public void PlayAni(System.Action callBack)
	{
		this.callBack = callBack;
		Hashtable animdic = new Hashtable ();
        animdic.Add ("position", new Vector3(0, 300, -5));
        animdic.Add ("islocal", true);
        animdic.Add ("time", 1f);
        animdic.Add ("oncomplete", "ArrowPlayOver");
        animdic.Add ("oncompletetarget", this.gameObject);
        
        iTween.MoveTo (arrow.gameObject, animdic);
	}
	
	void ArrowPlayOver()
	{
		arrow.gameObject.SetActive(false);
		Hashtable animdic = new Hashtable ();
        animdic.Add ("position", new Vector3(0, 180, -5));
        animdic.Add ("islocal", true);
        animdic.Add ("time", 1f);
        animdic.Add ("oncomplete", "IconPlayOver");
        animdic.Add ("oncompletetarget", this.gameObject);
        
        iTween.MoveTo (iconProxy.gameObject, animdic);
	}
	
	private System.Action callBack;
	void IconPlayOver()
	{
		iconProxy.gameObject.SetActive(false);
		if (callBack != null)
			callBack();
	}
}
