using System.Collections.Generic;
using UnityEngine;

public class GuidanceMaskTaskFill : MonoBehaviour
{
    #region Component
    #region Constants
    /// <summary>
    /// The empty space above, below, and to the left and right of any highlight.
    /// </summary>
    private const float BLEED_SIZE = 50f;
		
    #endregion

    #region Variables
    private Vector2 size;
	#endregion

	#region Editor properties

	public GameObject SquareTemplate;

    #endregion
    #endregion
    #region Instance properties
    /// <summary>
    /// The 640 width is fixed, while the height follows the adapted screen. This is separate from
    /// Size, which only the bottom square uses.
    /// </summary>
    private Vector2 Sizes = new Vector2(640, ScreenAdapter.AdaptedScreenHeight);
    private List<GameObject> squares = new List<GameObject>();

    /// <summary>
    /// The size of the mask.
    /// </summary>
    /// <value>The size.</value>
    public Vector2 Size
    {
        get { return this.size; }
        set { this.size = value; }
    }

    /// <summary>
    /// Returns the size of the mask, including extra padding for bleed.
    /// </summary>
    /// <value>The size including bleeds.</value>
    private Vector2 SizeIncludingBleeds
    {
        get { return this.Sizes + new Vector2(BLEED_SIZE * 2f, BLEED_SIZE * 2f); }
    }
	
    #endregion
    #region Mono Methods

    public void Awake()
    {
        CreateMaskSquares();
    }
    #endregion

    #region Utility Methods

    /// <summary>
    /// Instantiates the squares that will make up the four portions of the screen.
    /// </summary>
    private void CreateMaskSquares()
    {
        string squareName = "Square";

        // If a child named "Square" already exists, creation is skipped and squares stays empty.
        // DrawHighlight would then throw on squares[0].
        if (transform.Find(squareName) != null)
        {
            return;
        }
        for (int i = 0; i < 4; i++)
        {
            GameObject square = Instantiate(SquareTemplate) as GameObject;
            square.name = squareName;
            Transform squareTransform = square.transform;
            // Moving the square to z 1 places it behind content at z 0 under this transform.
            squareTransform.parent = transform;
            squareTransform.localPosition = new Vector3(0, 0, 1);
            
            UIButtonMessage uM = squareTransform.gameObject.AddComponent<UIButtonMessage>();
            uM.target = gameObject;
            uM.functionName = "OnClicked";
            // Runs on press, not release, so touching any dark part closes the guidance straight
            // away.
            uM.trigger = UIButtonMessage.Trigger.OnPress;

            squares.Add(square);
        }
    }
    #endregion
    void OnClicked()
    {
        ApplicationFacade.Instance.SendNotification ("closedialog_guidance_task");
			
        // Dismissing the guidance also clears the task-guidance flag and the research flag, so
        // that it does not reopen.
        PrivetorUtilities.Utils.WhesherTaskGuidance = false;
		
        GuidanceTaskMeditor.Instance.istResearchTypeInfo = false;
    }
    /// <summary>
    /// Draws the mask.
    /// </summary>
    /// <param name="highlightBounds">The bounds of the highlight region.</param>
    public void DrawHighlight(Bounds highlightBounds)
    {
        // All four squares must be active. The bounds are in local units where y goes down, which
        // is why negative max.y is the height of the top band.
        SetSecondarySquaresActive(true);

        float totalWidth = SizeIncludingBleeds.x;
        Vector3 min = highlightBounds.min;
        Vector3 max = highlightBounds.max;
        float height = highlightBounds.size.y;

        Transform transform = squares [0].transform;
        // The top square spans the full width plus bleed, from the top edge down to the
        // highlight's top.
        transform.localScale = new Vector3 (totalWidth, -max.y + BLEED_SIZE);
        transform.localPosition = new Vector3 (-BLEED_SIZE, BLEED_SIZE);
			
        transform = squares [1].transform;
        // The left strip reaches from the left bleed to min.x and has the same height as the
        // highlight.
        transform.localScale = new Vector3 (min.x + BLEED_SIZE, height);
        transform.localPosition = new Vector3 (-BLEED_SIZE, max.y);
			
        transform = squares [2].transform;
        // The right strip starts at max.x and fills the rest of the padded width.
        transform.localScale = new Vector3 (totalWidth - max.x - BLEED_SIZE, height);
        transform.localPosition = new Vector3 (max.x, max.y);
			
        transform = squares [3].transform;
        // The bottom square uses the public Size, not Sizes. If Size is left at zero, its height
        // is min.y + 50.
        transform.localScale = new Vector3 (totalWidth, Size.y + min.y + BLEED_SIZE);
        transform.localPosition = new Vector3 (-BLEED_SIZE, min.y);
    }

    /// <summary>
    /// Activates or deactivates the secondary parts of the mask (i.e. all
    /// segments but the first one).
    /// </summary>
    /// <param name="active">If set to <c>true</c> active.</param>
    protected void SetSecondarySquaresActive(bool active)
    {
        // Starts at index 1, so square 0 is never toggled here.
        for (int i = 1; i < squares.Count; i++)
        {
            squares [i].SetActive(active);
        }
    }

}
