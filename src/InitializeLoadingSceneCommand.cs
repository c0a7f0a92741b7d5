/*
 * Applies the saved music and sound-effect settings to the sound proxy, then starts the default
 * main background music.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class InitializeLoadingSceneCommand : SimpleCommand
{
    public InitializeLoadingSceneCommand()
    {
    }

    public override void Execute(INotification notification)
    {
        base.Execute(notification);
        InitSound();
    }

    private void InitSound()
    {
        SoundProxy sp = Facade.RetrieveProxy("sound") as SoundProxy;
        // A channel is muted when its setting is off.
        sp.SetChannelMuteStatus(SoundChannel.BGM, GameSettings.GetMusic() == false);
        sp.SetChannelMuteStatus(SoundChannel.SFX, GameSettings.GetSFX() == false);
        sp.PlayDefaultMainBGM();
    }
}
