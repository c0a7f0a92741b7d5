/*
 * Draws an editor gizmo sphere of radius r in colour outline at the object's position.
 */
using UnityEngine;

public class Ball : MonoBehaviour {
    public float r = 0.2f;
    public Color outline = new Color(1, 0, 0, 1.0f);

    void OnDrawGizmos()
    {
        Gizmos.color = outline;
        Vector3 pos = this.transform.position;
        Gizmos.DrawSphere(pos, r);
        Gizmos.color = Color.clear;
    }
}
