/*
 * A sliding dialog whose content lives in a SliderSwapPanel. The first content is shown by the
 * dialog's own vertical tween. Each later content is added as a second page and swapped in, after
 * which the old page is removed and passed on for disposal. Opening completes when the tween ends
 * (one page) or when the swap panel finishes (two pages). Close and go-back buttons are kept
 * mutually exclusive and mirrored into MenuA.
 */
using System;
using UnityEngine;

public class MainDialog : BasicDialog
{
    public SliderSwapPanel ContentSwapPanel;

    public GameObject top;
    public GameObject GoBackButton;
    public BuyRubiesButton BuyRubiesButton;
    public MainDialogMenu MenuA;
    public MainDialogMenu MenuB;

    public float Height = 960;

    public struct DialogParamaters
    {
        public bool TransitionAnimFromTopToBottom;
    }

    public MainDialog()
        : base()
    {
    }

    public void Awake()
    {
        if(!Application.isPlaying)
        {
            return;
        }
        base.Awake();

        MenuB.LeftAlign = false;

        // do not handle the go back action from content
        ContentSwapPanel.HandleContentGoBack = false;

        // The go-back button is wired before HasCloseButton is set; setting it true hides the
        // go-back button and removes it from MenuA.
        ContentSwapPanel.OpeningComplete += OnContentSwapPanelOpeningComplete;
        InitGoBackButton();

        MenuB.AddButton(this.BuyRubiesButton.gameObject);
        this.HasCloseButton = true;
    }

    public void OnDestroy()
    {
        Destroy(CloseButton);
        Destroy(this.GoBackButton);
    }

    protected bool HasSingleContent
    {
        get
        {
            return ContentSwapPanel.NumPages == 1;
        }
    }

    public override GameObject Content
    {
        get
        {
            return base.Content;
        }
    }

    #region Overloads
    public override void Open(GameObject content, object data, bool goBack)
    {
        Data = data;
        base.Open(content, data, goBack);
    }

    protected override void AttachContent(GameObject content, bool goBack = false)
    {
        // Cache a reference to the content
        this.content = content;

        if (ContentAsIUIPage != null)
        {
            ContentAsIUIPage.Data = Data;
        }

        // With no page yet, index stays 0, the panel ends with one page and OpenPageAt is skipped,
        // so the dialog tween shows it. With one page already, the new page goes to 1 (or 0 when
        // going back), the panel then has two pages, and the new one is opened.
        int index = 0;
        if (HasSingleContent)
        {
            index = goBack ? 0 : 1;

            // This one-shot handler unsubscribes on the first PreviousContentClosed, then clears
            // the go-back handlers and shows the rubies button.
            EventHandler previousContentClosed = null;
            previousContentClosed = (object sender, EventArgs e) =>
            {
                ContentSwapPanel.PreviousContentClosed -= previousContentClosed;
                ClearGoBackHandlers();
                HasRubiesButton = true;
            };
            ContentSwapPanel.PreviousContentClosed += previousContentClosed;
        }
        ContentSwapPanel.AddPageAt(index, null, content);
        if (!HasSingleContent)
        {
            ContentSwapPanel.OpenPageAt(index);
        }
    }
    
    public override void Open()
    {
        // base.Open is not called here; this only calls DisableMouse and starts the tween.
        BasicDialog.DisableMouse();
        OpeningTransition();
    }
    #endregion
    #region Pager Event Handlers
    private void OnContentSwapPanelOpeningComplete(object sender, EventArgs e)
    {
        if (HasSingleContent)
        {
            return;
        }

        // remove previous content but do not call content.Dispose() here
        // because the target content is transparent until the tween animation is complete
        int index = ContentSwapPanel.CurrentPageIndex == 1 ? 0 : 1;
        // The page that is not current is removed: current 1 removes 0, and current 0 removes 1.
        var previousContent = ContentSwapPanel.GetPageAt(index).Content;
        ContentSwapPanel.RemovePageAt(index);

        RaiseDisposePreviousContentEvent(previousContent);

        RiseOpeningComplete();
    }

    #endregion
    #region Animation

    override protected void OpeningTransition()
    {
        transitionComplete = false;
        PlayTween(true, "OnOpeningTransitionComplete");
    }

    private void OnOpeningTransitionComplete()
    {
        // popup the content if there is only one panel
        // otherwise wait for open complete event of ContentSwapPanel
        if (HasSingleContent)
        {
            RiseOpeningComplete();
        }
    }

    override protected void ClosingTransition()
    {
        transitionComplete = false;
        PlayTween(false, "RiseClosingComplete");
    }

    private void PlayTween(bool forward, string callWhenFinished = null)
    {
        var Tween = GetComponent<TweenPosition>();
        if (Tween == null)
        {
            Tween = gameObject.AddComponent<TweenPosition>();
            
        }
        Tween.duration = 0.3f;
        Tween.ignoreTimeScale = false;
        Tween.eventReceiver = gameObject;
        Tween.callWhenFinished = callWhenFinished;

        // Example with Height 960 and a half footer offset of 20: from the bottom the tween runs
        // from y -980 to 20, from the top from y 1020 to 20. Closing plays the same path
        // backwards.
        var offsetFromFooter = ScreenAdapter.GetFooterOffset(1) / 2;
        float fromY = 0;
        // DialogParams must be null or a boxed DialogParamaters, or this cast throws.
        if(this.DialogParams != null && ((DialogParamaters)this.DialogParams).TransitionAnimFromTopToBottom)
        {
            fromY = Height + offsetFromFooter * 3;
        }
        else
        {
            fromY = -Height - offsetFromFooter;
        }

        Tween.from = new Vector3(0, fromY, 0);
        Tween.to = new Vector3(0, 0 + offsetFromFooter, 0);

        Tween.Play(forward);
    }
    #endregion

    private void InitGoBackButton()
    {
        // A click sends RaiseGoBackEvent as a message to this dialog's game object.
        UIButtonMessage buttonMessage = GoBackButton.AddComponent<UIButtonMessage>();
        buttonMessage.functionName = "RaiseGoBackEvent";
        buttonMessage.target = this.gameObject;

        GoBackButton.AddComponent<GoBackButton>();
    }

    public bool HasGoBackButton
    {
        get
        {
            // This reads activeInHierarchy, so it is false while any parent is inactive, even
            // after being set true.
            return GoBackButton.activeInHierarchy;
        }
        set
        {
            GoBackButton.SetActive(value);
            // Setting true forces HasCloseButton false, whose setter sets this false in turn;
            // passing false skips the cross-reset, so the calls stop there.
            if (value)
            {
                this.HasCloseButton = false;
            }
            AddRemoveMenuAButton(GoBackButton, value);
        }
    }

    public override bool HasCloseButton
    {
        get
        {
            return base.HasCloseButton;
        }
        set
        {
            base.HasCloseButton = value;
            if (value)
            {
                this.HasGoBackButton = false;
            }
            AddRemoveMenuAButton(CloseButton, value);
        }
    }

    protected void AddRemoveMenuAButton(GameObject button, bool isAdd)
    {
        if (isAdd)
        {
            // The ContainsButton checks keep repeated toggles from adding a second entry or
            // removing an absent one.
            if (!MenuA.ContainsButton(button))
            {
                MenuA.AddButton(button);
            }
        }
        else
        {
            if (MenuA.ContainsButton(button))
            {
                MenuA.RemoveButton(button, false);
            }
        }
    }
    public virtual bool HasRubiesButton
    {
        get { return this.BuyRubiesButton.gameObject.activeSelf; }
        set { this.BuyRubiesButton.gameObject.SetActive(value); }
    }
}
