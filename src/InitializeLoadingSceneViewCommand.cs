/*
 * Builds the loading scene's view layer from the LoadingContainer passed as the body. The sign-in,
 * loading and emergency mediators wrap components found on its panels, and two dialog mediators
 * are added without a view. The sound manager is then rebuilt and registered.
 */
using System;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;
using PrivetorUtilities;

public class InitializeLoadingSceneViewCommand : SimpleCommand
{
    public InitializeLoadingSceneViewCommand()
    {      
    }

    public override void Execute(INotification notification)
    {
        // The body is dereferenced straight away, so it has to be a LoadingContainer whose panels
        // carry these components.
        LoadingContainer LoadingContainer = notification.Body as LoadingContainer;

        SignInViewMediator signInViewMediator = new SignInViewMediator(LoadingContainer.logPanel.GetComponent<SignInView>());
        Facade.RegisterMediator(signInViewMediator);

        LoadingPanelMediator loadMediator = new LoadingPanelMediator(LoadingContainer.loadingPanel.GetComponent<LoadingPanel>());
        Facade.RegisterMediator(loadMediator);

        EmergencyMediator emergencyMediator = new EmergencyMediator(LoadingContainer.emergencyPanel.GetComponent<EmergencyPanel>());
        Facade.RegisterMediator(emergencyMediator);

        LoadingSceneConfirmationDialogMediator loadingSceneConfirmationDialogMediator = new LoadingSceneConfirmationDialogMediator();
        Facade.RegisterMediator(loadingSceneConfirmationDialogMediator);

        TosDialogMediator tosDialogMediator = new TosDialogMediator();
        Facade.RegisterMediator(tosDialogMediator);

        InitSound();
    }

    private void InitSound()
    {
        // DestroyImmediate removes the existing sound object now rather than at the end of the
        // frame, before Instance is read again.
        UnityEngine.Object.DestroyImmediate(SoundManager.Instance.gameObject);

        SoundManager sm = SoundManager.Instance;

        UnityEngine.Object.DontDestroyOnLoad(sm.gameObject);
        sm.SoundLocationRootPath = "Sounds/";
        {
            string defaultChannelName = SoundChannel.BGM.ToString();
            sm.DefaultChannelName = defaultChannelName;
            // The BGM channel becomes the default and is listed among the channels not resumed
            // when returning from pause.
            sm.ChannelsToIgnoreWhenResumingFromPause.Add(defaultChannelName);
        }

        Facade.RegisterMediator(new SoundMediator(sm));
    }
}
