/*
 * Pinch-zoom: keeps a scale factor clamped to ScaleMin through ScaleMax and reports every change
 * by sending OnScale to components on the same object. LateUpdate reads two-finger touches only
 * when the UI's last hit is this object or nothing.
 */
using UnityEngine;

public class ScaleGesture : MonoBehaviour {

	public float ScaleMin = 0.5f;
	public float ScaleMax = 2;
	
	private float scale = 1f;

	/// <summary>
	/// The factor multiplies the running scale before clamping. For example, 1.8 times 1.2 is 2.16,
	/// which is clamped to 2.
	/// </summary>
	private void Scale(float acscale){
		this.scale*=acscale;
		this.scale = Mathf.Clamp(scale,ScaleMin,ScaleMax);
		this.gameObject.SendMessage("OnScale",scale,SendMessageOptions.DontRequireReceiver);
	}

	void LateUpdate () {
		// Returns when the last UI hit belongs to another object. A null collider lets the gesture
		// through.
		if(UICamera.lastHit.collider != null && UICamera.lastHit.collider.gameObject != this.gameObject) return ;
		UpdateDevice();
	}

	void UpdateDesktop () {
		if(Input.GetAxis("Mouse ScrollWheel") > 0){
			Scale(1.05f);
		}
		if(Input.GetAxis("Mouse ScrollWheel") < 0){
			Scale(0.95f);
		}
	}

	void UpdateDevice () {
		 if (Input.touchCount > 1)
                {
                  
                        bool bMove = Input.touches[0].phase == TouchPhase.Moved || Input.touches[1].phase == TouchPhase.Moved;
                        if (bMove)
                        {
	
                            Vector2 v2BeganDist0 = Input.touches[0].position; 
                            Vector2 v2LastDist0 = v2BeganDist0;
                            if (Input.touches[0].phase == TouchPhase.Moved)
                            {
                                v2LastDist0 -= Input.touches[0].deltaPosition; 
                            }
				
                            Vector2 v2BeganDist1 = Input.touches[1].position; 
                            Vector2 v2LastDist1 = v2BeganDist1;
                            if (Input.touches[1].phase == TouchPhase.Moved)
                            {
                                v2LastDist1 -= Input.touches[1].deltaPosition; 
                            }

							// The ratio is the current finger spacing over the previous spacing,
							// where the previous positions are rebuilt by subtracting
							// deltaPosition from each moved touch. For example, 200 pixels now
							// against 160 before gives 1.25, a zoom-in.
							float cScale = (v2BeganDist0-v2BeganDist1).magnitude/(v2LastDist0-v2LastDist1).magnitude;
	
							Scale(cScale);

                        }
                }
	}

	/// <summary>
	/// Sets the scale back to 1 without sending OnScale.
	/// </summary>
	public void Reset(){
		this.scale = 1;
	}
}
