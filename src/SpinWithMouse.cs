/*
 * Turns drags on a model into rotation: it either orbits flyCamera around the model's root or
 * sends the target a Rotate message with a fixed 45-degree step. Init must run first, because
 * drags, clicks and Update all return early until it picks the controlled transform. Init also
 * records that transform's start position, places the camera through ResetCamera and gathers the
 * ActionTrigger colliders that OnClick raycasts against. Update handles a one-shot camera reset
 * flag, a decaying momentum value and, while circles are active, keeps UI circle sprites over the
 * dragon's key triggers. Blink, StartBlinkCircle and RemoveClickCircle switch those sprites on and
 * off.
 */
using UnityEngine;
using System;

[AddComponentMenu("NGUI/Examples/Spin With Mouse")]
[ExecuteInEditMode]
public class SpinWithMouse : MonoBehaviour
{
	public const int renderHeight = 960;
	public const int renderWidth = 640;

	public float speed = 1f;
	public Transform target;
	public Camera flyCamera;

	public event EventHandler OnClickHandler;
	public event EventHandler OnScaleHandler;

    /// <summary>
    /// Orbit angles in degrees that ResetCamera applies. They are serialized so that values set
    /// through HorizontalAngle and VerticalAngle persist, but they are hidden from the inspector.
    /// </summary>
    [SerializeField, HideInInspector]
    private float hAngle = 45f;
    [SerializeField, HideInInspector]
    private float vAngle = 50f;

    private Transform mTrans;
    private ActionTrigger[] animTriggers;

    private Vector3 lookAtPos;
    private Vector3 startScale;
    private Quaternion startRotate;

    public Transform FBXTRansform;

    public RenderTexture renderTexture;
    public bool rotateCamera = false;
    float cameraSize = 0f;
    public bool resetCameraNow = false;

	public UISprite[] circles;
	public int circlesCnt = 6;

	float distance;
	float accelerator = 20f;
	float mMomentum;
	int direction = 1;

	bool mPressed;

	float blinkTime;
	bool bCircleActive;

    Vector3 originPos;
	
	/// <summary>
	/// Uses target when it is set and this object's transform otherwise. The position captured here
	/// is what Reset and resetCameraNow restore later.
	/// </summary>
	public void Init ()
	{
		if (target != null)
		{
			mTrans = target;
		}
		else
		{
			mTrans = transform;
		}

		originPos = mTrans.localPosition;

        ResetCamera();

        animTriggers = mTrans.GetComponentsInChildren<ActionTrigger>();

        Clickable = true;
	}

    void Start()
    {
        // Runs independently of Init and places this object at x -320, with y set to half the
        // footer offset below zero.
        transform.localPosition = new Vector3(-320, - ScreenAdapter.GetFooterOffset(1f) / 2, 1f);
    }

    public void ResetCamera()
    {
        // The camera's parent is moved to the origin with no rotation so that the world positions
        // below act as offsets from the parent. The parent's pose is then restored, and the camera
        // keeps that offset.
        Vector3 position = flyCamera.transform.parent.position;
        Quaternion cameraRotation = flyCamera.transform.parent.rotation;

        flyCamera.transform.parent.position = Vector3.zero;
        flyCamera.transform.parent.rotation = Quaternion.identity;

        if (target != null)
        {
            // Requires target to carry a DragonModel, whose root becomes the orbit pivot.
            lookAtPos = target.GetComponent<DragonModel>().root.position;
        }
        else
        {
            lookAtPos = Vector3.zero;
        }

        // Starts 15 units behind the pivot on -z, then orbits by -hAngle around up and by -vAngle
        // around left before facing the pivot.
        flyCamera.transform.position = new Vector3(lookAtPos.x, lookAtPos.y, lookAtPos.z - 15f);
        flyCamera.transform.localRotation = new Quaternion(0, 0, 0, 0);
        flyCamera.transform.RotateAround(lookAtPos, Vector3.up, -hAngle);
        flyCamera.transform.RotateAround(lookAtPos, Vector3.left, -vAngle);

        flyCamera.transform.LookAt(lookAtPos);

        flyCamera.transform.parent.position = position;
        flyCamera.transform.parent.rotation = cameraRotation;
    }

