/*
 * Dims the screen except around one target object and points an arrow at it, driven by task
 * guidance data. OpenGuidanceTask turns the target into bounds in this panel's local space: it
 * uses NGUI widget bounds, or it projects a world collider or renderer through the main camera.
 * HighlightObject then sizes the fill, places the border and arrow, and has the fill draw the
 * highlight. While the mask is open SlotBuildComponent.GlobalMovable is off. CloseGuidanceTask
 * turns it back on, hides the panel and clears the running task on GuidanceTaskMeditor. Awake must
 * run first so that the border, fill and arrow exist as children of this panel.
 */
using System;
using UnityEngine;
using PrivetorUtilities;
using PureMVC.Interfaces;
using PureMVC.Patterns;


public class GuidanceTaskMask : UIPanel 
{
	public GameObject Arrow;
    private Vector2 size;
    /// <summary>
    /// Trim and padding are added together to the target's size, so the border ends up 60 units
    /// wider and taller than the highlighted bounds.
    /// </summary>
    private Vector2 HighlightBorderTrim = new Vector2(20, 20);
    private Vector2 HighlightBorderPadding = new Vector2(40, 40);
    private Bounds currentHighlightBounds;
    public UIWidget HighlightBorder;
    public GuidanceMaskTaskFill Fill;
	
	
	public GuidanceTaskMask():base() {}
    //Use this for initialization
    public void Awake()
    {
        InitHighlightBorder();
        CreateFill();
		UpdateArrow();
    }
	
	
	public void OpenGuidanceTask(TaskGuidanceVO TaskVO)
    {
		
		// A task without a target changes nothing: the mask, the arrow and global movement keep
		// their current state.
		if(TaskVO.goTarget == null)
        {
			return;
		}
		
		
		// Slot buildings stay undraggable for as long as the guidance mask is shown.
		SlotBuildComponent.GlobalMovable = false;
		arrowActive = true;
		
		// If the bounds can't be computed, closing restores movement and clears the running task
		// rather than leaving a half-shown mask.
		try{
			HighlightObject(currentHighlightBoundsByGameObject(TaskVO));
		}
		catch(Exception ex){
			Debug.LogError("GuidanceTaskMask ex : " + ex.Message);
			CloseGuidanceTask();
			return;
		}
		
        this.gameObject.SetActive(true);
    }
	
    public void CloseGuidanceTask()
    {
        SlotBuildComponent.GlobalMovable = true;
		arrowActive = false;
        this.gameObject.SetActive(false);
		GuidanceTaskMeditor.Instance.taskGuidanceRunningVO = null;
    }
	


	
	/// <summary>
	/// Reading uses activeInHierarchy, so this reports false while the panel itself is inactive,
	/// even if the arrow has been set active.
	/// </summary>
	protected bool arrowActive
	{
		get { return Arrow.activeInHierarchy; }
        set { Arrow.SetActive(value); }
	}
	
	
	
	private void UpdateArrow()
	{
		// The assigned Arrow is cloned only when no child named Arrow exists. Its local scale is
		// saved and restored because reparenting keeps world scale, which would change the local
		// scale.
		if(this.transform.Find("Arrow") == null)
		{
			Arrow = Instantiate(Arrow) as GameObject;
		}
		
		Transform tf = Arrow.transform;
		Vector3 reservedScale = tf.localScale;
		tf.parent = this.transform;
		tf.localScale = reservedScale;
	}
	
	
	
    /// <summary>
    /// Setting Size also pushes the value to Fill, so both stay equal.
    /// </summary>
    public Vector2 Size
    {
        set
        {
            size = value;
            Fill.Size = value;
        }
        get
        {
            return size;
        }
    }
	
	
	

    public Bounds CurrentHighlightBounds
    {
        get { return currentHighlightBounds; }
    }
	
    /// <summary>
    /// The border's collider blocks clicks, so the highlight counts as clickable exactly when that
    /// collider is disabled.
    /// </summary>
    public bool HighlightClickable
    {
        get { return !HighlightBorder.collider.enabled; }
        set { HighlightBorder.collider.enabled = !value; }
    }

    public void HighlightObject(Bounds highlightBounds)
    {
        // The fill always covers 640 units wide by the adapted screen height.
        Size = new Vector2(640, ScreenAdapter.AdaptedScreenHeight);
        currentHighlightBounds = highlightBounds;
        ShowHighlightBorder();
        Fill.DrawHighlight(currentHighlightBounds);
    }


