/*
 * Drives the loading screen: Start fits the panel to the screen, loads textures for the current
 * language and plays a generated drop-in animation on the first logo. A 0.6 s animation event then
 * reveals the second logo. SetImage and Logo2TweenFinish each set a flag, and whichever runs
 * second schedules the rotator image. ImageTweenFinish then sends the "loadingData" notification.
 * Separately, setProgress grows the progress bar, starts the animated loading dots, and
 * ConfirmFinish marks loading done once the bar reaches full width.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PrivetorUtilities;

public class LoadingPanel : MonoBehaviour
{
    public UISlicedSprite bar;
    public Transform barTransform;
    public UILabel errorTip;
    public UITexture image;
    public UITexture logo1;
    public UITexture logo2;
    public UITweener progressTween;
    /// <summary>
    /// Full width of the bar at 100%; setProgress scales it, and ConfirmFinish compares the bar's x
    /// scale with it to detect completion.
    /// </summary>
    public const float progressWidth = 352f;
    public UILabel imageDescription;
    private bool logo2TweenCompleteFlag = false;
    private bool setImageFlag = false;
    public UITexture bg;
    public int bgHeight = 1136;
    public int bgWidth = 768;


    /// <summary>
    /// Set once the dot animation is running, so InvokeRepeating is started only once.
    /// </summary>
    private bool flag = false;
    private string loadingTextString = "Loading...";
    /// <summary>
    /// Number of trailing characters hidden from loadingTextString; it cycles 2, 1, 0, 3 and so on,
    /// one step per tick.
    /// </summary>
    private int current = 3;

    void OnDestroy()
    {
        // Releases the four textures that Start and SetImage may have assigned from Resources.
        Utils.UnloadUITexture(image);
        Utils.UnloadUITexture(logo1);
        Utils.UnloadUITexture(logo2);
        Utils.UnloadUITexture(bg);
    }

    void Start()
    {
        barTransform = bar.gameObject.transform;
        bar.gameObject.SetActive(false);
        loadingTextString = DI18n.T("common.loading")
			+ "...";
        logo2.gameObject.SetActive(false);
        image.gameObject.SetActive(false);
        int m_iManualWidth = NGUITools.FindInParents<UIRoot>(gameObject).manualWidth;

        // Clamps the working width to 640–768 and scales the height to match. For a 1080x1920
        // screen: width 768, factor 0.711, height 1365.
        float fActualWidth = Mathf.Max(Mathf.Min(768f, Screen.width), 640f);
        float factor = fActualWidth / Screen.width;
        float actualHeight = Screen.height * factor;

        var maxHeight = 1136f;
        // Tall screens are capped at 1136 high and the width is recomputed from the aspect ratio.
        // In the 1080x1920 example the width becomes 1136*1080/1920 = 639.
        if (actualHeight > maxHeight)
        {
            actualHeight = maxHeight;
            fActualWidth = maxHeight * Screen.width / Screen.height;
            factor = maxHeight / Screen.height;
        }

        // Scales the panel so the working width fills the UIRoot's manualWidth.
        float ratio = ((float)m_iManualWidth) / fActualWidth;
        transform.localScale = new Vector3(ratio, ratio, 1);

        // Shifts the panel so the bgWidth x bgHeight layout sits centred on the visible area.
        // bgHeight/2 and bgWidth/2 use integer division.
        var correctY = bgHeight / 2 - actualHeight/2;
        var correctX = fActualWidth / 2f - bgWidth / 2;
        transform.localPosition = new Vector3(
            correctX * ratio,
            correctY * ratio,
            transform.localPosition.z);

        string language = GameSettings.getGameLanguage();

        Texture t = Resources.Load("UITextures/loading/" + language + "_1") as Texture;
        if (t != null)
        {
            logo1.mainTexture = t;
        }
        t = Resources.Load("UITextures/loading/" + language + "_2") as Texture;
        if (t != null)
        {
            logo2.mainTexture = t;
        }
        logo1.MakePixelPerfect();
        logo2.MakePixelPerfect();

        Texture bgTexture = Resources.Load("UITextures/loading/loading_bg") as Texture;
        if (bgTexture != null)
        {
            bg.mainTexture = bgTexture;
        }

        // Reads the logo size after the language texture may have replaced it; these values become
        // the animation's resting scale.
        int width = logo1.mainTexture.width;
        int height = logo1.mainTexture.height;

        // If iPhone X scal logo
        if (NativeCaller.GetIosSafeAreaInset() != 0f)
        {
            width = (int)((float)width * 0.9f);
            height = (int)((float)height * 0.9f);

            image.transform.localScale = new Vector3(720, 418, 1);
        }

        int finalPos = -268;
        // The ja and ko branches move logo2's own tween, while zh, zs and zt lower logo1's resting
        // y instead.
        var posTween = logo2.GetComponent<TweenPosition>();

        // Different languages have different final positions.
        if (language == "zh" || language == "zs" || language == "zt")
            finalPos = -305;
        else if (language == "ja")
        {
            posTween.from = new Vector3(382, -430, -2);
            posTween.to = new Vector3(382, -420, -2);
        }
        else if (language == "ko")
        {
            posTween.to = new Vector3(382, -390, -2);
        }

        // Starts logo1 at three times its size, matching the first keyframe so nothing jumps when
        // the clip begins.
        logo1.transform.localScale = new Vector3(width * 3, height * 3, 1);
        logo1.transform.localPosition = new Vector3(384, 250, 1);

        Animation anim = gameObject.AddComponent<Animation>();
        AnimationClip clip = new AnimationClip();
        clip.name = "LogoAnimation";

        CreateAnimationCurve(clip, "localPosition.x", 384, 384, 384, 384);
        // Logo1 drops from y=300 to finalPos by 0.53 s and stays there. Its scale shrinks from 3x
        // to 1x, overshoots by 5% at 0.63 s and settles at 0.7 s.
        CreateAnimationCurve(clip, "localPosition.y", 300, finalPos, finalPos, finalPos);

        CreateAnimationCurve(clip, "localScale.x", width * 3, width, width + width * 0.05f, width);
        CreateAnimationCurve(clip, "localScale.y", height * 3, height, height + height * 0.05f, height);

        anim.AddClip(clip, "LogoAnimation");

        AnimationEvent evt = new AnimationEvent();
        evt.functionName = "Logo1TweenFinish";
        // Fires just before the 0.7 s clip ends, so logo2 appears while logo1 is settling.
        evt.time = 0.6f;
        clip.AddEvent(evt);
        anim.Play("LogoAnimation");

        Debuger.EnableLog = AltatixVersion.IsDevelopVersion;

        // Development builds either create a persistent FPS and test-tool object or restart an FPS
        // display that already exists.
        if (AltatixVersion.IsDevelopVersion)
        {
            FPSDisplay fpsDisplay = FindObjectOfType(typeof(FPSDisplay)) as FPSDisplay;

            if (fpsDisplay == null)
            {
                GameObject fpsGameObject = new GameObject("FPSDisplay");
                fpsGameObject.AddComponent<TestTool>();
                fpsGameObject.AddComponent<FPSDisplay>();

                DontDestroyOnLoad(fpsGameObject);
            }
            else
            {
                fpsDisplay.Start();
            }
        }
    }

    /// <summary>
    /// Adds four keys at 0, 0.53, 0.63 and 0.7 s for one Transform property of the child at path
    /// "Logo1".
    /// </summary>
    void CreateAnimationCurve(AnimationClip clip, string property, float first, float sencond, float third, float fourth)
    {
        AnimationCurve curver = new AnimationCurve();
        curver.AddKey(new Keyframe(0f, first));
        curver.AddKey(new Keyframe(0.53f, sencond));
        curver.AddKey(new Keyframe(0.63f, third));
        curver.AddKey(new Keyframe(0.7f, fourth));
        clip.SetCurve("Logo1", typeof(Transform), property, curver);
    }

    public void setProgress(Dictionary<string, string> dic)
    {
        bar.gameObject.SetActive(true);
        Vector3 newScale = new Vector3(progressWidth, 30, 1f);
        Debuger.LogWarning("Progress: " + progressWidth.ToString());
        // dic must hold a "percent" entry parseable as a number in the range 0–1. For example,
        // "0.5" gives a target x scale of 176.
        newScale.x *= (float)Convert.ToDouble(dic["percent"]);
        TweenScale.Begin(bar.gameObject, 0.5f, newScale);
        // Only the final animation counts, because ConfirmFinish checks for a full-width bar
        // before doing anything.
        progressTween.callWhenFinished = "ConfirmFinish";
        progressTween.eventReceiver = this.gameObject;
        // flag is set when the repeating invoke starts, so only the first call starts it.
        if (!flag)
        {
            flag = true;
            InvokeRepeating("LoadingTextFieldAnimation", 0f, 0.4f);
        }
    }

    void LoadingTextFieldAnimation()
    {
        flag = true;
        current--;
        if (current < 0)
            current = 3;
        // Drops `current` characters from the end. With "Loading...", 3 gives "Loading" and 0
        // shows all three dots.
        errorTip.text = loadingTextString.Substring(0, loadingTextString.Length - current);
    }

    IEnumerator ConfirmFinish()
    {
        // Smaller widths do nothing, so only the tween that reaches 352 or more completes loading.
        if (barTransform.localScale.x >= (progressWidth))
        {
            yield return new WaitForSeconds(.3f);

            LoadingDataProxy.alreadyLoaded = true;
            // Stops the repeating dot animation started in setProgress.
            CancelInvoke();
        }
    }

    public void SetImage(SignInVO.LoadingRotator vo)
    {
        Texture texture = Resources.Load("UITextures/loading/" + vo.icon) as Texture;
        if (texture != null)
        {
            image.mainTexture = texture;
        }

        if (vo.desc != null)
        {
            imageDescription.text = vo.desc;
        }
        // Pairs with logo2TweenCompleteFlag: whichever of SetImage and Logo2TweenFinish runs
        // second schedules StartImageTween.
        setImageFlag = true;

        if (logo2TweenCompleteFlag)
        {
            Invoke("StartImageTween", .1f);
        }
    }

    void Logo1TweenFinish()
    {
        logo2.gameObject.SetActive(true);
    }

    void Logo2TweenFinish()
    {
        logo2TweenCompleteFlag = true;

        if (setImageFlag)
        {
            Invoke("StartImageTween", .1f);
        }
    }

    void StartImageTween()
    {
        image.gameObject.SetActive(true);
    }

    void ImageTweenFinish()
    {
        // Last step of the intro sequence; it hands control on by sending the "loadingData"
        // notification.
        ApplicationFacade.Instance.SendNotification("loadingData");
    }
}
