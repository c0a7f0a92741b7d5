/*
 * Shows a horizontal strip of cover items that scrolls so one selected index sits at the strip's
 * rest position, with items shrinking as they move away from the centre. Awake creates a UIGrid
 * child whose transform is the strip that moves. LoadData fills the strip from a template, and
 * Update rescales every item each frame from its distance to the centre. Press and drag move the
 * strip with the pointer, Drop snaps it to the nearest cell, and a click jumps to the tapped cell.
 * SetPosition moves the strip instantly or with iTween, and OnTweenComplete then reports the
 * selection to the handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base class for cell views. Subclasses override UpdateData to show their data, and the table
/// rescales each item every frame.
/// </summary>
public class CoverItem : MonoBehaviour
{
	public int index;
	private Transform mTrans;
	/// <summary>
	/// Scale captured in Awake. UpdatePosition multiplies this stored value rather than the current
	/// scale, so the shrinking does not build up from frame to frame.
	/// </summary>
	private Vector3 scale;

	void Awake()
	{
		mTrans = transform;
		scale = mTrans.localScale;
	}

	public virtual void UpdateData(object data)
	{

	}

	/// <summary>
	/// The item's distance from the strip origin, shifted by offset, is clamped to cellWidth, so
	/// the factor runs from 1 down to 1 - downScale. With cellWidth 90 and downScale 0.4, an item
	/// 45 units off gets (90 - 18) / 90 = 0.8 of its scale, and an item 90 or more units away gets
	/// 0.6.
	/// </summary>
	public void UpdatePosition(Transform mParent, float cellWidth, float downScale, float offset)
	{
		Vector3 pos = mTrans.localPosition + mParent.localPosition - new Vector3(offset, 0, 0);
		float distance = Mathf.Clamp(Mathf.Abs(pos.x), 0, cellWidth);
		mTrans.localScale =  (((cellWidth - distance*downScale) / cellWidth)) * scale;
	}
}

public class CoverTable : MonoBehaviour
{
	public delegate void OnSelectDelegate(CoverItem coverItem);
	public delegate void OnTweenCallBack();
	public delegate void CoverTableState(bool isStateAble);

	public CoverItem ItemTemplate;

	/// <summary>
	/// Selected item index. SetPosition ignores any value outside the covers list.
	/// </summary>
	public int seq = 5;

	public float cellWidth = 90;
	public float cellHeight = 150;
	public int offset;

	public float downScale = 0.4f;

	/// <summary>
	/// Item count used to clamp snapping. LoadData sets it to the data count.
	/// </summary>
	private int cellTotal = 6;

	private UIGrid uigrid;
	private Transform mTrans;

	/// <summary>
	/// Rest position of the strip, captured in Awake. Index i is centred when the strip sits
	/// cellWidth * i to the left of it.
	/// </summary>
	private Vector3 mLocalPosition;

	private Vector3 mDragStartPosition;
	private Vector3 mDragPosition;

	private Vector3 mStartPosition;

	private bool mIsDragging;

	public List<CoverItem> covers;

	public OnSelectDelegate OnSelectHandler;
	public OnSelectDelegate OnUnSelectHandler;

	public OnTweenCallBack OnTweenStartHandler;
	public OnTweenCallBack OnTweenUpdateHandler;

	/// <summary>
	/// Receives false when a press, drag or click starts moving the strip, and true once a position
	/// is reached.
	/// </summary>
	public CoverTableState CoverTableStateHandler;

	void Awake()
	{
		if(uigrid == null)
		{
			GameObject temp = new GameObject();
			temp.transform.parent = transform;
			temp.transform.localScale  = new Vector3(1,1,1);
			uigrid = temp.AddComponent<UIGrid>();
			uigrid.cellWidth = cellWidth;
			uigrid.cellHeight = cellHeight;
			uigrid.arrangement = UIGrid.Arrangement.Horizontal;
			Vector3 pos = uigrid.transform.localPosition;
			pos.x = offset;
			pos.y = 0;
			pos.z = 0;
			uigrid.transform.localPosition = pos;
			uigrid.name = "UIGrid";
		}
		mTrans = uigrid.transform;
		mLocalPosition = mTrans.localPosition;
	}

	void Start()
	{

	}

	void Update()
	{
		if(covers != null && covers.Count > 0)
		{
			for(int i = 0, imax = covers.Count; i < imax; i++)
			{
				CoverItem cover = covers[i];
				if(cover != null)
				{
					cover.UpdatePosition(mTrans, cellWidth, downScale, offset);
				}
			}
		}
	}

	public void LoadData(List<object> datas, int startIndex)
	{
		if(datas == null || datas.Count == 0)
		{
			return;
		}

		// DestroyObject takes effect later, so childCount does not change during this loop.
		// DetachChildren then unparents the old items so that the grid repositions only the new
		// ones.
		for(int i = 0; i < uigrid.transform.childCount; i++)
		{
			DestroyObject(uigrid.transform.GetChild(i).gameObject);
		}
		uigrid.transform.DetachChildren();

		covers = new List<CoverItem>();
		int datasLength = datas.Count;
		for(int i = 0; i < datasLength; i++)
		{
			covers.Add(Instantiate(ItemTemplate) as CoverItem);
			covers[i].index = i;
			covers[i].transform.parent = mTrans;
			covers[i].transform.localScale  = new Vector3(1,1,1);
			covers[i].transform.localPosition = Vector3.zero;
			covers[i].UpdateData(datas[i]);
		}
		uigrid.repositionNow = true;
		cellTotal = datasLength;
		seq = startIndex;
		// Snaps without a tween, so the select and unselect handlers run before LoadData returns.
		SetPosition(false);
	}

	/// <summary>
	/// Refreshes the existing items in order. Extra data is ignored, and no items are created or
	/// removed.
	/// </summary>
	public void UpdateData(List<object> datas)
	{
		if(datas == null || datas.Count == 0 || covers == null)
		{
			return;
		}

		int datasLength = covers.Count;
		int dataLength = datas.Count;
		for(int i = 0; i < datasLength; i++)
		{
			if(i < dataLength)
			{
				covers[i].UpdateData(datas[i]);
			}
		}
	}

	public void SelectIndex(int index, bool isMotion=false)
	{
		seq = index;
		SetPosition(isMotion);
	}

	void OnTweenStart()
	{
		if(OnTweenStartHandler != null)
		{
			OnTweenStartHandler();
		}
	}

	void OnTweenUpdate()
	{
		if(OnTweenUpdateHandler != null)
		{
			OnTweenUpdateHandler();
		}
	}

	/// <summary>
	/// The target x is the rest position minus seq * cellWidth. For example, seq 2 with cellWidth
	/// 90 and a rest x of 0 gives -180.
	/// </summary>
	void SetPosition(bool isMotion)
	{
		if(seq < 0 || seq >= covers.Count)
		{
			return;
		}
		Vector3 pos = mLocalPosition;
		pos -= new Vector3(seq * cellWidth, 0, 0);
		if(isMotion)
		{
			Hashtable args = new Hashtable();
			args.Add("x", pos.x);
			args.Add("islocal", true);
			args.Add("time", 0.5);
			args.Add("easetype", iTween.EaseType.linear);
			// iTween calls these callbacks by method name on this game object. OnTweenStart,
			// OnTweenUpdate and OnTweenComplete must therefore keep their names.
			args.Add("onstart", "OnTweenStart");
			args.Add("onstarttarget", gameObject);
			args.Add("onupdate", "OnTweenUpdate");
			args.Add("onupdatetarget", gameObject);
			args.Add("oncomplete", "OnTweenComplete");
			args.Add("oncompletetarget", gameObject);
			args.Add("oncompleteparams", covers[seq]);
			iTween.MoveTo(uigrid.gameObject, args);
		}
		else
		{
			mTrans.localPosition = pos;
			OnTweenComplete(covers[seq]);
		}
	}

	/// <summary>
	/// The selection follows seq, not the item passed in. The cover at seq gets the select handler,
	/// and every other cover gets the unselect handler.
	/// </summary>
	void OnTweenComplete(CoverItem coverItem)
	{
		if(CoverTableStateHandler != null)
		{
			CoverTableStateHandler(true);
		}

		for(int i = 0; i < covers.Count; i++)
		{
			if(i == seq)
			{
				if(OnSelectHandler != null)
				{
					OnSelectHandler(covers[i]);
				}
			}
			else
			{
				if(OnUnSelectHandler != null)
				{
					OnUnSelectHandler(covers[i]);
				}
			}
		}
	}

	public void OnPress(bool isPressed)
	{
		if(CoverTableStateHandler != null)
		{
			CoverTableStateHandler(false);
		}

		mIsDragging = false;
		// Records the pointer and strip world positions at the press, so OnDrag can move the strip
		// by the pointer's offset from this point.
		Collider coll = collider;
		if (coll != null)
		{
			Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.lastTouchPosition);
			float dist = 0f;
			mDragStartPosition = ray.GetPoint(dist);
			mStartPosition = mTrans.position;
			// The collider is off while the pointer is pressed and back on after release.
			coll.enabled = !isPressed;
		}
		if (!isPressed) 
		{
			Drop();
		}
	}

	public void OnDrag(Vector2 delta)
	{
		if(CoverTableStateHandler != null)
		{
			CoverTableStateHandler(false);
		}
		Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.lastTouchPosition);
		float dist = 0f;
		Vector3 currentPosition = ray.GetPoint(dist);
		if(UICamera.currentTouchID == -1 || UICamera.currentTouchID == 1)
		{
			// The first drag event only records the pointer. Later events move the strip
			// horizontally by the distance the pointer has moved since the press, and keep the
			// strip's y and z.
			if (!mIsDragging)
			{
				mIsDragging = true;
				mDragPosition = currentPosition;
			}
			else
			{
				Vector3 tempPos = mStartPosition - (mDragStartPosition - currentPosition);
				Vector3 pos = new Vector3(tempPos.x, mTrans.position.y, mTrans.position.z);
				mTrans.position = pos;
			}
		}
	}

	public void OnClick()
	{
		if(covers.Count < 2)
		{
			return;
		}
		if(CoverTableStateHandler != null)
		{
			CoverTableStateHandler(false);
		}
		Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.lastTouchPosition);
		float dist = 0f;
		Vector3 currentPosition = ray.GetPoint(dist);
		if(UICamera.currentTouchID == -1 || UICamera.currentTouchID == 1)
		{ 
			// The pointer's x offset from the strip is divided by the world spacing between the
			// first two items and rounded to an index. This needs at least two items, which is why
			// the method returns early with fewer.
			dist = (currentPosition - mTrans.position).x / Vector3.Distance(Vector3.zero, covers[1].transform.position - covers[0].transform.position);
			seq = Mathf.RoundToInt(dist);
			SetPosition(true);
		}
	}

	public void Drop()
	{
		if((mDragPosition - mDragStartPosition).x > 0)
		{
			SetSequence(true);
		}
		else
		{
			SetSequence(false);
		}
		// SetSequence picks the nearest cell, and this call then tweens the strip to it.
		SetPosition(true);
	}

	void SetSequence(bool isRight)
	{
		// Rounds the strip's displacement to whole cells. For example, a strip moved 200 left with
		// cellWidth 90 gives 2.22, so seq becomes 2. The result is then clamped to the range 0 to
		// cellTotal - 1.
		Vector3 offset = mLocalPosition - mTrans.localPosition;
		float cell = Mathf.Round(offset.x / cellWidth);
		seq = (int)cell;

		if(seq >= cellTotal)
		{
			seq = cellTotal-1;
		}
		if(seq <= 0)
		{
			seq = 0;
		}
	}
}