    /// <summary>
    /// Unity also calls a method of this name in the editor when the component is added or reset.
    /// </summary>
    public void Reset()
    {
        if (target != null)
        {
            target.transform.localPosition = originPos;
            target.transform.localRotation = Quaternion.identity;
        }
    }

	void OnDrag (Vector2 delta)
	{
		// Ignores drags made with more than one touch, and drags made before Init.
		if (Input.touchCount > 1 || mTrans == null)
		{
			return;
		}

		// Vertical drag becomes deltaX and horizontal drag becomes deltaY. direction keeps the
		// sign of the horizontal drag for the momentum step in Update.
		float deltaX = -delta.y * speed;
		float deltaY = delta.x * speed;
		direction = deltaY > 0f ? 1 : -1;
		Rotate(deltaY, deltaX);

	}

    /// <summary>
    /// Only x, the horizontal amount, is used. In camera mode the camera orbits lookAtPos by x
    /// degrees about world up, inside the same zeroed-parent frame as ResetCamera. Otherwise the
    /// target gets a y euler of -45 for positive x and 45 for any other x, whatever the drag size.
    /// </summary>
    private void Rotate(float x, float y)
    {
        if (rotateCamera)
        {
            Vector3 position = flyCamera.transform.parent.position;
            Quaternion cameraRotation = flyCamera.transform.parent.rotation;

            flyCamera.transform.parent.position = Vector3.zero;
            flyCamera.transform.parent.rotation = Quaternion.identity;

            flyCamera.transform.RotateAround(lookAtPos, Vector3.up, x);
            flyCamera.transform.LookAt(lookAtPos);

            flyCamera.transform.parent.position = position;
            flyCamera.transform.parent.rotation = cameraRotation;
        }
        else
        {
            if (target == null)
            {
                return;
            }

            Vector3 eulerAngle = Vector3.zero;
            eulerAngle.y = x > 0 ? -45 : 45;

            target.SendMessage("Rotate", eulerAngle, SendMessageOptions.DontRequireReceiver);

        }
    }

	void OnClick ()
	{
		if (!Clickable || mTrans == null)
		{
			return;
		}

		// Casts one ray through flyCamera against each trigger's collider up to 100 units and
		// keeps the nearest hit. nearHit starts at 1000, so any hit in range replaces it.
		// OnClickHandler fires whether or not anything was hit.
		Vector3 touchPos = UICamera.currentTouch.pos;
		Ray ray = flyCamera.ScreenPointToRay(touchPos);

		RaycastHit hit = new RaycastHit();
		RaycastHit nearHit = new RaycastHit();
		nearHit.distance = 1000f;

		float distance = 100f;
		for (int i = 0; i < animTriggers.Length; ++i)
		{
			if (animTriggers[i].gameObject.collider.Raycast(ray, out hit, distance) && hit.distance < nearHit.distance)
			{
				nearHit = hit;
			}

		}

		if (nearHit.collider != null)
		{
			nearHit.collider.gameObject.SendMessage("OnPlay");
		}

		if (OnClickHandler != null)
		{
			OnClickHandler(this, EventArgs.Empty);
		}
		
	}

	/// <summary>
	/// While this is true, Update skips the momentum step.
	/// </summary>
	public void Press (bool pressed)
	{
		mPressed = pressed;
	}

    void Update()
    {
        if (mTrans == null)
        {
            return;
        }

        // The flag is cleared before the reset, so each request resets the camera and the target's
        // start pose only once.
        if (resetCameraNow)
        {
            resetCameraNow = false;
            ResetCamera();

            target.transform.localPosition = originPos;
            target.transform.localRotation = Quaternion.identity;
        }

        if (!mPressed)
        {
            // Momentum drops by accelerator per second. While it stays above the threshold it
            // rotates in the last drag direction; otherwise it is clamped to zero.
            mMomentum -= accelerator * Time.deltaTime;
            if (mMomentum > 0.0001f)
            {
                float deltaX = -mMomentum * speed;
                float deltaY = mMomentum * speed * direction;

                Rotate(deltaY, deltaX);
            }
			else
			{
				mMomentum = 0f;
			}
        }

		if (bCircleActive)
		{
			UpdateClickCircle();
		}
    }

