/*
 * Builds a scene with UnitySceneBuilder and reports completion to listeners by dispatching a load
 * event of exactly 1 when the build ends. Build progress is only logged, so listeners see no
 * intermediate values.
 */
using System;
using SyveNia;
using UnityEngine;

//---------------------------------------------------------
public class LoadingScene : AbstractScene
{
    public LoadingScene() {
    }

    public override AbstractSceneBuilder SetupBuilder()
    {
        return new UnitySceneBuilder(true);
    }

    protected override void OnSceneBuildComplete()
    {
        base.OnSceneBuildComplete();
        DispatchLoadEvent(0, 1F);
    }

    protected override void OnSceneBuildProgressUpdate(Single percent)
    {
        base.OnSceneBuildProgressUpdate(percent);
        Debuger.Log("LoadingScene OnSceneBuildProgressUpdate " + percent);
    }
}
