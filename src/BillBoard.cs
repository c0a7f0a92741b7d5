/*
 * Each frame, even in edit mode, turns this object to face along the direction vector rotated by
 * the camera, with the camera's up, so it keeps a fixed pose relative to the camera.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BillBoard : MonoBehaviour
{

    public Transform objCamera;
    public Vector3 direction = new Vector3(0, 0, -1);
    void Update()
        {
            // A zero-length direction gives no look target, so rotation is skipped.
            if (objCamera != null && direction.magnitude > 0)
            {
                var camDir = direction.normalized;               
                transform.LookAt(
                            transform.position + objCamera.transform.rotation * camDir,
                            objCamera.transform.rotation * Vector3.up
                        );

            }
        }
    }
