using PureMVC.Interfaces;
using UnityEngine;

/// <summary>
/// A mediator of one of the main scenes (city, fields, map) that SceneSwitch moves between: it
/// shows its view, locks it while the switch runs, and removes it when left.
/// </summary>
public interface ISceneMediator : IMediator
{
    void ShowView(bool isRefresh = true);

    void Remove();

    bool LockScene { get; set; }

    /// <summary>
    /// Where the dragon of the type stands in the scene.
    /// </summary>
    Transform GetDragonPoint(string dragonType);
}
