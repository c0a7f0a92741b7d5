/*
 * Locks user input while a guidance task runs. Scrolling, moving buildings and the city's festival
 * UI are allowed only when no task is running.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class HandleGuidanceUserInputCommand : SimpleCommand
{
    public override void Execute(INotification notification)
    {
        base.Execute(notification);
        var guidanceProxy = Facade.RetrieveProxy("guidance") as GuidanceProxy;
		var _CityMeditor = Facade.RetrieveMediator("cityview") as CityMeditor;
        var allowUserInput = !guidanceProxy.HasTaskRunning;
        ScrollView.GlobalScrollable = allowUserInput;
        SlotBuildComponent.GlobalMovable = allowUserInput;
		var _CityView = _CityMeditor.GetCityView() as CityView;
        // The festival UI is left unchanged when the city mediator has no CityView.
        if (_CityView != null)
        {
            _CityView.AllowFestivalUI = allowUserInput;
        }
    }
}
