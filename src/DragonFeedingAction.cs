/*
 * Step-by-step movement actions for a dragon transform and its animators. Each action is started
 * once, then polled with Update every frame until Update returns false. When it finishes, it calls
 * Exit, which runs its ExitHandler. DragonWalking follows a polyline, DragonTurning rotates in
 * place toward a direction, and DragonWaitIdle waits for the animator's state integer to read
 * idle. DragonFeedingActionList chains children so that each one finishing starts the next in the
 * same frame. The actions share the convention that the dragon faces along -forward.
 */
using UnityEngine;

public class DragonFeedingAction
{
	/// <summary>
	/// Name of the integer animator parameter; the constants below are the values written to it on
	/// the main animator and the gutou animator.
	/// </summary>
	public const string kStateFlag = "state";

	public const int kInjuredState = -1;
	public const int kIdleState = 0;
	public const int kTurnLeftState = 1;
	public const int kTurnRightState = 2;
	public const int kWalkState = 3;

	public Transform mDragon = null;
	public System.Action ExitHandler = null;

	public DragonFeedingAction(Transform dragon)
	{
		mDragon = dragon;
	}

	/// <summary>
	/// Fetched with GetComponent on every access rather than cached.
	/// </summary>
	public Animator anim {
		get
		{
			return mDragon.GetComponent<Animator>();
		}
	}

	/// <summary>
	/// Needs a DragonInKeep on the same object, and the result may be null, so callers test it
	/// before use.
	/// </summary>
	public Animator gutouAnim {
		get
		{
			return mDragon.GetComponent<DragonInKeep>().gutouAnim;
		}
	}

	public virtual void Start()
	{

	}

	/// <summary>
	/// Returns true while still running and false once finished; the base version finishes on the
	/// first call.
	/// </summary>
	public virtual bool Update(float deltaTime)
	{
		return false;
	}

	protected virtual void Exit()
	{
		if (ExitHandler != null)
			ExitHandler();
	}
}

public class DragonWalking : DragonFeedingAction
{
	public Vector3[] mPath = null;
	public int mPathIndex = 0;//实际处理的Segment是[mPathIndex, mPathIndex + 1]
	public float mSpeed = 1.0f;

	public DragonWalking(Transform dragon) : base(dragon)
	{

	}

	public void Config(Vector3[] path, float speed)
	{
		mPath = path;
		mSpeed = speed;
	}

	//龙沿z轴向前
	private void SetDragonLookAt(Vector3 to)
	{
		// Mirrors the target through the dragon's position so forward points away from it, leaving
		// the model facing the target along -forward as DragonTurning expects; y is then flattened
		// to keep the dragon level.
		Vector3 dir = mDragon.position * 2 - to;
		dir.y = mDragon.position.y;
		mDragon.LookAt(dir);
	}

	public override void Start()
	{
		// Snaps to the first point and faces the second, so the path needs at least two points.
		mPathIndex = 0;

		mDragon.position = mPath[0];
		SetDragonLookAt(mPath[1]);

		anim.SetInteger(kStateFlag, kWalkState);
		if (gutouAnim)
		{
			gutouAnim.SetInteger(kStateFlag, kWalkState);
		}
	}

	public override bool Update(float deltaTime)
	{
		bool retVal = true;

		Vector3 from = mPath[mPathIndex];
		Vector3 to = mPath[mPathIndex + 1];
		Vector3 currPos = mDragon.position;

		Vector3 step = to - from;
		step.Normalize();
		step = step * mSpeed * deltaTime;

		currPos = currPos + step;

		// exceed is how far past the segment end the dragon has moved; for example, a segment of
		// length 3 with the dragon 2.5 along it and a step of 1 gives exceed 0.5.
		float exceed = (currPos - from).magnitude - (to - from).magnitude;
		if (exceed > 0)
		{
			//切换Segmeng
			mPathIndex += 1;
			// There is no segment after this one, so the walk finishes at the last point; with a
			// two-point path this happens on the first overshoot.
			if (mPathIndex > mPath.Length - 2)
			{
				//any to end
				currPos = mPath[mPath.Length - 1];
				mDragon.position = currPos;
				retVal = false;
				Exit();
			}
			else
			{
				from = mPath[mPathIndex];
				to = mPath[mPathIndex + 1];

				step = to - from;
				step.Normalize();

				// Carries the overshoot into the new segment, 0.5 past its start in the example
				// above; overshoot longer than the new segment is not carried further this frame.
				currPos = from + step * exceed;

				mDragon.position = currPos;

				SetDragonLookAt(to);
			}
		}
		else
		{
			mDragon.position = currPos;
		}

		return retVal;
	}
}

public class DragonTurning : DragonFeedingAction
{
	public Vector3 mDir = Vector3.zero;//朝向
	public float mSpeed = 0.5f;
	public bool mRight = true;//true表示向右，false表示向左

	public DragonTurning(Transform dragon) : base(dragon)
	{

	}