	/// <summary>
	/// Moves circle i onto key trigger i. circles must hold at least as many entries as
	/// keyTriggers.
	/// </summary>
	void UpdateClickCircle()
	{
		DragonModel dragonModel = target.GetComponentInChildren<DragonModel>();
		for (int i = 0; i < dragonModel.keyTriggers.Length; ++i)
		{
			Vector3 targetPos = GetScreenPosition(dragonModel.keyTriggers[i].transform.position); 
			circles[i].transform.localPosition = targetPos;
		}
	}

	/// <summary>
	/// Each call flips circle visibility and takes 0.3 from blinkTime, then cancels further invoked
	/// Blink calls once blinkTime reaches zero.
	/// </summary>
	void Blink()
	{
		bCircleActive = !bCircleActive;

		blinkTime -= 0.3f;
		if (blinkTime <= 0f)
		{
			CancelInvoke("Blink");
		}

		DragonModel dragonModel = target.GetComponentInChildren<DragonModel>();

		for (int i = 0; i < dragonModel.keyTriggers.Length; ++i)
		{
			circles[i].gameObject.SetActive(bCircleActive);
		}
	}

	/// <summary>
	/// Also enables every UITweener on each shown circle. Setting bCircleActive makes Update keep
	/// the circles positioned.
	/// </summary>
	public void StartBlinkCircle()
	{
		bCircleActive = true;

		DragonModel dragonModel = target.GetComponentInChildren<DragonModel>();
		for (int i = 0; i < dragonModel.keyTriggers.Length; ++i)
		{
			circles[i].gameObject.SetActive(true);

			UITweener[] tweeners = circles[i].GetComponents<UITweener>();
			for (int j = 0; j < tweeners.Length; ++j)
			{
				tweeners[j].enabled = true;
			}
		}
	}

	public void RemoveClickCircle()
	{
		DragonModel dragonModel = target.GetComponentInChildren<DragonModel>();
		for (int i = 0; i < dragonModel.keyTriggers.Length; ++i)
		{
			circles[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// When flyCamera is null the value is dropped, so the getter still returns the old size.
	/// Otherwise the value becomes the base for ScaleFactor and the camera is re-placed.
	/// </summary>
	public float DragonCameraDistance
	{
		get	
		{
			return cameraSize;
		}
		set
		{
			if (flyCamera != null)
			{
				flyCamera.camera.orthographicSize = value;
				cameraSize = value;
				ResetCamera();
			}
		}
	}

    /// <summary>
    /// Divides the stored size, so size 5 with factor 2 gives 2.5. A factor of zero gives infinity.
    /// </summary>
    public float ScaleFactor
    {
        set
        {
            flyCamera.camera.orthographicSize = cameraSize / value;
        }
    }

	public float HorizontalAngle
	{
		get
		{
			return hAngle;
		}
		set
		{
			hAngle = value;
		}
	}

	public float VerticalAngle
	{
		get
		{
			return vAngle;
		}
		set
		{
			vAngle = value;
		}
	}

	public bool Clickable
	{
		get;set;
	}

	/// <summary>
	/// Projects a world point with flyCamera and converts it with ScreenAdapter. It then subtracts
	/// 320 from x, and 480 plus the footer offset that Start also uses from y.
	/// </summary>
	Vector3 GetScreenPosition(Vector3 position)
	{
		Vector3 screenPos = flyCamera.WorldToScreenPoint(position);
		Vector2 originPos = ScreenAdapter.GetOriginPosition(screenPos);
		Vector3 targetPos = new Vector3(originPos.x - 320f, originPos.y - (480f + ScreenAdapter.GetFooterOffset(1f)), 0f);
		return targetPos;
	}

    /// <summary>
    /// Forwards the scale value in GeneralEventArgs. Nothing happens when there are no subscribers.
    /// </summary>
    void OnScale(float scale)
    {
        if (OnScaleHandler != null)
        {
            OnScaleHandler(this, new GeneralEventArgs(scale));
        }
    }
}
