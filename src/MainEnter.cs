/*
 * Entry behaviour for the startup scene: it either bootstraps the main resource or hands off to an
 * existing MainContainer.
 */
using UnityEngine;

public class MainEnter : MonoBehaviour 
{
	private GameObject mainResource;

	void Start () 
	{
		// With no container yet, this is the first start: it caps the frame rate at 30 and loads
		// the main resource.
		if(MainContainer.Instance == null)
		{
			Application.targetFrameRate = 30;
			AssetManager.Instance.LoadMainResource(delegate(Object obj) {
				mainResource = Instantiate (obj) as GameObject;
				// Keeps the instantiated main resource alive across later scene loads.
				DontDestroyOnLoad(mainResource);
			});
		}
		else
		{
			MainContainer.Instance.LoadMainScene ();
		}
	}
}
