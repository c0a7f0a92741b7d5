/*
 * Popup whose content is held as pages of a SliderSwapPanel. Each Open appends the content as a
 * new page and opens it. When the panel finishes opening with two or more pages, the first page is
 * removed and its content is passed to RaiseDisposePreviousContentEvent. The go-back button sends
 * RaiseGoBackEvent to this object.
 */
using UnityEngine;

public class SwapPopupDialog : PopupDialog
{
    public SliderSwapPanel ContentSwapPanel;

    public GameObject GoBackButton;

    public void Awake()
    {
        // In edit mode it returns early, so the event subscription and button wiring happen only
        // while playing.
        if( Application.isPlaying == false ){
            return;
        }
        base.Awake();
        ContentSwapPanel.OpeningComplete += OnContentSwapPanelOpeningComplete;

        InitGoBackButton();

        // The close button shows and the go-back button stays hidden until a page needs it.
        HasCloseButton = true;
        HasGoBackButton = false;
    }

    void HandleContentSwapPanelOpeningComplete (object sender, System.EventArgs e)
    {
    }

    protected int ContentSwapPanelNumPages {
        get { return ContentSwapPanel.NumPages; }
    }

    public override GameObject Content
    {
        get { return base.Content; }
    }

    public override void Open(GameObject content, object data = null, bool goBack = false)
    {
        this.content = content;
        ContentSwapPanel.AddPage( null, content );

        // Opens the page just added; for example, with one page present the new page is index 1,
        // and on completion page 0 is removed.
        ContentSwapPanel.OpenPageAt( ContentSwapPanelNumPages - 1 );
    }

    void OnContentSwapPanelOpeningComplete( object sender, System.EventArgs e)
    {
        if( ContentSwapPanel.NumPages < 2 ){
            return;
        }

        GameObject content = ContentSwapPanel.GetPageAt(0).Content;

        ContentSwapPanel.RemovePageAt(0);

        RaiseDisposePreviousContentEvent( content );
    }

    void InitGoBackButton()
    {
        // A UIButtonMessage is added on each play-mode Awake, pointing the button's click at this
        // dialog.
        UIButtonMessage btnMessage = GoBackButton.AddComponent<UIButtonMessage>();
        btnMessage.functionName = "RaiseGoBackEvent";
        btnMessage.target = this.gameObject;
    }

    public bool HasGoBackButton {
        get { return GoBackButton.activeInHierarchy; }
        set { GoBackButton.SetActive( value ); }
    }

    public override bool HasCloseButton
    {
        get { return base.HasCloseButton; }
        set { base.HasCloseButton = value; }
    }

    void Start()
    {
        UpdateSize();
        // Hides the go-back button again after sizing.
        HasGoBackButton = false;
    }
}
