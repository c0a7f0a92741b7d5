/*
 * Every frame, in the editor as well, sets the UITexture's UV height to its UV width times the
 * object's y/x scale ratio, so the texture is not stretched; a scale of 200 by 100 with UV width 1
 * gives height 0.5.
 */
using UnityEngine;
[ExecuteInEditMode]
public class UITextureUVProcess : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (gameObject.GetComponent<UITexture>() != null &&  gameObject.GetComponent<UITexture>().mainTexture != null)
		{
			UITexture texture = gameObject.GetComponent<UITexture>();
			float RatioUVHeight = (transform.localScale.y/transform.localScale.x)*texture.uvRect.width;
			Rect tmp = texture.uvRect;
			tmp.height = RatioUVHeight;
			texture.uvRect = tmp;
		}
	}
}
