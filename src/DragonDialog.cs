/*
 * A BasicDialog that rises into place with a TweenPosition offset by its own current position.
 * When MenuB is set, its close button leaves the dragon keep: it unloads the keep chrome and
 * switches the state machine to the loading state, headed for the main scene. It also offers a
 * back-home button toggle, a customize-list back event and an alpha setter for nearby panels.
 */
using System;
using UnityEngine;
using SyveNia;
using PrivetorUtilities;

/// <summary>
/// Dialog displaying the dragon in dragon keep.
/// </summary>
public class DragonDialog : BasicDialog
{
    public UITexture dragonTexture;
    /// <summary>
    /// Menu A default used in this dialog/ multi-show
    /// </summary>
    public MainDialogMenu MenuA;
    /// <summary>
    /// Menu B default used in this dialog/ multi-show
    /// </summary>
    public MainDialogMenu MenuB;

    public BuyRubiesButton BuyRubiesButton;

    public DragonKeepDialog dragonKeep;

    public Dragon dragon;

    public UIImageButton button_back;

    private bool hasBackHomeButton;

    public event EventHandler<EventArgs> OnClose;
    public event System.EventHandler BackCustomizeListHandler;

    public DragonDialog()
        : base()
    {
    }

    public void Awake()
    {
        // Nothing runs outside play mode, so editor instances never touch Tween or the menus.
        if (!Application.isPlaying)
        {
            return;
        }
        base.Awake();

        // MenuB also acts as the switch for the keep-specific setup, both here and in
        // OnClickClose.
        if (this.MenuB != null)
        {
            MenuB.LeftAlign = false;
            MenuB.AddButton(this.BuyRubiesButton.gameObject);
            this.HasCloseButton = true;
        }

        Tween = GetComponent<TweenPosition>();
        Tween.eventReceiver = gameObject;
        // The authored tween endpoints are saved once, so each opening adds the current position
        // to them rather than to an already shifted value.
        tweenOriginalFrom = Vector3.Scale(Tween.from, Vector3.one);
        tweenOriginalTo = Vector3.Scale(Tween.to, Vector3.one);
    }

    /// <summary>
    /// Stores the data and opens the dialog with the given content.
    /// </summary>
    /// <param name="content"></param>
    /// <param name="data"></param>
    /// <param name="goBack"></param>
    public override void Open(GameObject content, object data, bool goBack = false)
    {
        // Data is set before base.Open runs, so anything base.Open reads from Data sees this
        // call's value.
        Data = data;
        base.Open(content, data, goBack);

    }

    public override void Close()
    {
        base.Close();

        if (OnClose != null)
        {
            OnClose(this, EventArgs.Empty);
        }
    }


    public void OnClickClose()
    {
        // Listeners are notified first; the keep exit only happens when MenuB is set.
        OnCloseButtonClicked();
        if (this.MenuB != null)
        {
	        MainContainer.Instance.UnLoadDragonKeepChrome();
            GIGRoot.Instance.Fsm.ChangeState(GIGRoot.LoadingState, new object[] { 0, new MainSceneViewVO
            {
                MainAsset = "Main",
                from = MainSceneViewVO.MainSceneFromState.DragonKeep
            } });
        }
    }

    public void BackCustomizeList()
    {
        if (BackCustomizeListHandler != null)
        {
            BackCustomizeListHandler(this, EventArgs.Empty);
        }
    }

    public virtual bool HasBackHomeButton
    {
        get
        {
            return this.hasBackHomeButton;
        }
        set
        {
            this.hasBackHomeButton = value;
            if (this.button_back != null)
            {
                this.button_back.gameObject.SetActive(value);
            }
        }
    }

    #region Animation

    // -- BEGIN: Raising animation -- //
    private TweenPosition Tween;

    private Vector3 tweenOriginalFrom;
    private Vector3 tweenOriginalTo;

    override protected void OpeningTransition()
    {
        // Example: authored from (0,-400,0) and to (0,0,0), with the dialog at (50,0,0), gives
        // from (50,-400,0) and to (50,0,0). Closing plays these endpoints back in reverse.
        Vector3 offset = transform.localPosition;
        Tween.from = tweenOriginalFrom + offset;
        Tween.to = tweenOriginalTo + offset;
        PlayTween(true, "RiseOpeningComplete");
    }

    override protected void ClosingTransition()
    {
        PlayTween(false, "RiseClosingComplete");
    }

    /// <summary>
    /// The tween sends callWhenFinished as a message to the eventReceiver set in Awake, which is
    /// this game object.
    /// </summary>
    private void PlayTween(bool forward, string callWhenFinished = null)
    {
        Tween.callWhenFinished = callWhenFinished;
        Tween.Play(forward);
    }

    public void SetAlpha(float a)
    {
        // The walk starts at the parent transform, so UIPanels of siblings under that parent get
        // the alpha too, not only this dialog's panels.
        Utils.TraverseChild<UIPanel>(this.gameObject.transform.parent, (obj) =>
        {
            obj.alpha = a;
        });
    }

    // -- END: Raising Animation -- //
    #endregion

    public override GameObject Content
    {
        get
        {
            return base.Content;
        }
    }

    public void OnDestroy()
    {
        // The close button is destroyed only in play mode and only if it still exists.
        if (CloseButton != null && Application.isPlaying)
        {
            Destroy(CloseButton);
        }
    }
}
