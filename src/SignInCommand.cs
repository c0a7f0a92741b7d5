/*
 * Logs in through ApplicationProxy: develop builds read five values from a string dictionary in
 * the notification body, and other builds pass empty strings and "en".
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class SignInCommand : SimpleCommand
{

    public SignInCommand() : base()
    {
    }

    public override void Execute(INotification notification)
    {
        ApplicationProxy appProxy = Facade.RetrieveProxy("ApplicationProxy") as ApplicationProxy;
        if (AltatixVersion.IsDevelopVersion)
        {
            Dictionary<string, string> data = notification.Body as Dictionary<string, string>;
            // All five keys must be present, or the indexer throws KeyNotFoundException.
            appProxy.Login(data["mobileId"], data["naId"], data["admin"], data["password"], data["language"]);
        }
        else
        {
            appProxy.Login(string.Empty, string.Empty, string.Empty, string.Empty,"en");
        }
    }

}
