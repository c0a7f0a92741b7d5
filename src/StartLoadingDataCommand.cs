/*
 * Retrieves the proxy registered as "DataLoadProxy", casts it to LoadingDataProxy and calls its
 * Start after the base Execute.
 */
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class StartLoadingDataCommand : SimpleCommand
{
	
	public StartLoadingDataCommand() : base()
	{
	}

    public override void Execute(INotification notification)
    {
        base.Execute(notification);
        LoadingDataProxy loadingDataProxy = Facade.RetrieveProxy("DataLoadProxy") as LoadingDataProxy;
        loadingDataProxy.Start();
    }
}
