/*
 * Sets up a rename dialog from a DlgVO and passes the entered name back through a callback. When
 * the item is owned the dialog offers a plain use path; otherwise it offers a buy-and-use path. It
 * fills the item labels and sets the name input's length limit by target. The cancel handler
 * closes the dialog through the dialogs proxy. The use handler packs the name and target into a
 * dictionary for ChangeGeneralName. SetData must run before either handler, because both read
 * fields it sets.
 */
using System.Collections.Generic;
using UnityEngine;

public class GeneralRenameDialog : MonoBehaviour
{
    public UILabel lblItemOwned;
    public UILabel lblItemDesc;
    public UILabel lblIconName;
    public UIInput inputName;
    public LoadTexture spIconItem;
    public UISprite spIconRuby;
    public UIImageButton btnUse;
    public UIImageButton btnCancel;
    public UIImageButton btnBuyAndUse;
    public UILabel lblPrice;
    public UISprite GemBG;
    private DialogsProxy dlgProxy;
    private DlgVO dlgVO;
    public delegate void ChangeName(Dictionary<string, string> dict);
    /// <summary>
    /// The opener assigns this callback; while it is null, pressing the use button does nothing.
    /// </summary>
    public ChangeName ChangeGeneralName;

    public void SetData(DlgVO dlgVO)
    {
        this.dlgVO = dlgVO;
        // With at least one item owned the dialog shows Use and Cancel. With zero owned it shows
        // only the buy-and-use button with its ruby price, and no Cancel.
        if (dlgVO.item.ownedNum > 0)
        {
            btnBuyAndUse.gameObject.SetActive(false);
            lblPrice.gameObject.SetActive(false);
            spIconRuby.gameObject.SetActive(false);
            GemBG.gameObject.SetActive(false);
            btnUse.gameObject.SetActive(true);
            btnCancel.gameObject.SetActive(true);
        }
        else
        {
            btnBuyAndUse.gameObject.SetActive(true);
            lblPrice.gameObject.SetActive(true);
            spIconRuby.gameObject.SetActive(true);
            GemBG.gameObject.SetActive(true);
            btnUse.gameObject.SetActive(false);
            btnCancel.gameObject.SetActive(false);
        }
        this.spIconItem.spriteName = dlgVO.item.icon;
        this.lblIconName.text = dlgVO.item.title;
        this.lblItemOwned.text = PrivetorUtilities.DI18n.T("common.owned") + ": " + dlgVO.item.ownedNum.ToString();
        // A positive sale price replaces the list price: sale_price 80 with price 100 shows 80,
        // and sale_price 0 shows 100.
        this.lblPrice.text = dlgVO.item.sale_price > 0 ? dlgVO.item.sale_price.ToString(): dlgVO.item.price.ToString();
        // Cached here for OnCancelButtonPressed, which depends on SetData having run first.
        dlgProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
		
		// Dragon names are capped at 10 characters and the other listed targets at 16. An unlisted
		// target keeps the label and maxChars left by an earlier call.
		switch (dlgVO.target)
        {
            case "player":
                inputName.label.text = PrivetorUtilities.DI18n.T("dialogs.general.newname") + ": " + PrivetorUtilities.DI18n.T("common.inputlimit-2-16");
                inputName.maxChars = 16;
                break;
            case "city":
                inputName.label.text = PrivetorUtilities.DI18n.T("dialogs.general.newname") + ": " + PrivetorUtilities.DI18n.T("common.inputlimit-2-16");
                inputName.maxChars = 16;
                break;
            case "dragon":
                inputName.label.text = PrivetorUtilities.DI18n.T("dialogs.general.newname") + ": " + PrivetorUtilities.DI18n.T("common.inputlimit-2-10");
                inputName.maxChars = 10;
                break;
            case "alliance":
                inputName.label.text = PrivetorUtilities.DI18n.T("dialogs.general.newname") + ": " + PrivetorUtilities.DI18n.T("common.inputlimit-2-16");
                inputName.maxChars = 16;
                break;
       }		
		
        // Clears any name left over from a previous use of this dialog.
        inputName.text = string.Empty;
    }

    public void OnCancelButtonPressed()
    {
        dlgProxy.CloseCurrentDialog();
    }

    public void OnUseOrBuyAndUseButtonPressed()
    {
        // The name is sent as typed; the 2-character minimum shown in the label is not checked
        // here.
        if (ChangeGeneralName != null)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("name", inputName.text);
            dict.Add("target", dlgVO.target);
            // City and dragon requests also carry the dialog's city_id; player and alliance
            // requests carry only name and target.
            switch (dlgVO.target)
            {
                case "player":
                    break;
                case "city":
					dict.Add("city_id", dlgVO.city_id);
                    break;
                case "dragon":
                    dict.Add("city_id", dlgVO.city_id);
                    break;
            }

            ChangeGeneralName(dict);
        }
    }

    /// <summary>
    /// Input to SetData; the general field is not read in this file.
    /// </summary>
    public class DlgVO
    {
        public string target;
        public ShopItemVO item;
        public GeneralVO general;
        public string city_id;
    }
}
