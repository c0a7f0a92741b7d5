/*
 * Registers the main scene's chat and world-boss proxies and fills the storyboard proxy with six
 * storyboards. The chat proxy gets the socket of the MainContainer passed as the body. The
 * storyboard proxy must already be registered under "storyboard".
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;
using PrivetorUtilities;

public class InitializeMainSceneModelCommand : PureMVC.Patterns.SimpleCommand
{
    #region const

    private const string STORYBOARD_BACKGROUND_IMAGE_ROOT = "UITextures/FTE/Storyboards/";
    
    #endregion
    
    #region override

    public InitializeMainSceneModelCommand()
    { }

    public override void Execute(PureMVC.Interfaces.INotification notification)
    {
        base.Execute(notification);

        MainContainer c = notification.Body as MainContainer;

        Facade.RegisterProxy(new ChatProxy(c.socket));
        Facade.RegisterProxy(new WorldBossProxy());
        InitStoryboardData();
    }
    #endregion

    private void InitStoryboardData()
    {
        var sp = Facade.RetrieveProxy("storyboard") as StoryboardProxy;
        
        // Each storyboard gets an id, its translated text, an image path of the root plus a
        // suffix, and a flag; only d passes false, and e and f share the d path.
        sp.RegisterStoryboard("a", DI18n.T("fte.storyboard.a"), STORYBOARD_BACKGROUND_IMAGE_ROOT + "a", true);
        sp.RegisterStoryboard("b", DI18n.T("fte.storyboard.b"), STORYBOARD_BACKGROUND_IMAGE_ROOT + "b", true);
        sp.RegisterStoryboard("c", DI18n.T("fte.storyboard.c"), STORYBOARD_BACKGROUND_IMAGE_ROOT + "c", true);
        sp.RegisterStoryboard("d", DI18n.T("fte.storyboard.d"), STORYBOARD_BACKGROUND_IMAGE_ROOT + "d", false);
        sp.RegisterStoryboard("e", DI18n.T("fte.storyboard.e"), STORYBOARD_BACKGROUND_IMAGE_ROOT + "d", true);
        sp.RegisterStoryboard("f", DI18n.T("fte.storyboard.f"), STORYBOARD_BACKGROUND_IMAGE_ROOT + "d", true);
    }
}
