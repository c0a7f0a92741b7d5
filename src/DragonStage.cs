/*
 * Runs the transition between a city view and a dragon cave stage, and moves between caves once
 * the stage is up. Show records the city view, picks the dragon from its mediator and starts a
 * chain of iTween value tweens: FadeIn, then DragonFadeIn, then FadeIn_UI, then _OnFadedIn. Each
 * step is started by the previous tween's "oncomplete" message, which names the method as a
 * string, so renaming one silently breaks the chain. Hide runs the way back in a single call:
 * FadeAway_UI, DragonFadeAway, FadeToCityView, then _OnFadedAway. cave.isFading is true while a
 * transition runs, and CityView.Lock stays true from FadeIn until _OnFadedAway.
 */
using System;
using UnityEngine;
using System.Collections;

public class DragonStage : MonoBehaviour
{
    /// <summary>
    /// Set by Show; the fade steps and CityView read it, so they need a Show first.
    /// </summary>
    private SlotBuildComponent cityView;
    /// <summary>
    /// Filled only by Init, which only FadeIn calls, so Hide relies on a prior Show.
    /// </summary>
    private Camera cityCamera;

    public DragonCave cavePrefab;
    public UIPanel stagePanel;
    public Camera stageCamera;

    [HideInInspector] public DragonCave cave;
    public Dragon dragon;

    /// <summary>
    /// Looks up the mediator again on every access rather than caching it.
    /// </summary>
    private Mainchrome Mainchrome { get { return ((MainchromeMediator)ApplicationFacade.Instance.RetrieveMediator("mainchrome")).Mainchrome; } }
    private SlotBuildComponent CityView { get { return cityView; } }
    private DialogsManager DialogManager { get { return ((DialogsManagerMediator)ApplicationFacade.Instance.RetrieveMediator("dialogsManager")).Manager; } }

    /// <summary>
    /// Length in seconds of the first two fade phases; the UI fade in FadeIn_UI uses its own 0.2
    /// seconds.
    /// </summary>
    private float fadingDuration = 0.5f;

    /// <summary>
    /// When true, SwitchDragon keeps the new dragon's fly camera off.
    /// </summary>
    private bool hasPopups = false;

    /// <summary>
    /// Invoked once at the end of each completed fade-in, after the quest dialog has moved to cave
    /// 1.
    /// </summary>
    public Action stageFadedInCompleted;

    /// <summary>
    /// Builds the cave under the stage panel before any Show, because Show and the gesture methods
    /// use cave right away.
    /// </summary>
    private void Awake()
    {
        cave = Instantiate(cavePrefab) as DragonCave;
        cave.transform.parent = stagePanel.transform;
        cave.transform.localPosition = Vector3.zero;
        cave.transform.localScale = Vector3.one;
		 
		// The cave raises this when a cave-to-cave fade ends, and HandleCaveFadedHandler then
		// clears isFading.
		cave.FadedHandler += new EventHandler(HandleCaveFadedHandler);
		 
        cave.caveId = 1;
        cave.isFading = false;
		
    }

