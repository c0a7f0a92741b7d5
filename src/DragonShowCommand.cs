/*
 * Runs the first-time dragon intro across three notifications. The first starts the dragon show,
 * locks the city view and hides the UI; the second fades the city buildings back in and tears down
 * the storyboard; the third rescales the city, unlocks it and restores the UI. Nothing runs once
 * fte_complete is set. HideUI stores a black background camera in a static field that RevertUI
 * later destroys, so HideUI must run before RevertUI.
 */
using System;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class DragonShowCommand : SimpleCommand
{
    /// <summary>
    /// Static so that the RevertUI call made by a later Execute can still reach the camera created
    /// in HideUI.
    /// </summary>
    private static Camera backCam;
    
    public override void Execute(INotification notification)
    {
        base.Execute(notification);
        
        // Returns before any case is handled once the first-time experience is finished.
        if (ApplicationVO.fte_complete) return;
        
        switch (notification.Name)
        {
            case "introStoryboardsComple":
                (Facade.RetrieveMediator("GreatDragon") as DragonMediator).StartDragonShow();   
                (Facade.RetrieveMediator("cityview") as CityMeditor).ShowDragonScene();
                
                CityMeditor.GetCityView().Lock = true;
                MainContainer.Instance.InitDragonStoryBoard();             
                
                HideUI();
                break;
            case "dragon_flyaway":
                CityMeditor.FadeinCityBuildings();
                SendNotification("dragonTransform");
                
                MainContainer.Instance.DestroyDragonStoryBoard();
                break;
            case "city_fadein_complete":
                // The argument 2 is passed through to ScaleToDefault as given.
                CityMeditor.GetCityView().ScaleToDefault(2);
                CityMeditor.GetCityView().Lock = false; 
                RevertUI();               
                SendNotification("cityAnimComplete");
                break;
        }   
    }
    
    private void HideUI()
    {
        GUI.backgroundColor = Color.black;
        GameObject backCamObj = new GameObject("back camera");
        // Depth -3 places this camera behind the others, so it only fills the screen with black
        // beneath them.
        backCam = backCamObj.AddComponent<Camera>();
        backCam.depth = -3;
        backCam.clearFlags = CameraClearFlags.Color;
        backCam.backgroundColor = Color.black;
        // A culling mask of 0 renders no objects; the camera only clears to its background colour.
        backCam.cullingMask = 0;
        
        Mainchrome.SetAlpha(0);
        
        // Turning off the UICamera stops NGUI input on the main camera while the dragon show
        // plays.
        MainContainer.Instance.cam.GetComponent<UICamera>().enabled = false;
    }
    
    private void RevertUI()
    {
        MainContainer.Instance.cam.GetComponent<UICamera>().enabled = true;
        Mainchrome.FadeIn(1);

        // The delay of 1.5 seconds outlasts the 1-second chrome fade-in, so the black backdrop
        // stays until the UI is visible again.
        UnityEngine.Object.Destroy(backCam.gameObject, 1.5f);
    }
    
    /// <summary>
    /// Looked up from the facade on each access rather than cached.
    /// </summary>
    private CityMeditor CityMeditor
    {
        get { return Facade.RetrieveMediator("cityview") as CityMeditor; }
    }
    
    private Mainchrome Mainchrome
    {
        get { return (Facade.RetrieveMediator("mainchrome") as MainchromeMediator).Mainchrome; }
    }
}
