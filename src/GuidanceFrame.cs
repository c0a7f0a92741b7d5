/*
 * Runs one guidance step at a time over the UI: it dims the screen around a highlighted target,
 * shows a translated avatar speech bubble and points an arrow at targets that must be clicked.
 * TriggerStep stores the step and, after an end-of-frame wait, lays out avatar, mask and arrow and
 * attaches a click listener to a TRIGGER target. From then on Update refreshes whether the
 * highlight is clickable and turns taps into NextButtonClicked, while a click on the target raises
 * HighlightedTriggerClicked. Owners react to those two events, and Clear or FrameActivated reset
 * the frame.
 */
using UnityEngine;
using System;
using System.Collections;

public class GuidanceFrame : UIPanel {

    /// <summary>
    /// Its local position is captured in Awake and either restored or given y = 0 at the start of
    /// each step.
    /// </summary>
    public ScreenAdapter adapter;

    private Vector2 size;

    private Vector3 screenAdapterInitPos;

    public event EventHandler HighlightedTriggerClicked;
    public event EventHandler NextButtonClicked;

    /// <summary>
    /// False between TriggerStep and its end-of-frame coroutine, and after a step whose target
    /// could not be resolved; while false the per-frame highlight refresh does nothing.
    /// </summary>
    private bool DoTriggerNextStep
    {
        get;
        set;
    }

    public Vector2 Size {
        get {
            return size;
        }
        set {
            size = value;
            Mask.Size = value;
        }
    }

    private GuidanceStepVO currentStep;

    /// <summary>
    /// Listener component added to the current TRIGGER target; null once a click has been handled,
    /// which makes any further click a no-op.
    /// </summary>
    private Component currentHighlightedTriggerButtonMessage;

    public GuidanceMask Mask; // set in inspector
    public GuidanceAvatar Avatar;
    public GameObject Arrow;

    /// <summary>
    /// In edit mode nothing is created; at runtime the mask and arrow are set up before any step
    /// can be laid out.
    /// </summary>
    public void Awake() {
        if (!Application.isPlaying) return;
            CreateMask();
            InitArrow();

        screenAdapterInitPos = adapter.transform.localPosition;
    }

    public void Update() {
        if (currentStep == null)
            return;

        // Runs every frame because a TRIGGER highlight only becomes clickable once the avatar text
        // has finished animating.
        UpdateStepMaskHighlightClickable();

        if (Input.GetMouseButtonUp(0)) {
            // The first tap while text is still typing only finishes the animation, so a fast tap
            // cannot skip unread text.
            if (Avatar.TextAnimComplete) {
                // Steps with neither a TRIGGER highlight nor a completion notification advance on
                // any tap; steps with either advance here only if their highlight is ANY.
                if (!hasCompleteStepTrigger && NextButtonClicked != null) {
                    NextButtonClicked(this, EventArgs.Empty);
                } else if (currentStep != null && NextButtonClicked != null) {
                    if (currentHighlightedObject != null){
                        // ANY highlights advance on every tap when the first check has not fired.
                        if(currentHighlightedObject.Type == GuidanceHighlightedObjectVO.HighlightType.ANY) {
                            NextButtonClicked(this, EventArgs.Empty);
                        }
                    }
                }
            } else {
                Avatar.CompleteTextAnim();
            }
        }
    }
    
    /// <summary>
    /// Raises NextButtonClicked with none of the text-animation or trigger checks that Update
    /// applies.
    /// </summary>
    private void OnMouseClick() {
        if (NextButtonClicked != null) NextButtonClicked(this, EventArgs.Empty);
    }

    /// <summary>
    /// The `true` argument also counts inactive children, so a target whose widgets are all hidden
    /// still takes the NGUI bounds path.
    /// </summary>
    public static bool IsNGUIObject(GameObject go) {
        return go.GetComponentsInChildren<UIWidget>(true).Length > 0;
    }

    private bool frameActivated = true;

    public bool FrameActivated
    {
        get
        {
            return frameActivated;
        }
        set
        {
            frameActivated = value;

            // Deactivation is delayed while activation is immediate; setting true again before the
            // delay ends cancels the pending deactivation.
            if (value == false)
            {
                StartCoroutine(DelayFrameUnactivation());
            }
            else
            {
                UpdateActiveStatus();
            }
        }
    }

