/*
 * Runs a single loading screen that survives scene loads and animates a progress slider toward
 * each reported rate, calling ProcessStepHander when each animation ends. CreateInstance loads the
 * prefab through AssetManager and instantiates it, and Awake then replaces any earlier instance.
 */
using System;
using UnityEngine;

public class InterLoadingPage : MonoBehaviour
{
    public static InterLoadingPage Instance = null;
    public Action<float> ProcessStepHander;
    public UISlider slider;
    public Camera uiCamera;

    public static void CreateInstance()
    {
        AssetManager.Instance.LoadInterLoadingPage((UnityEngine.Object obj) =>
        {
            UnityEngine.Object.Instantiate(obj);
        }
        );
    }

    public static void DestoryInstance()
    {
        if (Instance != null)
        {
            NGUITools.Destroy(Instance.gameObject);
            Instance = null;
        }
    }
    void Awake()
    {
        // The UI camera is kept off during Awake and switched back on by the first Update.
        if (this.uiCamera != null)
        {
            this.uiCamera.gameObject.SetActive(false);
        }
        // Destroys any previous page before claiming Instance, so only the newest one stays alive.
        DestoryInstance();
        Instance = this;
        DontDestroyOnLoad(gameObject);
        SetProcess(0f);

    }

    void Start()
    {

    }

    void Update()
    {
        if (this.uiCamera != null && !this.uiCamera.gameObject.activeSelf)
        {
            this.uiCamera.gameObject.SetActive(true);
        }
    }

    public void SetProcess(float rate)
    {
        float old = slider.sliderValue;
        // The tween runs for half the distance moved; for example, going from 0.2 to 0.6 takes 0.2
        // seconds.
        TweenFloat Tween = TweenFloat.Begin(base.gameObject, (rate - old) * 0.5f, old, rate, delegate(float v)
        {
            slider.sliderValue = v;
        });
        Tween.onFinished = delegate(UITweener tween)
        {
            if (ProcessStepHander != null)
            {
                ProcessStepHander.Invoke(rate);
            }
        };
    }

}
