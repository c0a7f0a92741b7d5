/*
 * Shows fortress population figures and lets the player edit the tax rate with a slider and a text
 * input kept in step. SetCityPanelData loads the figures and the current rate. Edits are clamped
 * to 0–100 and are sent through CityProxy only from the change button.
 */
using System.Collections.Generic;
using System;
using PrivetorUtilities;
using UnityEngine;

public class FortressOverview: MonoBehaviour {
    public UILabel lblHappiness;
    public UILabel lblPopLimit;
    public UILabel lblPopulation;
    public UILabel lblWorkers;
    public UILabel lblInTraining;

    public UILabel lblHappinessValue;
    public UILabel lblPopLimitValue;
    public UILabel lblPopulationValue;
    public UILabel lblWorkersValue;
    public UILabel lblInTrainingValue;
    public UILabel lblIdle;
    public UILabel lblIdleValue;
    public UIInput inputTax;
    public UISlider sliderTax;
    public UIImageButton btnChangeTaxRate;
    /// <summary>
    /// This is the rate loaded by SetCityPanelData or last accepted by the server, and it is restored whenever the input does not
    /// parse.
    /// </summary>
    private int currentRate;
    private void OnSliderChange() {
        // The slider's 0..1 range maps to a whole percent: 0.357 becomes 36, since Convert.ToInt32
        // rounds.
        inputTax.text = Convert.ToInt32(sliderTax.sliderValue * 100).ToString();
    }

    private void OnTaxRateSubmit() {
        int val = currentRate;
        // TryParse sets val to 0 on failure, so the fallback below restores currentRate instead of
        // using val. Parsed input is clamped: "150" becomes 100 and "-5" becomes 0.
        if(int.TryParse(inputTax.text, out val)) {
            val = Math.Min(val, 100);
            val = Math.Max(val, 0);
            sliderTax.sliderValue = val / 100.00f;
            inputTax.text = val.ToString();
        } else {
            sliderTax.sliderValue = currentRate / 100.0f;
            inputTax.text = currentRate.ToString();
        }
    }

    private void OnPressChangeTaxBtn() {
        int val = currentRate;
        // Same parse and clamp as on submit; the clamped value is written back before it is sent,
        // so the request carries 0 to 100.
        if(int.TryParse(inputTax.text, out val)) {
            val = Math.Min(val, 100);
            val = Math.Max(val, 0);
            inputTax.text = val.ToString();
            CityProxy proxy = CityProxy.GetInstance ();
            proxy.ChangeCityTaxRate(proxy.City.id.ToString(), inputTax.text, (string cityId, CityDetail cityVo)=> {
                ToasterProxy toastProxy = (ApplicationFacade.Instance.RetrieveProxy("toaster") as ToasterProxy);
                Dictionary<string, object> param = new Dictionary<string, object>();
                // currentRate changes only inside this callback, so until it runs, an unparsable
                // input still falls back to the old rate.
                currentRate = val;
                param["taxrate"] = val.ToString();
                toastProxy.ShowMessage(PrivetorUtilities.DI18n.T("toaster.taxchanged", param), "toaster_i", false);
            });
        } else {
            sliderTax.sliderValue = currentRate / 100.0f;
            inputTax.text = currentRate.ToString();
        }
    }

    public void SetCityPanelData(Dictionary<string, long> panel_data) {
        // Each key read here must be present, since the dictionary indexer throws
        // KeyNotFoundException otherwise. The long tax rate is cast to int and mapped to the
        // slider as rate / 100.
        currentRate = (int)panel_data["taxrate"];
        sliderTax.sliderValue = currentRate / 100.0f;
        inputTax.text = currentRate.ToString();
        
        lblHappiness.text = PrivetorUtilities.DI18n.T("common.happiness");
        lblIdle.text = PrivetorUtilities.DI18n.T("common.idle-population");
        lblInTraining.text = PrivetorUtilities.DI18n.T("dialogs.fortress.intraining");
        lblWorkers.text = PrivetorUtilities.DI18n.T("dialogs.fortress.workers");
        lblPopLimit.text = PrivetorUtilities.DI18n.T("dialogs.fortress.poplimit");
        lblPopulation.text = PrivetorUtilities.DI18n.T("common.population");
        
        lblHappinessValue.text = Utils.FormattedNumber(panel_data["happiness"]);
        lblIdleValue.text = Utils.FormattedNumber(panel_data["idle"]);
        lblPopulationValue.text = Utils.FormattedNumber(panel_data["population"]);
        lblInTrainingValue.text = Utils.FormattedNumber(panel_data["in_training"]);
        lblWorkersValue.text = Utils.FormattedNumber(panel_data["workers"]);
        lblPopLimitValue.text = Utils.FormattedNumber(panel_data["pop_limit"]);
    }
}
