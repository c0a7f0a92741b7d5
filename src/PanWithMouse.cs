/*
 * Tilts this object toward the mouse cursor around its starting rotation.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Examples/Pan With Mouse")]
public class PanWithMouse : IgnoreTimeScale
{
    Transform mTrans;
    Quaternion mStart;
    Vector2 mRot = Vector2.zero;

    public Vector2 degrees = new Vector2(5f, 3f);
    /// <summary>
    /// Fraction of the half screen that maps to full tilt. It is floored at 0.1 in Update to keep
    /// the division bounded.
    /// </summary>
    public float range = 1f;

    void Start()
    {
        mTrans = transform;
        mStart = mTrans.localRotation;
    }

    void Update()
    {
		float delta = UpdateRealTimeDelta();
        Vector3 pos = Input.mousePosition;

        float halfWidth = Screen.width * 0.5f;
        float halfHeight = Screen.height * 0.5f;
        if (range < 0.1f) range = 0.1f;
        // With range 0.5, a mouse at three quarters of the width gives (0.75W - 0.5W) / 0.5W / 0.5
        // = 1, which is full yaw.
        float x = Mathf.Clamp((pos.x - halfWidth) / halfWidth / range, -1f, 1f);
        float y = Mathf.Clamp((pos.y - halfHeight) / halfHeight / range, -1f, 1f);
        // Eases toward the target at a rate of 5 × the delta from UpdateRealTimeDelta, then
        // applies up to degrees.y of pitch and degrees.x of yaw.
        mRot = Vector2.Lerp(mRot, new Vector2(x, y), delta * 5f);
        mTrans.localRotation = mStart * Quaternion.Euler(-mRot.y * degrees.y, mRot.x * degrees.x, 0f);
    }
}
