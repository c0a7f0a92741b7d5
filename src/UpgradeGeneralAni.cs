/*
 * Waits until the end of the frame, then notifies PlayerOverHandler, if set, that playback is
 * over.
 */
using UnityEngine;
using System.Collections;

public class UpgradeGeneralAni : MonoBehaviour {
	public System.Action PlayerOverHandler;
	private IEnumerator PlayOver()
	{
		yield return new WaitForEndOfFrame();
		if (PlayerOverHandler != null)
		{
			PlayerOverHandler();
		}
	}
}
