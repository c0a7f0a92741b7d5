/*
 * Draws a border frame around the highlighted bounds and passes the darkening to its fill, whose
 * Size it keeps in step with its own. The stored bounds decide whether the border may appear:
 * ClearHighlight resets them to an empty Bounds, which keeps the border off.
 */
using UnityEngine;

public class GuidanceMask : UIPanel {

    private Vector2 size;

    private Bounds currentHighlightBounds;

    public UIWidget HighlightBorder; // set in inspector
    private Vector2 HighlightBorderTrim = new Vector2(20, 20);
    private Vector2 HighlightBorderPadding = new Vector2(40, 40);

    public GuidanceMaskFill Fill; // set in inspector

    public void Awake() {
        InitHighlightBorder();
        CreateFill();
    }

    public Vector2 Size {
        get {
            return size;
        }
        set {
            size = value;
            Fill.Size = value;
        }
    }

    public Bounds CurrentHighlightBounds {
        get {
            return currentHighlightBounds;
        }
    }

    /// <summary>
    /// Inverted on purpose: a clickable highlight disables the border's collider so clicks pass
    /// through to the object underneath.
    /// </summary>
    public bool HighlightClickable {
        get {
            return !HighlightBorder.collider.enabled;
        }
        set {
            HighlightBorder.collider.enabled = !value;
        }
    }

    public void HighlightObject(Bounds highlightBounds) {
        currentHighlightBounds = highlightBounds;
        ShowHighlightBorder();
        Fill.DrawHighlight(currentHighlightBounds);
    }

    public void ClearHighlight() {
        HighlightBorderActive = false;
        Fill.ClearHighlight();
        currentHighlightBounds = default(Bounds);
    }

    public bool HighlightBorderActive {
        get {
            return HighlightBorder.enabled;
        }
        set {
            // A zero-size bounds overrides any request, so after ClearHighlight the border stays
            // hidden even if set to true.
            if (currentHighlightBounds.size.magnitude == 0)
                value = false;
            HighlightBorder.enabled = value;
        }
    }

    private void InitHighlightBorder() {
        string name = "HighlightBorder";
        if (transform.Find(name) == null)
        {
            HighlightBorder = Instantiate(HighlightBorder) as UIWidget;
            HighlightBorder.name = name;
        }
        HighlightBorder.transform.parent = this.transform;
    }

    /// <summary>
    /// The border grows by trim plus padding, 60 units in total or 30 on each side, and is then
    /// clamped to at most trim (20) outside the panel edges.
    /// </summary>
    private void ShowHighlightBorder() {
        HighlightBorderActive = true;

        Transform borderTrans = HighlightBorder.transform;
        Bounds b = currentHighlightBounds;

        b.size += (Vector3)(HighlightBorderTrim + HighlightBorderPadding);
        // E.g. bounds centred at (10,-100) of size (40,40) become size (100,100) with min x -40,
        // which is clamped to -20, moving the border's centre to x 15.
        b.min = Vector3.Max(b.min, new Vector3(0, -Size.y) - (Vector3)HighlightBorderTrim);
        b.max = Vector3.Min(b.max, new Vector3(Size.x, 0) + (Vector3)HighlightBorderTrim);
        
        Vector3 c = b.center;
        borderTrans.localPosition = new Vector3(c.x, c.y, -1);
        
        Vector3 s = b.size;
        // The bounds size is applied as localScale with z 0, and the border sits at z -1 in front
        // of the fill.
        borderTrans.localScale = new Vector3(s.x, s.y, 0);
    }

    private void CreateFill() {
        if (GetComponentInChildren<GuidanceMaskFill>() == null)
            Fill = Instantiate(Fill) as GuidanceMaskFill;

        Transform fillTrans = Fill.transform;
        fillTrans.parent = this.transform;
        fillTrans.localScale = Vector3.one;
        fillTrans.localPosition = Vector3.zero;
    }

}
