/*
 * Loads the scene named in the body additively, leaving loaded scenes in place.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class OpenSceneCommand : SimpleCommand
{
    public override void Execute(INotification notification)
    {
        Application.LoadLevelAdditive((string)notification.Body);
    }
}
