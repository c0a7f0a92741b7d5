/*
 * A list item whose data is a texture name: setting the data loads that texture into the image,
 * and a click raises ClickAdsHandler.
 */
using UnityEngine;


public class AdsPic : ListItem
{
    public System.EventHandler ClickAdsHandler;
    public LoadTexture image;

    public static string TypeName = "AdsSummaryListItem";

    public override string Type
    {
        get
        {
            return TypeName;
        }
    }

    public override object Data
    {
        get
        {
            return base.Data;
        }
        set
        {
            base.Data = value;

            AssetManager.Instance.LoadTexture(value as string, (Texture2D tex) =>
            {
                // A failed load leaves the earlier texture showing.
                if (tex)
                {
                    image.mainTexture = tex;
                }
            },image,"UITextures/General/" + value);
        }
    }
    void ClickAds()
    {
        // With no subscribers the handler is null, so the call is skipped.
        if (ClickAdsHandler != null)
        {
            ClickAdsHandler(this, System.EventArgs.Empty);
        }
    }

}
