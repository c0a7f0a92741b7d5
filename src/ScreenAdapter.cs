/*
 * Moves and resizes NGUI widgets, colliders, panels, tweens and cameras, set up for a
 * 640-unit-wide layout, to fit the actual screen height and the iOS safe-area inset. The inspector
 * flags choose which adjustments Adapt applies, and it runs in Awake or Start depending on
 * useOnAwake. The static helpers convert between pixels and 640-wide design units. GetFooterOffset
 * gives the extra height beyond a 640x960 layout, less twice the scaled safe-area inset.
 */
using UnityEngine;

public class ScreenAdapter : MonoBehaviour {

    public enum Percent {
        One = 0,
        Three_Four = 1,
        Half = 2,
        One_Four = 3,
    }

    public Percent iphoneXP;
    public bool position;
    public bool scale;
    public bool clipRange;
    public bool halfPosition;
    public bool isCamera;
    public bool isTweenPosition;
    public bool collider;
    public bool iphoneXRisePosition;
    public bool iphoneXSinkPosition;
    public bool iphoneXTranslationTweenPositions;
    public bool isScaleWidth;
    public bool useOnAwake = true;

    void Awake() {
        if (useOnAwake) {
            Adapt();
        }
    }

    void Start() {
        if (!useOnAwake) {
            Adapt();
        }
    }

    [ContextMenu("Adapt")]
    public void Adapt() {
        if (position) {
            UpdatePosition();
        }
        if (iphoneXSinkPosition) {
            UpdateIphoneXPosition(false);
        }
        if (iphoneXRisePosition) {
            UpdateIphoneXPosition(true);
        } else if (halfPosition) {
            UpdatePosition(0.5f);
        }
        if (isScaleWidth) {
        }
        if (scale) {
            UpdateSize();
        }
        if (clipRange) {
            UpdateClipRange();
        }
        if (isCamera) {
            UpdateCameraRange();
        }
        if (isTweenPosition) {
            UpdateTweenPositions();
        }
        if (collider) {
            UpdateCollider();
        }
        if (iphoneXTranslationTweenPositions) {
            TranslationTweenPositions();
        }
    }

    /// <summary>
    /// Percent picks the share of the doubled inset taken off the footer offset. The tween is
    /// shifted by the full offset, without rate, and only when it moves upward.
    /// </summary>
    void UpdatePosition(float rate = 1f) {
        float p = 1f;
        switch (iphoneXP) {
            case Percent.One:
                p = 1f;
                break;
            case Percent.Half:
                p = 0.5f;
                break;
            case Percent.One_Four:
                p = 0.25f;
                break;
            case Percent.Three_Four:
                p = 0.75f;
                break;
        }
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(pos.x, pos.y  - GetFooterOffset(p) * rate, pos.z);
        if (GetComponent<TweenPosition>() != null) {
            TweenPosition tween = GetComponent<TweenPosition>();
            if (tween.from.y < tween.to.y) {
                tween.from.y -= GetFooterOffset(p);
                tween.to.y = tween.to.y - GetFooterOffset(p);
            }
        }
    }

    void UpdateIphoneXPosition(bool isRise) {
        Vector3 pos = transform.localPosition;
        if (isRise) {
            // Rising moves up by half the scaled inset, while sinking moves down by the full
            // inset.
            pos.y += GetAdapterSafeAreaInset() * 0.5f;
        } else {
            pos.y -= GetAdapterSafeAreaInset();
        }
        transform.localPosition = pos;
    }

    void UpdateSize() {
        Vector3 size = transform.localScale;
        transform.localScale = new Vector3(size.x, size.y + GetFooterOffset(), size.z);
    }

    void UpdateClipRange() {
        UIPanel panel = GetComponent<UIPanel>();
        if (panel == null) {
            return;
        }
        Vector4 range = panel.clipRange;
        // The centre moves down by half the offset as the height grows by the whole offset, so the
        // top edge stays put and the bottom extends down.
        panel.clipRange = new Vector4(range.x, range.y - GetFooterOffset() / 2f, range.z, range.w + GetFooterOffset());
    }

    void UpdateCameraRange() {
        Camera camera1 = GetComponent<Camera>();
        // Fixed values are set, not scaled: orthographic size 10.5 and a full-screen viewport.
        camera1.orthographicSize = 10.5f;
        camera1.rect = new Rect(0f, 0f, 1f, 1f);
    }

    void UpdateTweenPositions() {
        TweenPosition tween = GetComponentInChildren<TweenPosition>();
        // from moves down and to moves up by half the offset, so the tween's range widens by the
        // full offset.
        Vector3 change = new Vector3(0, GetFooterOffset() / 2f);
        tween.from = tween.from - change;
        tween.to = tween.to + change;
    }

    void TranslationTweenPositions() {
        TweenPosition tween = GetComponentInChildren<TweenPosition>();
        float footerOffset = GetAdapterSafeAreaInset();
        Vector3 change = new Vector3(0, footerOffset);
        tween.from = tween.from - change;
        tween.to = tween.to - change;
    }

    void UpdateCollider() {
        BoxCollider bc = GetComponent<BoxCollider>();
        if (bc == null) {
            return;
        }
        Vector3 size = bc.size;
        bc.size = new Vector3(size.x, size.y + GetFooterOffset(), size.z);
        // The centre is rebuilt from the new size, so the box hangs right and down from the
        // object's origin.
        bc.center = new Vector3(bc.size.x / 2, - bc.size.y / 2, bc.size.z);
    }

    public static float GetFooterOffset(float half = 1) {
        float safeAreaInset = NativeCaller.GetIosSafeAreaInset();
        // Example: 640x1136 gives (1136 - 960) * 1 = 176 units, less 2 * half * the scaled inset.
        float footerOffset = (Screen.height - Screen.width * 960f / 640f) * (640f / Screen.width);
        footerOffset -= GetAdapterSafeAreaInset() * 2 * half;
        return footerOffset;
    }

    public static float GetScreenHeight() {
        return Screen.height - NativeCaller.GetIosSafeAreaInset();
    }

    public static float GetAdapterSafeAreaInset() {
        // Converts the native inset from pixels to 640-wide design units.
        return NativeCaller.GetIosSafeAreaInset() * 640f / Screen.width;
    }

    public static Vector2 GetScreenPosition(Vector2 postion) {
        // Example: on a 1280-pixel-wide screen, (100, 50) becomes (200, 100); GetOriginPosition
        // reverses this.
        Vector2 pos = postion * (1f * Screen.width / 640);
        return pos;
    }

    //ScreenPosition -> OriginPosition
    public static Vector2 GetOriginPosition(Vector2 screenPos) {
        Vector2 pos = 640f * screenPos / Screen.width;
        return pos;
    }

    /// <summary>
    /// Example: a 1080x1920 screen gives about 1137.8 design units.
    /// </summary>
    public static float AdaptedScreenHeight => (float)Screen.height / Screen.width * 640f;
}
