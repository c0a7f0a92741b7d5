/*
 * Finishes main-scene start-up: checks for a player level-up and ignores sounds prefixed FEMALE/
 * unless the language is en. It then announces that preloading is done and that there is a
 * level-up chest, before removing the loading scene.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class InitializeMainSceneCommande : SimpleCommand
{
    public InitializeMainSceneCommande()
    {
    }

    public override void Execute(INotification notification)
    {
        PlayerProxy.Instance.CheckLevelUp();

        if (GameSettings.getGameLanguage() != "en")
        {
            SoundManager.Instance.SoundNamePrefixesToIgnore.Add("FEMALE/");
        }

        SendNotification("preloadingCompleted");   
        SendNotification("haveLevelUpChest");
        // The main scene is up: the Loading scene goes.
        SendNotification("removeLoadingScene");
    }    
}
