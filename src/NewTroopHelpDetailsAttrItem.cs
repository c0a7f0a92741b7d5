/*
 * Fills one help row with an icon and a localized name and description, then stretches the row
 * background to the description height plus 50.
 */
using UnityEngine;
using PrivetorUtilities;

public class NewTroopHelpDetailsAttrItem : MonoBehaviour
{
	public UISprite attrBg;	
	public UISprite attrIcon;
	public UILabel attrName;
	public UILabel attrDesc;

    public void Init(string icon, string nameKey, string descKey)
    {
        attrIcon.spriteName = icon;
        attrName.text = DI18n.T(nameKey);
        attrDesc.text = DI18n.T(descKey);

        // The size is read after the text is set, so it reflects the new description.
        var bottom = attrDesc.Size().y;
        var bgScale = attrBg.transform.localScale;
        bgScale.y = bottom + 50;
        attrBg.transform.localScale = bgScale;
    }
}
