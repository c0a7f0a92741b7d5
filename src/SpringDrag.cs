/*
 * Makes a dragged panel snap to one of two heights when released and records the result in the
 * container's IsOpen flag.
 */
using UnityEngine;
using System.Collections;

public class SpringDrag : MonoBehaviour
{
	public TroopUpgradeDetailContainer container;

	public const float DRAG_MIN_HEIGHT = -35;
	
	bool isDragging;

	/// <summary>
	/// Acts only on a release that follows a drag: above 130 local units it snaps open to 260 minus
	/// the footer offset, otherwise it drops to DRAG_MIN_HEIGHT.
	/// </summary>
	public void OnPress(bool pressed)
	{
		if (!pressed && isDragging) {
            container.IsOpen = transform.localPosition.y > 130;
			if (container.IsOpen) {
				MoveTo(gameObject, new Vector3(0,260 - ScreenAdapter.GetFooterOffset(1f),0));
			} else {
				MoveTo(gameObject,new Vector3(0,DRAG_MIN_HEIGHT,0));
			}
			isDragging = false;
		}
	}
	
	public void OnDrag(Vector2 delta)
	{
		isDragging = true;
	}

	/// <summary>
	/// Tweens in local space over half a second with iTween.
	/// </summary>
	void MoveTo(GameObject go, Vector3 target, bool callback = false)
	{
		Hashtable hash = new Hashtable();
		
		hash.Add("position", target);
		hash.Add("time", 0.5f);
		hash.Add("islocal", true);
		if (callback) {
			hash.Add("oncomplete", "OnTweenFinished");
			hash.Add("oncompletetarget", gameObject);
		}
		
		iTween.MoveTo(go, hash);
	}
}
