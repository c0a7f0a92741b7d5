/*
 * Stores on/off switches for position, rotation and scale, plus per-axis step sizes that all
 * default to 0.1, as data editable in the inspector.
 */
using UnityEngine;

public class ModifyTransform : MonoBehaviour {

	
	public bool OpenPosition = false;
	public bool OpenRotation = false;
	public bool OpenScale = false;
	
	
	public float PositionDeltaX = 0.1f;	
	public float PositionDeltaY = 0.1f;
	public float PositionDeltaZ = 0.1f;
	public float RotationDeltaX = 0.1f;
	public float RotationDeltaY = 0.1f;
	public float RotationDeltaZ = 0.1f;
	public float ScaleDeltaX = 0.1f;
	public float ScaleDeltaY = 0.1f;
	public float ScaleDeltaZ = 0.1f;
}