    private IEnumerator DelayFrameUnactivation()
    {
        // Two end-of-frame waits, after which frameActivated is checked again.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        if (frameActivated == false)
        {
            UpdateActiveStatus();
        }
    }

    /// <summary>
    /// Both directions clear the current step, mask, arrow and avatar before the GameObject's
    /// active state is changed.
    /// </summary>
    private void UpdateActiveStatus()
    {
        Clear();
        gameObject.SetActive(frameActivated);
    }

    public GuidanceStepVO CurrentStep {
        get {
            return currentStep;
        }
    }

    /// <summary>
    /// Reads currentStep without a null check, so this and every property built on it need a step
    /// to be set.
    /// </summary>
    protected GuidanceHighlightedObjectVO currentHighlightedObject {
        get {
            return currentStep.HighlighteObject;
        }
    }

    protected bool hasHighlightedObject {
        get {
            return currentHighlightedObject != null;
        }
    }

    /// <summary>
    /// Resolves what is actually highlighted: a BuildingSlot target is replaced by its
    /// MainRenderer, any other GameObject is used as is.
    /// </summary>
    protected GameObject currentHighlightedObjectTarget {
        get {
            try {
                if (currentHighlightedObject == null)
                    return null;
                if (currentHighlightedObject.Target == null)
                    return null;
                // If Target is not a GameObject the `as` cast yields null and GetComponent throws,
                // which lands in the catch below.
                BuildingSlot slot = (currentHighlightedObject.Target as GameObject).GetComponent<BuildingSlot>();
                if (slot != null)
                    return slot.MainRenderer;
                return currentHighlightedObject.Target as GameObject;
            } catch(Exception e) {
                ApplicationFacade.Instance.SendNotification("forceStopCurrentGuidanceTask");
                Debuger.LogError(e.Message);
                return null;
            }
        }   
    }
    
    protected bool isHighlightedObjectTriggerType {
        get {
            return currentHighlightedObject.Type == GuidanceHighlightedObjectVO.HighlightType.TRIGGER;
        }
    }

    protected bool hasHighlightedTrigger {
        get {
            return hasHighlightedObject && isHighlightedObjectTriggerType;
        }
    }

    /// <summary>
    /// True when the step ends by clicking a TRIGGER target or by a named notification; such steps
    /// get no next button and only ANY highlights advance on a tap.
    /// </summary>
    protected bool hasCompleteStepTrigger {
        get {
            return hasHighlightedTrigger || (currentStep.CompleteNotificationName != null);
        }
    }

    /// <summary>
    /// Resets the visible state and drops the step, so Update returns early until TriggerStep is
    /// called again.
    /// </summary>
    public void Clear() {
        ClearMask();
        arrowActive = false;
        showAvatar = false;
        currentStep = null;
    }


    /// <summary>
    /// Clears the previous step's highlight and text at once, but lays out the new step only after
    /// the end of the frame.
    /// </summary>
    public void TriggerStep(GuidanceStepVO step) {
        ClearMask();

        currentStep = step;

        Avatar.ClearText();

        // A highlight whose target cannot be resolved leaves the step stored with
        // DoTriggerNextStep false, so nothing is laid out and no highlight is shown.
        if (hasHighlightedObject && currentHighlightedObjectTarget == null) {
            Debuger.LogError("currentHighlightedObjectTarget is null");
            DoTriggerNextStep = false;
            return;
        }

        DoTriggerNextStep = false;

        StartCoroutine(DoTriggerStep());
    }