	public void Config(Vector3 dir, float speed)
	{
		mDir = dir;
		mSpeed = speed;
	}

	public override void Start()
	{
		// The sign of the cross product's vertical part picks the side: a target right of the
		// facing direction gives a positive value, matching Rotate's positive angle about up, and
		// a target exactly ahead or behind gives a left turn.
		mRight = Vector3.Dot(Vector3.Cross(-mDragon.forward, mDir), Vector3.up) > 0;
		anim.SetInteger(kStateFlag, mRight ? kTurnRightState : kTurnLeftState);
		if (gutouAnim)
		{
			gutouAnim.SetInteger(kStateFlag, mRight ? kTurnRightState : kTurnLeftState);
		}
	}

	public override bool Update(float deltaTime)
	{
		bool retVal = true;

		// Rotate takes degrees, so mSpeed is degrees per second.
		float currDelta = mSpeed * deltaTime;

		float currDot = Vector3.Dot(-mDragon.forward, mDir);

		if (mRight)
			mDragon.Rotate(Vector3.up, currDelta);
		else
			mDragon.Rotate(Vector3.up, -currDelta);

		float newDot = Vector3.Dot(-mDragon.forward, mDir);

		// Alignment is detected when the dot product starts to fall, meaning the rotation has just
		// passed mDir, and the heading is then snapped exactly onto it; an already aligned dragon
		// finishes on its first update.
		if(newDot < currDot)
		{
			retVal = false;
			//成功对准
			Vector3 LookPoint = mDragon.position - mDir;
			LookPoint.y = mDragon.position.y;
			mDragon.LookAt(LookPoint, Vector3.up);
			Exit();
		}

		return retVal;
	}
}

public class DragonWaitIdle : DragonFeedingAction
{
	public DragonWaitIdle(Transform dragon) : base(dragon)
	{

	}

	public override bool Update(float deltaTime)
	{
		bool retVal = true;
		
		// Finishes only once something else sets the state parameter to idle; this action never
		// sets it.
		int state = anim.GetInteger(kStateFlag);
		if (state == kIdleState)
		{
			retVal = false;
			Exit();
		}

		return retVal;
	}
}

public class DragonFeedingActionList : DragonFeedingAction
{
	protected System.Collections.Generic.List<DragonFeedingAction> mActionList = new System.Collections.Generic.List<DragonFeedingAction>();
	/// <summary>
	/// Stays -1 until Start, which needs at least one child in the list.
	/// </summary>
	protected int mIndex = -1;

	public DragonFeedingActionList(Transform dragon) : base(dragon)
	{

	}

	public override void Start()
	{
		mIndex = 0;
		mActionList[0].Start();
	}

	public override bool Update(float deltaTime)
	{
		// A finished child hands over to the next in the same frame; after the list returns false,
		// Update must not be called again because mIndex is past the end.
		bool childRet = mActionList[mIndex].Update(deltaTime);
		if (!childRet)
		{
			mIndex += 1;
			if (mIndex >= mActionList.Count)
			{
				Exit();

				return false;
			}
			else
			{
				mActionList[mIndex].Start();
			}
		}

		return true;
	}
}

public class DragonWalkTo : DragonFeedingActionList
{
	public DragonWalkTo(Transform dragon) : base(dragon)
	{

	}

	public void Config(Vector3[] path, float rotSpeed, float walkSpeed)
	{
		mActionList.Clear();

		// Turns to the first segment's direction before walking, so the walk starts already
		// heading along the path.
		DragonTurning turn = new DragonTurning(mDragon);
		turn.Config(path[1] - path[0], rotSpeed);

		mActionList.Add(turn);

		DragonWalking walk = new DragonWalking(mDragon);
		walk.Config(path, walkSpeed);

		mActionList.Add(walk);
	}
}

public class DragonWalkToFeed : DragonFeedingActionList
{
	public DragonWalkToFeed(Transform dragon) : base(dragon)
	{

	}

	public void Config(Vector3[] path, float rotSpeed, float walkSpeed)
	{
		mActionList.Clear();

		DragonTurning turn = new DragonTurning(mDragon);
		turn.Config(path[1] - path[0], rotSpeed);

		mActionList.Add(turn);

		DragonWalking walk = new DragonWalking(mDragon);
		walk.Config(path, walkSpeed);

		mActionList.Add(walk);

		//逆时针方向90度
		DragonTurning turn2 = new DragonTurning(mDragon);
		// The final heading is the fixed world direction (-1, 0, -1), whatever heading the walk
		// ended on.
		turn2.Config(new Vector3(-1, 0, -1), rotSpeed);

		mActionList.Add(turn2);
	}
}

/// <summary>
/// Has no overrides: Start does nothing, and Update returns false on the first call without calling
/// Exit.
/// </summary>
public class DragonIntro : DragonFeedingAction
{
	public DragonIntro(Transform dragon) : base(dragon)
	{

	}

}
