/*
 * Moves a cursor object to follow the mouse every frame and lets other code swap the graphic shown
 * as the cursor. The most recently awakened instance is kept in a static field, so the static
 * SetCursor, ClearCursor and the getters dereference it and need one live instance.
 */
using UnityEngine;

public class KbUICursor : MonoBehaviour
{
	public Camera	uiCamera;
	public GameObject m_cursorRoot;
	private Transform mTrans;
	private static KbUICursor mInstance = null;
	public static float SCursorZ;
	
	
	void Awake ()
	{
		mInstance = this;
	}
	
	void OnDestroy ()
	{
		mInstance = null;
	}
	
	void Start ()
	{
		mTrans = transform;
		if (uiCamera == null)
		{
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		}
	}
	
	void Update ()
	{	
		//get mouse position.
		Vector3 pos = Input.mousePosition;
		if (uiCamera != null)
		{
			// With a camera, the mouse pixel position becomes 0..1 viewport coordinates, clamped
			// to keep the cursor on screen (x 480 on a 960-wide screen gives 0.5), and is then
			// mapped into world space.
			pos.x = Mathf.Clamp01 (pos.x / Screen.width);
			pos.y = Mathf.Clamp01 (pos.y / Screen.height);
			mTrans.position = uiCamera.ViewportToWorldPoint(pos);
			if (uiCamera.isOrthoGraphic)
			{
				mTrans.localPosition = NGUIMath.ApplyHalfPixelOffset(mTrans.localPosition, mTrans.localScale);
			}
		}
		else
		{
			// mouse position.
			pos.x -= Screen.width * 0.5f;
			pos.y -= Screen.height * 0.5f;
			mTrans.localPosition =NGUIMath.ApplyHalfPixelOffset(pos, mTrans.localScale);
		}
		
		// adjust z to be visiable
		mTrans.localPosition = new Vector3 (mTrans.localPosition.x, mTrans.localPosition.y, -100);
	}

	/// <summary>
	/// Set the cursor. this will clear all cursor dialogs, then add the new cursor.
	/// </summary>
	public static void SetCursor (GameObject go)
	{
		ClearCursor ();
		if (go != null)
		{
			// The scale is captured before reparenting because assigning parent keeps the world
			// scale, which would change the local scale; z is forced to 1.
			Vector3 scale = new Vector3 (go.transform.localScale.x,go.transform.localScale.y,1);
			go.transform.parent = mInstance.m_cursorRoot.transform;
			// SCursorZ sets the depth of the new cursor graphic under the root.
			go.transform.localPosition = new Vector3 (0, 0, SCursorZ);
			go.transform.localScale = scale;
		}
	}

	/// <summary>
	/// Clears the cursor.
	/// </summary>
	public static void ClearCursor ()
	{
		Transform trans = mInstance.m_cursorRoot.transform;
		
		int count = trans.childCount;
		for (int i = 0; i < count; ++i)
		{
			Transform child = trans.GetChild (i);
			Destroy (child.gameObject);
		}
	}
	
	static public GameObject GetCursorRoot ()
	{
		return mInstance.m_cursorRoot;
	}
	
	static public Transform GetTransform()
	{
		return mInstance.mTrans;
	}
	
}