    /// <summary>
    /// Enables per-frame highlight updates, positions the avatar adapter, then builds avatar, mask,
    /// arrow and trigger listener for the stored step.
    /// </summary>
    private IEnumerator DoTriggerStep()
    {
        yield return new WaitForEndOfFrame();

        DoTriggerNextStep = true;

        // ConstPosition moves the adapter to y = 0 and keeps x and z; otherwise the position
        // recorded in Awake is restored, undoing any earlier step's change.
        if (currentStep.AvatarSettings != null && currentStep.AvatarSettings.ConstPosition)
        {
            adapter.transform.localPosition = new Vector3(adapter.transform.localPosition.x, 0, adapter.transform.localPosition.z);
        }
        else
        {
            adapter.transform.localPosition = screenAdapterInitPos;
        }

        UpdatStepAvatar();
        // Must precede the clickable update below: the mask forces its border off while its stored
        // bounds are empty, so the bounds have to be set first.
        UpdateStepMask();
        UpdateStepArrow();
        MonitorHighlightedTrigger();
        UpdateStepMaskHighlightClickable();
    }

    private T AddComponentToCurrentHighlightedObjectTarget<T>() where T : MonoBehaviour {
        return currentHighlightedObjectTarget.AddComponent<T>();
    }

    /// <summary>
    /// Only TRIGGER highlights get a listener; NGUI widgets and scene objects need different
    /// components to report clicks.
    /// </summary>
    private void MonitorHighlightedTrigger() {
        if (!hasHighlightedTrigger)
            return;

        currentHighlightedTriggerButtonMessage = IsNGUIObject(currentHighlightedObjectTarget) ? CreateCurrentHighlightedTriggerWidgetButtonMessage() : CreateCurrentHighlightedTriggerNonWidgetButtonMessage();
    }

    /// <summary>
    /// Points the step at a new target and attaches a fresh listener, so a TRIGGER step whose
    /// target was replaced can still complete.
    /// </summary>
    public void MonitorHighlightedTriggerWhenOriginTargetDestroyed(object target)
    {
        if (!hasHighlightedTrigger)
            return;

        this.currentHighlightedObject.Target = target;

        currentHighlightedTriggerButtonMessage = IsNGUIObject(currentHighlightedObjectTarget) ? CreateCurrentHighlightedTriggerWidgetButtonMessage() : CreateCurrentHighlightedTriggerNonWidgetButtonMessage();
    }

    /// <summary>
    /// NGUI's UIButtonMessage calls a method by name on the target GameObject, which here is
    /// OnHighlightedTriggerClicked on this frame.
    /// </summary>
    private Component CreateCurrentHighlightedTriggerWidgetButtonMessage() {
        UIButtonMessage msg = AddComponentToCurrentHighlightedObjectTarget<UIButtonMessage>();
        msg.functionName = "OnHighlightedTriggerClicked";
        msg.target = gameObject;
        return msg;
    }
    
    /// <summary>
    /// The listener raises Clicked from OnSlotClicked, which is forwarded to the same handler the
    /// NGUI path uses.
    /// </summary>
    private Component CreateCurrentHighlightedTriggerNonWidgetButtonMessage() {
        GuidanceTriggerNonWidgetButtonMessage msg = AddComponentToCurrentHighlightedObjectTarget<GuidanceTriggerNonWidgetButtonMessage>();
        msg.Clicked += (sender, e) => OnHighlightedTriggerClicked();
        return msg;
    }

    /// <summary>
    /// The null check makes the handler fire once per listener, even if several clicks arrive.
    /// </summary>
    private void OnHighlightedTriggerClicked() {
        if (currentHighlightedTriggerButtonMessage == null)
            return;

        // The listener is removed from the target before the event, so the target no longer
        // reports clicks to the guidance.
        Destroy(currentHighlightedTriggerButtonMessage);
        if (HighlightedTriggerClicked != null)
            HighlightedTriggerClicked(this, EventArgs.Empty);

        currentHighlightedTriggerButtonMessage = null;
        ClearMask();
    }

