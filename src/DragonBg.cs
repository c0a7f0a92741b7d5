/*
 * Background behind a dragon view. On Awake it lowers the view centre and background by the
 * safe-area inset when the device reports one. LoadBg fetches a texture asynchronously, with a
 * default image as fallback, and OnDisable unloads it.
 */
using UnityEngine;

public class DragonBg : MonoBehaviour {

	public UITexture bg;
	public Transform viewPointCenter;
	public Camera cam;
	public Vector3 stageSize;

	void Awake () {
		stageSize = new Vector3 (1127, 850, 1);

        var originalViewCenterPosY = viewPointCenter.localPosition.y;
        var originalBgPosY = bg.transform.localPosition.y;
		
		// Both Y values are offset from positions read before any change, each lowered by the same
		// adapted inset.
		if (NativeCaller.GetIosSafeAreaInset() != 0f)
        {
            {
				var localPosition = viewPointCenter.localPosition;
				localPosition.y = originalViewCenterPosY - ScreenAdapter.GetAdapterSafeAreaInset();
				viewPointCenter.localPosition = localPosition;
			}
            
			{
				var localPosition = bg.transform.localPosition;
				localPosition.y = originalBgPosY - ScreenAdapter.GetAdapterSafeAreaInset();
				bg.transform.localPosition = localPosition;
			}
        }
	}

	public void LoadBg(string bgImg , string defaultImg ){
		AssetManager.Instance.LoadTexture(bgImg,(tex)=>{
			if( tex ){
				bg.mainTexture = tex;
			}
		},this,defaultImg);
	}

	public bool needInitBg = true;

	void OnEnable(){
	}

	void OnDisable(){
		// Unloads the shown texture and drops the reference, so the UITexture does not keep an
		// unloaded asset.
		if( bg != null && bg.mainTexture != null ){
			Resources.UnloadAsset( bg.mainTexture );
			bg.mainTexture = null;
		}
	}

}
