/*
 * One slot in a formation list, showing a dragon image, a type icon and a level, with in-use,
 * locked and highlight looks. Clicks, drags, drops and releases are forwarded to the event handler
 * fields. For dragon items, a drag only starts on a mostly upward movement, and a mostly sideways
 * one is left to the table for scrolling. The InDrag, InUse and Locked state decides whether the
 * parts are tinted or white.
 */
using System;
using UnityEngine;

public class FormationSlotItem : ListItem
{
    [AutoBind]public LoadTexture    texDragon;
    [AutoBind]public LoadTexture    texDragonType;
    [AutoBind]public UILabel        lblLevel;
    [AutoBind] public UITexture texDragonLvBg;
    [AutoBind]public UITexture      texHighlight;
    [AutoBind]public UILabel        lblInUse;

    public GameObject itemBody;
    public GameObject inUseFlag;
    public GameObject lockedFlag;

    public String dragonType;

	public bool isDragonItem = false;

    /// <summary>
    /// These are plain delegate fields that the owner assigns. Click and drop pass null args, and
    /// drag passes an ItemEventArgs with the delta.
    /// </summary>
    public EventHandler OnDragHandler;
    public EventHandler OnDropHandler;
    public EventHandler OnClickHandler;

    public bool _bInUse = false;

    bool _bDrag = false;
    public bool _bLocked = false;

    /// <summary>
    /// This is set once a gesture reads as a table scroll, and it blocks a real drag until a press,
    /// a release or a drop clears it.
    /// </summary>
    bool _bTableViewDrag;

    public static string TypeName = "FormatioSlotItem";
    /// <summary>
    /// Returns the shared static TypeName.
    /// </summary>
    public override string Type
    {
        get { return TypeName; }
    }


    public float dragFactor = 0.75f; // drag_distance_x * dragFactor = drag_distance_y to start a real drag
    public Color texDragonInUseColor;
    public Color texDragonTypeInUseColor;
    public Color lblLevelInUseColor;
    public Color texDragonLvlBgInuseColor;

    void Start()
    {
    }

    void Update()
    {
    }

    void OnClick()
    {
        if (OnClickHandler != null)
            OnClickHandler(this, null);
    }

