/*
 * Runs shared post-login gameplay setup: it starts preloading background music as a coroutine on
 * MainContainer, then calls PostLogin at once without waiting for the preload.
 */
using System.Collections;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class CommonGameplayInitCommand : SimpleCommand
{
    public CommonGameplayInitCommand()
    {
    }

    public override void Execute(INotification notification)
    {
        base.Execute(notification);
        MainContainer.Instance.StartCoroutine(InitBGMPreload());
        (Facade.RetrieveProxy(ApplicationProxy.NAME) as ApplicationProxy).PostLogin();
    }

    private IEnumerator InitBGMPreload()
    {
        string[] bgmList = { "ambience_long", "battle_track", "defeat", "victory" };
        foreach (string bgm in bgmList)
        {
            // Each clip waits one second first, so the four loads are spread over about four
            // seconds.
            yield return new WaitForSeconds(1);
            AssetManagerInternal.Instance.LoadAsset(new Object(), bgm, string.Empty, typeof(AudioClip), null, false);
        }
    }
}