    private void Init()
    {
		cityCamera = MainContainer.Instance.cam;

        stageCamera.gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Depth-first search: it checks t's direct children by name before going into each child in
    /// turn, and returns null if none matches. t itself is never matched. SetUIAlpha calls
    /// GetComponent on the result, so a wrapper must exist under MainContainer.
    /// </summary>
    private Transform GetDialogWrapperFromMainContainer(Transform t)
    {
        if (t.childCount != 0)
        {
            Transform theTransform = t.FindChild("Dialog Wrapper");
            if (theTransform != null)
				return theTransform;
            else
            {
                for (int i = 0; i < t.childCount; i++)
                {
                    Transform transform = GetDialogWrapperFromMainContainer(t.GetChild(i));
                    if (transform != null)
                        return transform;
                }
            }
        }
        return null;
    }

    public void Show(SlotBuildComponent view, string dragon_type)
    {
        cityView = view;

        // dragon_type is a mediator name; if that mediator is not a DragonMediator, the cast gives
        // null and .Dragon throws.
        dragon = (ApplicationFacade.Instance.RetrieveMediator(dragon_type) as DragonMediator).Dragon;
		
        dragon.flyCamera.gameObject.SetActive(false);

        cave.caveId = 1;

        FadeIn();
    }

    public  void Hide()
    {
        FadeAway_UI();
    }
    #region Fade
    /// <summary>
    /// First phase: a 0.5 s tween from 1.6 to 0 whose completion calls DragonFadeIn. The stage and
    /// dialog UI are zeroed at once so they stay hidden until FadeIn_UI brings them up.
    /// </summary>
    private void FadeIn()
    {
        Init();
		CityView.Lock = true;

        cave.isFading = true;
		
        Hashtable args = new Hashtable();
        args.Add("from", 1.6f);
        args.Add("to", 0);
        args.Add("time", fadingDuration);
        args.Add("easetype", iTween.EaseType.linear);
        args.Add("onstart", "OnTweenStart");
        args.Add("onstarttarget", this.gameObject);
        args.Add("onupdate", "_CityViewAlphaBlend");
        args.Add("onupdatetarget", this.gameObject);
        args.Add("oncomplete", "DragonFadeIn");
        args.Add("oncompletetarget", this.gameObject);
        iTween.ValueTo(gameObject, args);

        // Switched back off in _OnFadedAway.
        enabled = true;
		stageCamera.gameObject.SetActive(true);

        SetUIAlpha(this.transform, 0f);
        SetUIAlpha(GetDialogWrapperFromMainContainer(MainContainer.Instance.transform), 0f);
		
    }

    /// <summary>
    /// Hides the main chrome and turns off city rendering and UI input, then runs two parallel
    /// tweens of equal length. Only the second one, which sizes the camera from 1 to the fly
    /// camera's orthographic size, carries "oncomplete", so it alone moves the chain on to
    /// FadeIn_UI.
    /// </summary>
    private void DragonFadeIn()
    {
        Mainchrome.gameObject.SetActive(false);
        cityCamera.enabled = false;
        CityView.curCamera.gameObject.SetActive(false);
        dragon.flyCamera.gameObject.SetActive(false);
		cityCamera.GetComponent<UICamera>().enabled = false;

		
        Hashtable args0 = new Hashtable();
        args0.Add("from", 0f);
        args0.Add("to", 1f);
        args0.Add("time", fadingDuration);
        args0.Add("easetype", iTween.EaseType.linear);
        args0.Add("onstart", "OnTweenStart");
        args0.Add("onstarttarget", this.gameObject);
        args0.Add("onupdate", "_DragonCameraFading");
        args0.Add("onupdatetarget", this.gameObject);
        args0.Add("oncompletetarget", this.gameObject);
        iTween.ValueTo(gameObject, args0);

        Hashtable args1 = new Hashtable();
        args1.Add("from", 1);
        args1.Add("to", dragon.flyCamera.orthographicSize);
        args1.Add("time", fadingDuration);
        args1.Add("easetype", iTween.EaseType.linear);
        args1.Add("onstart", "OnTweenStart");
        args1.Add("onstarttarget", this.gameObject);
        args1.Add("onupdate", "_DragonCameraSizing");
        args1.Add("onupdatetarget", this.gameObject);
        args1.Add("oncomplete", "FadeIn_UI");
        args1.Add("oncompletetarget", this.gameObject);
        iTween.ValueTo(gameObject, args1);
    }

    private void DragonFadeAway()
    {
        FadeToCityView();
    }

    /// <summary>
    /// City camera rendering comes back here, but its UICamera input stays off until _OnFadedIn.
    /// This keeps input blocked during the 0.2 s UI fade.
    /// </summary>
    private void FadeIn_UI()
    {
        stageCamera.gameObject.SetActive(true);
        cityCamera.enabled = true;
        cityCamera.GetComponent<UICamera>().enabled = false;
        SetUIAlpha(this.transform, 0f);
        dragon.flyCamera.GetComponent<AlphaBlend>().enabled = false;
		
        // Hides the dialog mask while on the stage; _OnFadedAway restores it to 0.5.
        DialogManager.MaskAlpha = 0.0f;
		
        Hashtable args = new Hashtable();
        args.Add("from", 0);
        args.Add("to", 1);
        args.Add("time", 0.2);
        args.Add("easetype", iTween.EaseType.linear);
        args.Add("onstart", "OnTweenStart");
        args.Add("onstarttarget", this.gameObject);
        args.Add("onupdate", "_UICameraFading");
        args.Add("onupdatetarget", this.gameObject);
        args.Add("oncomplete", "_OnFadedIn");
        args.Add("oncompletetarget", this.gameObject);
        iTween.ValueTo(gameObject, args);
    }

    /// <summary>
    /// Each cave object must have a "DragonQuest_FireFx" child, or FindChild returns null and
    /// SetActive throws. The dialog wrapper is set back to full alpha at once, with no tween.
    /// </summary>
    private void FadeAway_UI()
    {
        cave.isFading = true;
        foreach (GameObject obj in cave.caves)
        {
            Transform fx = obj.transform.FindChild("DragonQuest_FireFx");
            fx.gameObject.SetActive(false);
        }

        cityCamera.GetComponent<UICamera>().enabled = false;
        SetUIAlpha(this.transform, 0f);
        SetUIAlpha(GetDialogWrapperFromMainContainer(MainContainer.Instance.transform), 1f);
        DragonFadeAway();
    }

    /// <summary>
    /// Runs straight through with no tweens, so the whole Hide path finishes within the caller's
    /// frame.
    /// </summary>
    private void FadeToCityView()
    {
        cave.isFading = true;

        if(dragon.DragonTrans != null)
        {
            dragon.ResetModel();
        }

        CityView.curCamera.gameObject.SetActive(true);
        cityCamera.GetComponent<AlphaBlend>().enabled = false;
        dragon.flyCamera.gameObject.SetActive(false);
        dragon.flyCamera.GetComponent<AlphaBlend>().enabled = false;
        stageCamera.GetComponent<AlphaBlend>().enabled = false;
        stageCamera.gameObject.SetActive(false);

        Mainchrome.ShowMainChrome();

        // The exclude type is empty, so every dragon whose type doesn't match it is turned back
        // on.
        SetDragonsActivity(true, string.Empty);

        _CityViewAlphaBlend(1f);
        _OnFadedAway();
    }


    /// <summary>
    /// Sets the panel on transform itself, then applies the same alpha to the UIPanels reached by
    /// TraverseChild.
    /// </summary>
    private void SetUIAlpha(Transform transform, float alpha)
    {
        UIPanel parentPanel = transform.GetComponent<UIPanel>();
        if(parentPanel != null)
        {
            parentPanel.alpha = alpha;
        }

		PrivetorUtilities.Utils.TraverseChild<UIPanel>(transform, (UIPanel obj) => {
			obj.alpha = alpha;
		});
    }
    #endregion

    #region Methods for Tween
    private void _CityViewAlphaBlend(float factor)
    {
    }

    private void _DragonCameraFading(float factor)
    {
    }

    private void _DragonCameraSizing (float factor)
    {
    }

    /// <summary>
    /// Called with factor rising from 0 to 1 over 0.2 s, and fades the stage UI and dialog wrapper
    /// in together.
    /// </summary>
    private void _UICameraFading(float factor)
    {
        SetUIAlpha(this.transform, factor);
        SetUIAlpha(GetDialogWrapperFromMainContainer(MainContainer.Instance.transform), factor);
    }

    /// <summary>
    /// Final fade-in step: it restores input, resets the cave layout and pulls the first cave
    /// forward to z = -10. caves must hold at least one element.
    /// </summary>
    private void _OnFadedIn()
    {
        cave.isFading = false;
        cityCamera.GetComponent<UICamera>().enabled = true;
        cave.transform.localPosition = Vector3.zero;
        cave.theRoot.transform.localPosition = Vector3.zero;
        var vStart = cave.caves[0].transform.localPosition;
        cave.caves[0].transform.localPosition = new Vector3(vStart.x, vStart.y, -10);

        DragonQuestDialogMediator dragonQuestMediator = ApplicationFacade.Instance.RetrieveMediator("DragonQuestMediator") as DragonQuestDialogMediator;

        dragon.flyCamera.gameObject.SetActive(true);

        dragonQuestMediator.MoveToCave(1, true);

        if (stageFadedInCompleted != null)
            stageFadedInCompleted();
    }

    /// <summary>
    /// Final fade-out step: it unlocks the city view, restores input and the dialog mask, and
    /// disables this component.
    /// </summary>
    private void _OnFadedAway()
    {
        cave.isFading = false;
		CityView.Lock = false;
        cityCamera.GetComponent<UICamera>().enabled = true;

        DialogManager.MaskAlpha = 0.5f;

        enabled = false;
    }
    #endregion

    #region Methods for gestures
    /// <summary>
    /// Clamps the target into caves 1..5. With caveId 5 and dir +1 the clamp gives 5, nothing
    /// changes and it returns false. With caveId 2 and dir -1 it sets 1, starts cave.Fade and
    /// returns true.
    /// </summary>
    public bool GotoStageNeighbour(int dir)
    {
        int newCaveId = Mathf.Clamp(cave.caveId + dir, 1, 5);
        if (newCaveId != cave.caveId)
        {
            cave.caveId = newCaveId;
            cave.Fade(dir);
            cave.isFading = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Ends a cave-to-cave fade and moves the quest dialog to the new caveId.
    /// </summary>
    public void HandleCaveFadedHandler(object sender, EventArgs e)
    {
        cave.isFading = false;
        dragon.flyCamera.enabled = true;
        DragonQuestDialogMediator dragonQuestMediator = ApplicationFacade.Instance.RetrieveMediator("DragonQuestMediator") as DragonQuestDialogMediator;
        dragonQuestMediator.MoveToCave(cave.caveId, true);
    }
    #endregion

#region Switch Dragons
    /// <summary>
    /// Hides the old dragon's fly camera before swapping, then calls SetDragonsActivity with false
    /// so the new dragon is active and all the others are inactive.
    /// </summary>
    public void SwitchDragon(string type)
    {
        if(dragon != null)
        {
            dragon.flyCamera.gameObject.SetActive(false);
        }

        dragon = (ApplicationFacade.Instance.RetrieveMediator(type) as DragonMediator).Dragon;

        if (!hasPopups)
        {
            dragon.flyCamera.gameObject.SetActive(true);
        }
        else
        {
            dragon.flyCamera.gameObject.SetActive(false);
        }

        SetDragonsActivity(false, type);

    }

    /// <summary>
    /// The dragon whose type equals excludeDragonTypes gets the opposite of active. For example,
    /// (false, "x") turns "x" on and every other dragon off.
    /// </summary>
    public void SetDragonsActivity(bool active, string excludeDragonTypes)
    {
        foreach (string type in DragonConstants.DRAGONS)
        {
            DragonMediator mediator = ApplicationFacade.Instance.RetrieveMediator(type) as DragonMediator;
            if (mediator != null && mediator.Dragon != null && mediator.Dragon != null)
                if(type == excludeDragonTypes)
                    mediator.Dragon.gameObject.SetActive(!active);
                else
                    mediator.Dragon.gameObject.SetActive(active);
        }
    }
#endregion
}