    /// <summary>
    /// Non-dragon items forward every delta. Dragon items start a drag only on upward movement: a
    /// delta of (10, 8) starts one because 8 &gt; 7.5, while (10, 7) marks a table scroll. Once
    /// dragging, every later delta is forwarded whatever its direction.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
		if(isDragonItem)
		{
	        // Once a drag has started, the check below is skipped because _bDrag is true.
	        if (!_bTableViewDrag)
	        {
	            // start a real drag
	            if (_bDrag || delta.y > Mathf.Abs(dragFactor * delta.x))
	            {
	                InDrag = true;
	                if (OnDragHandler != null)
	                    OnDragHandler(this, new ItemEventArgs(delta));
	            }
	        }

	        // While not dragging, a delta with y at most 0.75 times the size of x marks the gesture
	        // as a table scroll, whether x points left or right.
	        if (!_bDrag && delta.y <= Mathf.Abs(dragFactor * delta.x))
	        {
	            // Only a press, a release or a drop resets this.
	            _bTableViewDrag = true;
	        }
		}
		else
		{
			if (OnDragHandler != null)
				OnDragHandler(this, new ItemEventArgs(delta));
		}
    }

    /// <summary>
    /// Dropping clears the drag state and notifies the drop handler.
    /// </summary>
    void OnDrop(GameObject go)
    {
        _bTableViewDrag = false;
        InDrag = false;
        if (OnDropHandler != null)
            OnDropHandler(this, null);
    }

    /// <summary>
    /// Both press and release reset the gesture state, but only a release raises the drop handler.
    /// </summary>
    void OnPress(bool press)
    {
        _bTableViewDrag = false;
        InDrag = false;
        if (!press && OnDropHandler != null)
            OnDropHandler(this, null);
    }

    /// <summary>
    /// The body is moved by the negative of the collider's centre in x and y, so the icon sits on
    /// the object's origin. z becomes 0.
    /// </summary>
    public void AdjustIconForCursor()
    {
        Vector2 new_center;
        new_center.x = - gameObject.GetComponent<BoxCollider>().center.x;
        new_center.y = - gameObject.GetComponent<BoxCollider>().center.y;
        itemBody.transform.localPosition = new_center;
    }

    public bool InDrag
    {
        get { return _bDrag; }
        // Starting a drag tints all four parts. Ending a drag restores white only when the slot is
        // neither in use nor locked, so those slots keep their tint.
        set
        {
            _bDrag = value;
            if (_bDrag)
            {
                texDragon.color = texDragonInUseColor;
                lblLevel.color = lblLevelInUseColor;
                texDragonLvBg.color = texDragonLvlBgInuseColor;
                texDragonType.color = texDragonTypeInUseColor;
            }
            else if(!_bInUse && !Locked)
            {
                texDragon.color = lblLevel.color = texDragonLvBg.color = texDragonType.color = Color.white;
            }
        }
    }

    public bool Locked
    {
        get { return _bLocked; }
    }

    public bool InUse
    {
        get { return _bInUse; }
        set
        {
			// For non-dragon items the setter does nothing, and _bInUse keeps its value.
			if(isDragonItem)
			{
				// This returns early when the component or its object is destroyed, or when no
				// in-use flag is assigned.
				if (this == null || gameObject == null || inUseFlag == null) return;
				_bInUse = value;
				inUseFlag.SetActive(_bInUse);
				if (_bInUse)
				{
					lblInUse.text = PrivetorUtilities.DI18n.T("dialogs.dragonarena.fightlist.inuse");
                    texDragon.color = texDragonInUseColor;
                    lblLevel.color = lblLevelInUseColor;
                    texDragonLvBg.color = texDragonLvlBgInuseColor;
                    texDragonType.color = texDragonTypeInUseColor;
				}
				else
					texDragon.color = lblLevel.color = texDragonLvBg.color = texDragonType.color = Color.white;
			}
        }
    }

    /// <summary>
    /// Shows an unlocked dragon with all parts visible. The colours and the in-use state are left
    /// unchanged, and lockedFlag is only touched for dragon items.
    /// </summary>
    public void SetData(string dragon, string pvpType, int level)
    {
        _bLocked = false;
        itemBody.SetActive(true);

        texDragon.gameObject.SetActive(true);
        lblLevel.gameObject.SetActive(true);
        texDragonLvBg.gameObject.SetActive(true);
        texDragonType.gameObject.SetActive(true);

        texDragon.spriteName = dragon;
        texDragonType.spriteName = pvpType;
        lblLevel.text = level.ToString();

        if(isDragonItem)
		{
			lockedFlag.SetActive(false);
		}
    }

    /// <summary>
    /// Shows a locked placeholder with only the tinted dragon image. It also clears in-use, and it
    /// needs lockedFlag and inUseFlag assigned even for non-dragon items.
    /// </summary>
    public void SetData(string dragon)
    {
        _bLocked = true;
        _bInUse = false;
        itemBody.SetActive(true);

        texDragon.gameObject.SetActive(true);
        lblLevel.gameObject.SetActive(false);
        texDragonLvBg.gameObject.SetActive(false);
        texDragonType.gameObject.SetActive(false);

        texDragon.color = texDragonInUseColor;


        lockedFlag.SetActive(true);
        inUseFlag.SetActive(false);
        texDragon.spriteName = dragon;
    }

    /// <summary>
    /// Turns all four parts white and shows the highlight. The highlight is not hidden here again.
    /// </summary>
    public void SetCursorHighLight()
    {
        texDragon.color = lblLevel.color = texDragonLvBg.color = texDragonType.color = Color.white;
        texHighlight.gameObject.SetActive(true);
    }
}
