/*
 * Builds the main scene and reports load progress at fixed points, 0.5 once loading starts and 1
 * when the build completes. MainSceneViewVO carries the build config, the origin of the switch and
 * an optional callback.
 */
using System;
using SyveNia;
using UnityEngine;

public class MainScene : AbstractScene
{
    public MainScene()
    {
    }
    
    public override AbstractSceneBuilder SetupBuilder()
    {
        return new UnitySceneBuilder(true);
    }

    public override void Load(AbstractSceneVO config)
    {
        base.Load(config);
        // Reports half progress right after the build starts, since no intermediate build progress
        // is dispatched.
        DispatchLoadEvent(0, 0.5F);

    }

    protected override void OnSceneBuildComplete()
    {
        base.OnSceneBuildComplete();

        MainSceneViewVO data = BaseBuilder.Data as MainSceneViewVO;

        //dispatch city command
        ApplicationFacade.Instance.SendNotification("citycommand", data.from != MainSceneViewVO.MainSceneFromState.Default);
        
        if (data.OnBuildComplete != null)
            data.OnBuildComplete();

        // Dispatched last so that listeners treating 1 as completion run after the notification
        // and OnBuildComplete.
        DispatchLoadEvent(0, 1F);
    }
}

public class MainSceneViewVO : AbstractSceneVO
{
    public enum MainSceneFromState
    {
        Default = 0,
        DragonKeep = 1,
        DragonPvp = 2,
    }

    public Action OnBuildComplete = null;

    public MainSceneFromState from = MainSceneFromState.Default;

    public MainSceneViewVO() {
        // Sets the asset name the builder loads for this scene.
        MainAsset = "Main";
    }
}
