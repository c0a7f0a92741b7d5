/*
 * Darkens the panel everywhere except a rectangular hole by laying out four squares around it,
 * each reaching BLEED_SIZE past the screen edges, and owns a BoxCollider sized to cover the same
 * area. Drawing or clearing a highlight enables that collider; Update turns it off again on the
 * second frame after it is seen enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuidanceMaskFill : UIPanel {

    private const float BLEED_SIZE = 50;

    public GameObject SquareTemplate;

    private Vector2 size;

    private List<GameObject> squares = new List<GameObject>();

    public Vector2 Size {
        get {
            return size;
        }
        set {
            size = value;
            UpdateColliderSize();
        }
    }

    /// <summary>
    /// BLEED_SIZE is added on every side, so a Size of (960,640) becomes (1060,740).
    /// </summary>
    private Vector2 SizeIncludingBleeds {
        get {
            return Size + new Vector2(BLEED_SIZE * 2, BLEED_SIZE * 2);
        }
    }

    /// <summary>
    /// Casts the collider to BoxCollider, which Awake adds, so Size must be set after Awake. For
    /// Size (960,640) the centre is (480,-320), since the area runs downward from the top-left
    /// origin.
    /// </summary>
    private void UpdateColliderSize() {
        BoxCollider col = collider as BoxCollider;
        col.size = (Vector3)SizeIncludingBleeds;
        col.center = new Vector3(Size.x / 2, -Size.y / 2);
    }

    protected bool ColliderEnabled {
        get {
            return collider.enabled;
        }
        set {
            collider.enabled = value;
        }
    }
    
    protected void EnableCollider() {
        ColliderEnabled = true;
    }

    public void Awake() {
        CreateMaskSquares();
        gameObject.AddComponent<BoxCollider>();
    }
    
    private bool disableColliderOnNextFrame = false;
    
public void Update() {
        // Trace: a collider enabled by a draw sets the flag on the next Update and is disabled on
        // the Update after that, unless nothing is drawn in between.
        if (disableColliderOnNextFrame) {
            ColliderEnabled = false;
            disableColliderOnNextFrame = false;
        }
        if (ColliderEnabled)
        {
            disableColliderOnNextFrame = true;
        }
    }
    
    /// <summary>
    /// Creation is skipped when a "Square" child already exists.
    /// </summary>
    private void CreateMaskSquares() {
        string name = "Square";
        if (transform.Find(name) != null)
            return;

        for (int i = 0; i < 4; ++i) {
            GameObject square = Instantiate(SquareTemplate) as GameObject;
            square.name = name;
            Transform squareTrans = square.transform;
            squareTrans.parent = this.transform;
            squareTrans.localPosition = new Vector3(0, 0, 1);
            squares.Add(square);
        }
    }

    /// <summary>
    /// The arithmetic treats each square's position as its top-left corner with y going down. E.g.
    /// Size (960,640) and a hole from (100,-300) to (200,-200) give a top band 250 high, a left
    /// piece 150 wide, a right piece from x 200 to 1010 and a bottom piece 390 high from y -300.
    /// </summary>
    public void DrawHighlight(Bounds highlightBounds) {
        EnableCollider();
        SetSecondarySquaresActive(true);

        Vector3 min = highlightBounds.min;
        Vector3 max = highlightBounds.max;
        float w = SizeIncludingBleeds.x;
        float h = highlightBounds.size.y;

        Transform square = squares[0].transform;
        square.localScale = new Vector3(w, -max.y + BLEED_SIZE);
        square.localPosition = new Vector3(-BLEED_SIZE, BLEED_SIZE);

        square = squares[1].transform;
        square.localScale = new Vector3(min.x + BLEED_SIZE, h);
        square.localPosition = new Vector3(-BLEED_SIZE, max.y);

        square = squares[2].transform;
        square.localScale = new Vector3(w - max.x - BLEED_SIZE, h);
        square.localPosition = new Vector3(max.x, max.y);

        square = squares[3].transform;
        square.localScale = new Vector3(w, Size.y + min.y + BLEED_SIZE);
        square.localPosition = new Vector3(-BLEED_SIZE, min.y);
    }

    public void ClearHighlight() {
        EnableCollider();

        // instead of hiding the squares, make top square fill the whole screen
        // so we can still listen to mouse events and swallow taps on the mask

        Transform square = squares[0].transform; 
        square.localScale = (Vector3)SizeIncludingBleeds;
        square.localPosition = new Vector3(-BLEED_SIZE, BLEED_SIZE);

        SetSecondarySquaresActive(false);
    }

    /// <summary>
    /// Index 0, the top band, is never toggled because ClearHighlight stretches it over the whole
    /// area.
    /// </summary>
    protected void SetSecondarySquaresActive(bool active) {
        for (int i=1; i<squares.Count; ++i)
            squares[i].SetActive(active);
    }
}
