/*
 * Fills a mine purchase popup. When the proxy's OpeningMine is 0 it shows generic buy texts.
 * Otherwise it works out the remaining reward period and shows the reward for the current rate and
 * for the previous rate, each taken from the manifest. The Get button buys whatever mine
 * OpeningMine names when it is pressed. The proxy is fetched in OnRegister, so registration must
 * come before any dialog is created.
 */
#region

using System;
using System.Collections.Generic;
using PrivetorUtilities;
using PureMVC.Interfaces;

#endregion

public class RubyminepopupMediator : DialogMediator<RubyminePopup>
{
    #region Methods

    public override void OnRegister()
    {
        base.OnRegister();
        rubymineProxy = Facade.RetrieveProxy("RubymineProxy") as RubymineProxy;
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        DialogContentComponent.GetHandler += OnPressGet;
        // OpeningMine 0 selects the generic texts; any other value is used as a key into the
        // manifest mine table.
        if (rubymineProxy.OpeningMine == 0)
        {
            Dialog.Title = DI18n.T("dialogs.rubymine.popup");
            DialogContentComponent.getLabel.text = DI18n.T("dialogs.rubymine.more");
            DialogContentComponent.Label1.text = DI18n.T("dialogs.rubymine.payget");
        }
        else
        {
            // Remaining time is the mine's end time minus the current server time, taken as
            // seconds.
            var time = TimeSpan.FromSeconds(rubymineProxy.RubyEnd(rubymineProxy.OpeningMine) -
                                            ApplicationVO.CurrentServerTime);
            int day;
            // With round_in_minute 0 a period is one day; otherwise whole remaining minutes are
            // divided into rounds, e.g. 1 day 2 h 30 min with rounds of 60 gives (1440+120+30)/60
            // = 26.
            if (ManifestProxy.manifestVO.rubymineProperty.round_in_minute == 0)
            {
                day = time.Days;
            }
            else
            {
                day = (time.Days * 24 * 60 + time.Hours * 60 + time.Minutes) /
                      ManifestProxy.manifestVO.rubymineProperty.round_in_minute;
            }
         
            // Incrementing makes a time inside the last period give index 1, so both
            // reward_rates[i] and reward_rates[i-1] exist when the range check passes.
            day++;
            int i = day;
            if (i <= 0 || i >= ManifestProxy.manifestVO.rubymineProperty.reward_rates.Length)
            {
                // Out of range returns with the Get handler already attached and no title or
                // labels set here.
                return;
            }
           
            Dialog.Title = DI18n.T("dialogs.rubymine.popup");
            var dictionary = new Dictionary<string, object>();
            var rateOut = (int) ManifestProxy.manifestVO.rubymineProperty.reward_rates.GetValue(i);
            var rateIn = (int) ManifestProxy.manifestVO.rubymineProperty.reward_rates.GetValue(i - 1);
            // Rates act as percentages of the mine pack with integer division, e.g. rate 150 and
            // pack 40 give 150*40/100 = 60.
            dictionary["num1"] =
                (rateOut * ManifestProxy.manifestVO.rubymineProperty.mine[rubymineProxy.OpeningMine].pack / 100)
                    .ToString();
            dictionary["num2"] =
                (rateIn * ManifestProxy.manifestVO.rubymineProperty.mine[rubymineProxy.OpeningMine].pack / 100)
                    .ToString();
            DialogContentComponent.Label1.text = DI18n.T("dialogs.rubymine.buynow", dictionary);
            DialogContentComponent.getLabel.text = DI18n.T("dialogs.rubymine.more");
        }
    }
    #endregion

    #region Statics

    public const string NAME = "RubyminepopupMediator";

    #endregion

    #region Constructors

    public RubyminepopupMediator()
        : base("RubyminepopupMediator", "rubymine_dialogpopup")
    {
    }

    #endregion
    #region Overrides of SimpleDialogMediator

    public void OnPressGet(object sender, EventArgs e)
    {
        rubymineProxy.BuyRubyMine(rubymineProxy.OpeningMine);
    }


    #endregion

    #region Implementation

    private RubymineProxy rubymineProxy;
    #endregion
}
