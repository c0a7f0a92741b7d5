/*
 * Sets up the loading scene in order: model, then view, then controller, then the loading scene
 * itself.
 */
using PureMVC.Patterns;

public class LoadingSceneStartupCommand : MacroCommand
{
    protected override void InitializeMacroCommand()
    {
        AddSubCommand(typeof(InitializeModelCommand));
        AddSubCommand(typeof(InitializeLoadingSceneViewCommand));
        AddSubCommand(typeof(InitializeLoadingSceneControllerCommand));
        AddSubCommand(typeof(InitializeLoadingSceneCommand));
    }
}
