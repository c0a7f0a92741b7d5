/*
 * Holds the bound sub-panels and recovery-bar widgets of a dialog page and re-raises its open and
 * speed-up actions as events. Open raises OpeningComplete, SpeedUpDragonRecovery raises OnSpeedUp,
 * and Data stores any caller-supplied value.
 */
using UnityEngine;
using System;

public class DragonKeepDialog : MonoBehaviour, IUIPage {
    [AutoBind]public DragonKeepTop Top;
    [AutoBind]public DragonKeepRight Right;
    [AutoBind]public DragonKeepBottom Bottom;
    [AutoBind]public DragonKeepStage Stage;

    [AutoBind]public GameObject recoveryBar;
    [AutoBind]public UISlider recoveryProgress;
    [AutoBind]public UILabel recoveryTime;
    
    
    public event EventHandler<EventArgs> OnSpeedUp;
    public event EventHandler OpeningComplete;
    public event EventHandler ClosingComplete;
    public event EventHandler GoBack;

    private object data;
    /// <summary>
    /// The value is stored untyped, so readers must cast it back to whatever was set.
    /// </summary>
    public object Data {
        get {
            return data;
        }            
        set {
            data = value;
        }
    }

    public void Open() {        
        // Raised at once inside Open, so listeners run before Open returns.
        if (OpeningComplete!=null) OpeningComplete(this, EventArgs.Empty);
    }
    
    public void SpeedUpDragonRecovery() {
        if (OnSpeedUp != null) {
            OnSpeedUp(this, EventArgs.Empty);            
        }
    }
    
    public void Close() {
        
    }
}
