/*
 * Asks the native layer for the Google Play advertising info once, on the first frame this
 * component updates, then reads and logs the advertising id.
 */
using UnityEngine;

public class GoogleAdvertisingID : MonoBehaviour {

        bool isGetGoogleplayAdvertisingInfo;

	void Update ()
    {
	    // Update runs every frame. This flag limits the native calls to the first frame, and there
	    // is no retry if the id comes back empty.
	    if(isGetGoogleplayAdvertisingInfo)
	        return;

        NativeCaller.GetGoogleplayAdvertisingInfo();
        string googleplayAdvertisingId = NativeCaller.GetGoogleplayAdvertisingId();
        Debuger.LogError("-----GoogleplayAdvertisingId: " + googleplayAdvertisingId);
        isGetGoogleplayAdvertisingInfo = true;
	}
}
