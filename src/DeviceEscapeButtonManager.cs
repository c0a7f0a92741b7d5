using UnityEngine;
using System;

/// <summary>
/// This class deal with the escape key of device.
/// </summary>
public class DeviceEscapeButtonManager : MonoBehaviour
{
	public bool enableDragonKeepEscape;
	public bool enableGlobalEscape = true;
	
	static private DeviceEscapeButtonManager instance;
	
	public Action GoBack;
	
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		// Escape maps to the device back key, and the action fires once, when the key is released.
		if (Input.GetKeyUp(KeyCode.Escape)) {
			if (GoBack != null) {
				GoBack();
			}
		}
	}
	
	/// <summary>
	/// Create this instance.
	/// </summary>
	public static DeviceEscapeButtonManager Create()
	{
		// Reuses an existing manager in the scene; only a newly made one is kept across scene
		// loads.
		instance = FindObjectOfType<DeviceEscapeButtonManager>();
		
		//if null
		if (instance == null) {
			instance = new GameObject("DeviceEscapeButtonManager").AddComponent<DeviceEscapeButtonManager>();
			DontDestroyOnLoad(instance.gameObject);
		}
		
		return instance;
	}
	
	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value> 
	///  The instance.
	/// </value>
	public static DeviceEscapeButtonManager Instance
	{
		get { return instance; }
	}

	/// <summary>
	/// Sends "Send" to the first enabled go-back button that is hit on screen.
	/// </summary>
	public bool TriggerGoBackButton()
	{
		GoBackButton btn = null;
		
		GoBackButton[] btns = FindObjectsOfType(typeof(GoBackButton)) as GoBackButton[];
		foreach (GoBackButton temp in btns) {
			if (!temp.enabled) {
				continue;
			}
			
			Transform t = temp.transform;
			Vector3 posUICameraPoint = NGUIMath.CalculateAbsoluteWidgetBounds(t).center;
			
			RaycastHit hit = new RaycastHit();
			// Clear the recorded most recent raycasting information
			UICamera.Raycast(Vector3.zero, out hit);
			// Without a current UI camera the screen point cannot be computed, so the button is
			// passed over.
			if (UICamera.currentCamera != null) {
				posUICameraPoint = UICamera.currentCamera.WorldToScreenPoint(posUICameraPoint);
				
				UICamera.Raycast(posUICameraPoint, out hit);
					
				if (hit.transform == t) {
					btn = temp;
					break;
				}
			}
		}
		
		// check the most suitable
		if (btn != null) {
			// The first enabled, unobscured button found wins; the search order is whatever
			// FindObjectsOfType returns.
			btn.BroadcastMessage("Send", null, SendMessageOptions.DontRequireReceiver);
			return true;
		}
		
		return false;
	}
	
	public void QuitGame()
	{
		Application.Quit();
	}
}
