/*
 * Lets the player exchange soul pieces for one soul type at a time. Open takes the level-1 soul
 * list from GrottoProxy, requesting it first when it is not loaded. SetData rebuilds the grid in a
 * coroutine, shows the owned count and hooks up the slider and input handlers. Choosing an item
 * sets the type and the maximum amount and resets the amount to 0. The slider and the input text
 * mirror each other, and ExchangeSoul passes the type and amount to onExchange.
 */
using UnityEngine;
using PureMVC.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;

public class GrottoExchangePanel : MonoBehaviour, IUIPage
{

	public event EventHandler OpeningComplete;
	public event EventHandler ClosingComplete;
	public event EventHandler GoBack;  
    public UIGrid grid;
    public GrottoExchangePanelItem itemTemplate;

    public UISlider exchangeSlider;
    public UIInput exchangeInput;
    public XUILabel ownedNumLabel; 
    public UIImageButton exchangeButton;

    /// <summary>
    /// Both values come from the last chosen item. maxItemCount is the top of the slider range, so
    /// a slider value of 1.0 means maxItemCount.
    /// </summary>
    private int selectedSoulType = 0;
    private int maxItemCount = 1;

    public Action onDisplayInstruction;
    public Action<int, int> onExchange;

    private object data;
    public object Data
    {
        get
        {
            return data;
        }
        set
        {
            data = value;
        }
    }

	/// <summary>
	/// When the list has to be requested, the second callback closes the whole allianceGrotto
	/// dialog and nothing is drawn.
	/// </summary>
	public void Open()
	{
        if (GrottoProxy.Instance.SoulLv1List == null)
        {
            GrottoProxy.Instance.RequreSoulListForLv1((obj) => {
                this.SetData(GrottoProxy.Instance.SoulLv1List, GrottoProxy.Instance.SoulPieceQuantity);
            }, () => {
                DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
                dialogsProxy.CloseDialogByID("allianceGrotto");
            }, true, true);
        }
        else {
            this.SetData(GrottoProxy.Instance.SoulLv1List, GrottoProxy.Instance.SoulPieceQuantity);
        }

	}

    private void SetData(Dictionary<int, ulong> soulLv1List, uint quantity)
    {

		StartCoroutine(this.InitExchangeInfoPanel(soulLv1List, selectedSoulType));
        this.UpdateOwnedQuantity(quantity);
        exchangeSlider.eventReceiver = gameObject;
        exchangeSlider.functionName = "SliderChangeHandler";
        exchangeInput.OnChanged = InputChangeHandler;
	}

    public void UpdateOwnedQuantity(uint quantity)
    {
        ownedNumLabel.SetText(GrottoExploringFinish.GetOwnedXLabel(quantity, false), UIWidget.Pivot.Left);
    }

    /// <summary>
    /// Normalizes the text: empty becomes 0 and a negative number becomes 0. Unparsable text falls
    /// back to the previous text if that was a number or empty, and to 0 otherwise. The value then
    /// moves the slider, so 4 with max 10 gives 0.4, and a value above max, such as 15, is
    /// rewritten to 10.
    /// </summary>
    void InputChangeHandler(UIInput input, string prevstr, string curstr)
    {
        int pv;
        if (string.IsNullOrEmpty(curstr))
        {
            input.text = "0";
        }
        else if (int.TryParse(curstr, out pv))
        {
            if (pv < 0)
            {
                pv = 0;
            }
            input.text = pv + string.Empty;
        }
        else
        {
            if (int.TryParse(prevstr, out pv) || string.IsNullOrEmpty(prevstr))
            {
                input.text = prevstr;
            }
            else
            {
                input.text = "0";
            }
        }
        int sliderV = string.IsNullOrEmpty(input.text) ? 0 : int.Parse(input.text);
        // The receiver is detached while the value is set, so SliderChangeHandler is not called
        // back and does not overwrite the text being edited.
        GameObject reciever = exchangeSlider.eventReceiver;
        exchangeSlider.eventReceiver = null;
        if (maxItemCount != 0)
        {
            exchangeSlider.sliderValue = ((float)sliderV) / (float)maxItemCount;
        }
        else
        {
            exchangeSlider.sliderValue = 0;
        }
        if (sliderV > maxItemCount)
        {
            input.text = maxItemCount.ToString();
        }
        exchangeSlider.eventReceiver = reciever;
        exchangeButton.isEnabled = (maxItemCount == 0) ? false : true;
    }

    /// <summary>
    /// Truncates slider value times max, so 0.37 with max 10 gives 3. The button is disabled at 0.
    /// </summary>
    void SliderChangeHandler()
    {
        exchangeInput.text = ((int)(exchangeSlider.sliderValue * maxItemCount)) + string.Empty;
        exchangeButton.isEnabled = (int.Parse(exchangeInput.text) == 0) ? false : true;
    }

    void OnSelectItemUpdateData(int soulType, int selectedDefaultValue) {
        selectedSoulType = soulType;
        maxItemCount = selectedDefaultValue;
        exchangeSlider.sliderValue = 0;
        exchangeInput.text = "0";
        exchangeButton.isEnabled = false;
    }

    void ExchangeSoul()
    {
        int num = int.Parse(exchangeInput.text);
        if (onExchange != null)
        {
            onExchange(selectedSoulType, num);
        }
    }

    /// <summary>
    /// soulLv1List must hold a key for every soul.SoulType value, or the indexer throws
    /// KeyNotFoundException. The item whose position in enum order equals selectIndex starts
    /// checked.
    /// </summary>
    IEnumerator InitExchangeInfoPanel(Dictionary<int, ulong> soulLv1List, int selectIndex = 0) {

        int i = grid.transform.childCount - 1;
        while (i >= 0)
        {
            Destroy(grid.transform.GetChild(i).gameObject);
            i--;
        }
        // Destroy only takes effect at the end of the frame, so this wait lets the old items leave
        // the grid before the new ones are added and Reposition runs.
        yield return new WaitForEndOfFrame();

        int index = -1;
        foreach (soul.SoulType soulType in Enum.GetValues(typeof(soul.SoulType))) {
            
            index++;
            GrottoExchangePanelItem gameItem = Instantiate(itemTemplate) as GrottoExchangePanelItem;
            gameItem.transform.parent = grid.transform;
            gameItem.transform.localScale = Vector3.one;
            gameItem.transform.localPosition = new Vector3(0, 0, -1);
            gameItem.GetComponent<UICheckbox>().eventReceiver = gameItem.gameObject;
            gameItem.SetData((int)soulType, soulLv1List[(int)soulType]);
            gameItem.OnSelectItem += OnSelectItemUpdateData;
            gameItem.GetComponent<UICheckbox>().isChecked = (index == selectIndex);
        }

        grid.Reposition();
    }

    void DisplayInstruction()
    {
        if (this.onDisplayInstruction != null)
        {
            this.onDisplayInstruction();
        }
    }

	public void Close()
	{
	}
}