    private IEnumerator RaiseHighlightedTriggerClickedEvent() {
        HighlightedTriggerClicked(this, EventArgs.Empty);
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Reuses an existing GuidanceMask child; otherwise the assigned mask is copied. Either way it
    /// becomes a child at z = 1.
    /// </summary>
    private void CreateMask() {
        if (GetComponentInChildren<GuidanceMask>() == null)
            Mask = Instantiate(Mask) as GuidanceMask;

        Transform maskTrans = Mask.transform;
        maskTrans.parent = this.transform;
        maskTrans.localScale = Vector3.one;
        maskTrans.localPosition = new Vector3(0, 0, 1);
    }

    /// <summary>
    /// Maps a scene object's world bounds into this panel's space, where x grows right from the
    /// left edge and y runs downward from 0 at the top to negative values.
    /// </summary>
    private Bounds CalculateNonNGUIWidgetBounds(GameObject goo) {
        GameObject go = goo;
        BuildingSlot slot = go.GetComponent<BuildingSlot>();
        if (slot)
        {
            go = slot.MainRenderer;
        }
        
        Collider col = go.collider;
        // Collider bounds are preferred; without a collider the renderer's bounds are used.
        Bounds bounds = col != null ? col.bounds : go.renderer.bounds;

        UIRoot uiRoot = NGUITools.FindInParents<UIRoot>(this.gameObject);
        float height = ScreenAdapter.AdaptedScreenHeight;

        // Converts screen pixels to UI units, e.g. manualWidth 960 on a 1280-pixel-wide screen
        // gives an x factor of 0.75, so screen x 640 becomes 480.
        Vector3 scale = new Vector3((float)uiRoot.manualWidth / Screen.width, height / Screen.height, 1);
        bounds.min = Vector3.Scale(Camera.main.WorldToScreenPoint(bounds.min), scale);
        bounds.max = Vector3.Scale(Camera.main.WorldToScreenPoint(bounds.max), scale);

        Vector3 ct = bounds.center;
        // Screen y counts up from the bottom, so the centre is moved to -(height - y): with height
        // 640, a centre at y 600 lands at -40. The size is kept.
        bounds.center = new Vector3(ct.x, -(height - ct.y), ct.z);

        return bounds;
    }

    private Bounds CalculateNGUIWidgetBounds(GameObject go) {
        return NGUIMath.CalculateRelativeWidgetBounds(this.transform, go.transform, true);
    }

    /// <summary>
    /// The NGUI path measures the widgets relative to this frame; every other target goes through
    /// camera projection.
    /// </summary>
    protected Bounds currentHighlightBounds {
        get {
            // need to update Bounds every frame in case target has changed in update
            Bounds b = IsNGUIObject(currentHighlightedObjectTarget) ? CalculateNGUIWidgetBounds(currentHighlightedObjectTarget) : CalculateNonNGUIWidgetBounds(currentHighlightedObjectTarget);
            return b;
        }
    }

    /// <summary>
    /// A step without a highlight clears the mask instead, leaving a full-screen block that still
    /// swallows taps.
    /// </summary>
    private void UpdateStepMask() {
        if (hasHighlightedObject)
            Mask.HighlightObject(currentHighlightBounds);
        else
            ClearMask();
    }

    /// <summary>
    /// Does nothing until DoTriggerStep has run, so a half-set-up step never changes the mask.
    /// </summary>
    private void UpdateStepMaskHighlightClickable() {
        if (!DoTriggerNextStep)
            return;

        // A TRIGGER highlight shows its border only once the text has finished animating; any
        // other highlight shows it at once but is never clickable.
        bool highlightActive = hasHighlightedObject && (!isHighlightedObjectTriggerType || Avatar.TextAnimComplete);
        bool highlightClickable = highlightActive && isHighlightedObjectTriggerType;

        Mask.HighlightBorderActive = highlightActive;
        // Clickable means the border's collider is off, so taps reach the target under the hole.
        Mask.HighlightClickable = highlightClickable;

        // The arrow appears only on a clickable TRIGGER whose orientation is not NONE, so it is
        // also hidden while the text is still typing.
        arrowActive = highlightClickable && currentHighlightedObject.ArrowOrientation != GuidanceHighlightedObjectVO.ArrowOrientationSetting.NONE;
    }

    protected void ClearMask() {
        Mask.ClearHighlight();
    }

    

    protected bool showAvatar {
        get {
            return Avatar.gameObject.activeInHierarchy;
        }
        set {
            Avatar.gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// Shows the avatar only when the step has text and a next button only when no trigger or
    /// notification completes the step.
    /// </summary>
    private void UpdatStepAvatar() {

        string text = currentStep.Text;
        // Text is looked up as a translation key before display.
        if (text != null) text = PrivetorUtilities.DI18n.T(text);
        showAvatar = text != null;
        Avatar.HasNextButton = !hasCompleteStepTrigger;

        GuidanceAvatarSettingsVO avatarSettings = currentStep.AvatarSettings;
        if (avatarSettings != null) {
            // PositionOverride is unboxed to Vector2, so any other non-null value throws; the
            // avatar keeps its z.
            object posOverride = avatarSettings.PositionOverride;
            if (posOverride != null) {
                Transform avatarTrans = Avatar.transform;
                Vector3 pos = avatarTrans.localPosition;
                pos.x = ((Vector2)posOverride).x;
                pos.y = ((Vector2)posOverride).y;
                avatarTrans.localPosition = pos;
            }
            
            string characterPictureName = avatarSettings.CharacterPictureName;
            // Two fixed bubble layouts: with a character picture the label is shifted right and
            // narrowed, the background is taller and moved up; without one the label spans 576
            // units.
            if (characterPictureName != null)
            {
                Avatar.CharacterPictureName = characterPictureName;
                Avatar.Character.gameObject.SetActive(true);  

                Vector3 originPos = Avatar.TextLabel.transform.localPosition;
                Avatar.TextLabel.transform.localPosition = new Vector3(262 + 16, -200, originPos.z);

                originPos = Avatar.sprBG.transform.localScale;
                Avatar.sprBG.transform.localScale = new Vector3(originPos.x, 300, originPos.z);
                originPos = Avatar.sprBG.transform.localPosition;
                Avatar.sprBG.transform.localPosition = new Vector3(originPos.x, -155, originPos.z);

                Avatar.TextLabel.lineWidth = 356 - 16;
            }
            else
            {
                Avatar.Character.gameObject.SetActive(false);

                Vector3 originPos = Avatar.TextLabel.transform.localPosition;
                Avatar.TextLabel.transform.localPosition = new Vector3(32, -220, originPos.z);

                originPos = Avatar.sprBG.transform.localScale;
                Avatar.sprBG.transform.localScale = new Vector3(originPos.x, 258, originPos.z);
                originPos = Avatar.sprBG.transform.localPosition;
                Avatar.sprBG.transform.localPosition = new Vector3(originPos.x, -195, originPos.z);

                Avatar.TextLabel.lineWidth = 576;
            }

        }
        // Runs even when text is null and settings are absent; a step without settings keeps the
        // previous step's layout.
        Avatar.ShowText(text);
    }

    protected bool arrowActive {
        get {
            return Arrow.activeInHierarchy;
        }
        set {
            Arrow.SetActive(value);
        }
    }

    /// <summary>
    /// Reuses an existing "Arrow" child or copies the assigned arrow before parenting it to this
    /// frame.
    /// </summary>
    private void InitArrow() {
        if (transform.Find("Arrow") == null)
            Arrow = Instantiate(this.Arrow) as GameObject;

        Transform arrowTrans = Arrow.transform;
        // Setting a Transform's parent keeps its world scale by changing localScale, so the
        // original local scale is saved and restored.
        Vector3 scale = arrowTrans.localScale;
        arrowTrans.parent = this.transform;
        arrowTrans.localScale = scale;
    }

    /// <summary>
    /// Only TRIGGER highlights are positioned; other steps leave the arrow wherever it was and
    /// arrowActive keeps it hidden.
    /// </summary>
    private void UpdateStepArrow() {
        if (hasHighlightedTrigger) {
            Transform arrowTrans = Arrow.transform;
            // UP sits on the top edge unrotated; every other orientation sits on the bottom edge
            // turned 180 degrees.
            bool isUp = currentHighlightedObject.ArrowOrientation == GuidanceHighlightedObjectVO.ArrowOrientationSetting.UP;
            float y = isUp ? currentHighlightBounds.max.y : currentHighlightBounds.min.y;
            // z = -1 draws the arrow in front of the mask at z = 1.
            arrowTrans.localPosition = new Vector3(currentHighlightBounds.center.x, y, -1);
            arrowTrans.localEulerAngles = new Vector3(0, 0, isUp ? 0 : 180);
        }
    }


}