    public bool HighlightBorderActive
    {
        get
        {
            return HighlightBorder.enabled;
        }
        set
        {
			
			// Zero-size bounds force the border off, whatever value was requested.
			if(currentHighlightBounds.size.magnitude == 0)
			{
				value = false;
			}
            HighlightBorder.enabled = value;
        }
    }
    private void InitHighlightBorder()
    {
        string name = "HighlightBorder";
        if (this.transform.Find(name) == null)
        {
            HighlightBorder = Instantiate(HighlightBorder) as UIWidget;
            HighlightBorder.name = name;
        }
        HighlightBorder.transform.parent = this.transform;
    }
    private void ShowHighlightBorder()
    {
        HighlightBorderActive = true;
        Transform tf = HighlightBorder.transform;
        Bounds borderBounds = currentHighlightBounds;
        // For a 100x50 target, the border grows to 160x110.
        borderBounds.size += (Vector3)(HighlightBorderTrim + HighlightBorderPadding);
        Vector3 bc = borderBounds.center;
        // A z of -1 places the border in front of the panel's plane.
        tf.localPosition = new Vector3(bc.x, bc.y, -1);
        Vector3 s = borderBounds.size;
        tf.localScale = new Vector3(s.x, s.y, 0);
		
		if(Arrow != null)
		{
			// The arrow goes near the border's top edge. For a border 110 tall centred at y 0, it
			// sits at y = floor(55 - 30) = 25.
			Arrow.transform.localPosition = new Vector3(bc.x, bc.y + Mathf.FloorToInt(tf.localScale.y / 2 - 30), -1); 
		}
    }

    private Bounds CalculateNGUIWidgetBounds(GameObject go)
    {
        return NGUIMath.CalculateRelativeWidgetBounds(base.transform, go.transform, true);
    }

    /// <summary>
    /// For building slots the MainRenderer is measured. Collider bounds are preferred, with
    /// renderer bounds as the fallback. Corners are projected to screen pixels and scaled into UI
    /// units: x by manualWidth / Screen.width, y by adapted height / Screen.height. The centre's y
    /// then shifts by minus the adapted height, moving the origin from the screen's bottom to its
    /// top.
    /// </summary>
    private Bounds CalculateNonNGUIWidgetBounds(GameObject goo)
    {
        GameObject go = goo;
        BuildingSlot slot = go.GetComponent<BuildingSlot>();
        if (slot)
        {
            go = slot.MainRenderer;
        }
        Collider collider = go.collider;
        Bounds b = collider != null ? collider.bounds : go.renderer.bounds;
        UIRoot uiRoot = NGUITools.FindInParents<UIRoot>(this.gameObject);
        float adaptedScreenHeight = ScreenAdapter.AdaptedScreenHeight;
        Vector3 scale = new Vector3((float)uiRoot.manualWidth / (float)Screen.width,
            adaptedScreenHeight / Screen.height, 1);
        b.min = Vector3.Scale(Camera.main.WorldToScreenPoint(b.min), scale);
        b.max = Vector3.Scale(Camera.main.WorldToScreenPoint(b.max), scale);
        Vector3 center = b.center;
        b.center = new Vector3(center.x, -(adaptedScreenHeight - center.y), center.z);
        return b;
    }
	
	public Bounds currentHighlightBoundsByGameObject(TaskGuidanceVO go)
	{
		// whetherNgui picks NGUI widget measurement or camera projection of a scene object.
		Bounds B = go.whetherNgui ? CalculateNGUIWidgetBounds(go.goTarget) : CalculateNonNGUIWidgetBounds(go.goTarget);
		return B;
	}
	
    private void CreateFill()
    {
        // The Fill is treated as a prefab and cloned only when no fill child exists. It is then
        // reset to the panel origin at unit scale.
        if (this.GetComponentInChildren<GuidanceMaskTaskFill>() == null)
        {
            Fill = Instantiate(Fill) as GuidanceMaskTaskFill;
        }
        Transform fillTransform = Fill.transform;
        fillTransform.parent = this.transform;
        fillTransform.localScale = Vector3.one;
        fillTransform.localPosition = Vector3.zero;
    }	
}
