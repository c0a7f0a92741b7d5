/*
 * Popup dialog that keeps a header decoration a fixed distance below the background top as the
 * dialog resizes, and hides it when there is no title. Opening and closing animations are chosen
 * from DialogParams: SLIDE moves the dialog up from below the screen, while POP and POINT_POP
 * scale it from 0.3 to 1. POINT_POP also grows from a given screen point. Each animation finishes
 * by iTween calling RiseOpeningComplete or RiseClosingComplete by name.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PopupDialog : DynamicSizeDialog
{

    public GameObject HeaderDecoration;
    float headerDecorationTopPadding;

    public GameObject MainContainer;

    public struct DialogParameters
    {
        public TransitionTypeValue Transition;
        public Vector2 OpeningPosition;
    }

    public enum TransitionTypeValue
    {
        SLIDE = 0,
        POP = 1,
        POINT_POP = 2
    }

    Vector3 headerDecorationPosition
    {
        get { return HeaderDecoration.transform.localPosition; }
        set { HeaderDecoration.transform.localPosition = value; }
    }

    public void Awake()
    {        
        // Measured before base.Awake from the prefab layout; UpdateSize reuses it. For example, a
        // top of 200 and a decoration at y=180 give a padding of 20, so a top of 300 later puts
        // the decoration at 280.
        headerDecorationTopPadding = BackgroundTop - headerDecorationPosition.y;
        base.Awake();
    }

    protected override void OpeningTransition()
    {
        SelectedTransitionsSet.Opening();
    }

    protected override void ClosingTransition()
    {
        SelectedTransitionsSet.Closing();
    }

    public override void UpdateSize()
    {       
        base.UpdateSize();

        Vector3 newHeaderDecorationPosition = headerDecorationPosition;
        newHeaderDecorationPosition.y = BackgroundTop - headerDecorationTopPadding;
        headerDecorationPosition = newHeaderDecorationPosition;
    }

    public override string Title
    {
        get {return base.Title;}
        set {
            base.Title = value;
            HeaderDecoration.SetActive( string.IsNullOrEmpty(Title) == false);
        }
    }


    bool HasDialogParams { get{ return DialogParams != null; } }
    /// <summary>
    /// Unboxing throws InvalidCastException if DialogParams holds anything other than
    /// DialogParameters.
    /// </summary>
    DialogParameters DialogParamsAsPopupParams { get { return (DialogParameters) DialogParams; } }
    TransitionTypeValue DialogParametersTransitionType {
        get { return DialogParamsAsPopupParams.Transition; }
    }

    struct TransitionsSet
    {
        public Action Opening;
        public Action Closing;
    }

    TransitionsSet SelectedTransitionsSet
    {
        get
        {
            // Without parameters the dialog slides.
            TransitionTypeValue transition = HasDialogParams ? DialogParametersTransitionType : TransitionTypeValue.SLIDE;
            return Transitions[transition];
        }
    }

    Dictionary<TransitionTypeValue,TransitionsSet> Transitions
    {
        get
        {
            return new Dictionary<TransitionTypeValue, TransitionsSet>{
                { TransitionTypeValue.SLIDE, new TransitionsSet{ Opening = SlideOpening, Closing = SlideClosing } },
                { TransitionTypeValue.POP, new TransitionsSet{ Opening = PopOpening, Closing = PopClosing } },
                { TransitionTypeValue.POINT_POP, new TransitionsSet{ Opening = PopOpening, Closing = PopClosing } }
            };
        }
    }

    void MoveToTween( Vector3 toPosition, string completeFunctionName )
    {
        Hashtable args = new Hashtable();
        args.Add("time", 0.5f);
        args.Add("position", toPosition);
        args.Add("islocal", true);
        args.Add("oncomplete", completeFunctionName);
        iTween.MoveTo(gameObject, args);
    }

    Vector3 HiddenPosition
    {
        get {
            // Centres the dialog half a screen plus half its height below centre, so its top edge
            // meets the screen bottom. For example, a height of 1080 and a dialog 400 tall give
            // y=-740.
            return new Vector3( 0f, - (ScreenAdapter.AdaptedScreenHeight + TotalSize.y) / 2, OriginalZ );
        }
    }

    float OriginalZ
    {
        get
        {
            return transform.localPosition.z;
        }
    }

    void SlideOpening()
    {
        // Jumps below the screen first, then tweens to the centre over 0.5 seconds.
        transform.localPosition = HiddenPosition;

        MoveToTween( new Vector3( 0f, 0f, OriginalZ), "RiseOpeningComplete" );
    }

    void SlideClosing()
    {
        MoveToTween( HiddenPosition, "RiseClosingComplete" );
    }

    void PopOpening()
    {
        if( HasDialogParams && DialogParametersTransitionType == TransitionTypeValue.POINT_POP )
        {
            // Turns a screen pixel point into an offset from the screen centre; on 1920x1080 the
            // point (1160, 740) gives (200, 200) pixels, then scaled into adapted UI units.
            var localPointPosition = (DialogParamsAsPopupParams.OpeningPosition - new Vector2(Screen.width/2, Screen.height/2)) * (ScreenAdapter.AdaptedScreenHeight / (float)Screen.height);
            transform.localPosition = new Vector3( localPointPosition.x, localPointPosition.y, OriginalZ );

            // Offsetting the container by the opposite amount keeps the content centred while the
            // scale pivot sits at the given point, so the dialog grows out from that point.
            MainContainer.transform.localPosition = -localPointPosition;
        }
        // Starts at 0.3 and eases to full size in 0.4 seconds with an overshoot (easeOutBack).
        transform.localScale = new Vector3( 0.3f, 0.3f, 0.3f );

        Hashtable args = new Hashtable();
        args.Add("time", 0.4f);
        args.Add("scale", new Vector3( 1f, 1f, 1f ) );
        args.Add("easetype", iTween.EaseType.easeOutBack );
        args.Add("oncomplete", "RiseOpeningComplete" );
        args.Add("oncompletetarget", this.gameObject );
        iTween.ScaleTo(gameObject, args);
    }

    void PopClosing()
    {
        Hashtable args = new Hashtable();
        args.Add("time", 0.1f);
        args.Add("scale", new Vector3( 0.3f, 0.3f, 0.3f ));
        args.Add("easetype", iTween.EaseType.linear );
        args.Add("oncomplete", "RiseClosingComplete" );
        args.Add("oncompletetarget", this.gameObject );
        iTween.ScaleTo(gameObject, args);
    }
}
