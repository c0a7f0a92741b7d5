/*
 * One entry on the general-assignment info page; InitItem fills its sprites and localized texts by
 * index, and AutoLayout then stretches the background to fit the text.
 */
using PrivetorUtilities;

public class AssignGeneralInfolItem:ListItem {
    public UILabel Info;
    public UISprite bg;
    public UISprite arrow;
    public UISprite header;
    public UILabel headerlabel;
    public int infoid;

    public void InitItem(int id)
    {
        infoid = id;
        // Only ids 0 to 3 are handled; any other id leaves every sprite and label as it was.
        switch (infoid)
        {
            case 0:
                header.spriteName = "gst_amazon";
                arrow.spriteName = "warline";
                headerlabel.text=DI18n.T("dialogs.general.assign.generalsofwar");
                Info.text= DI18n.T("dialogs.general.assign.warinfo");
                break;

            case 1:
                header.spriteName = "gst_zolmec";
                arrow.spriteName = "defenseline";
                headerlabel.text = DI18n.T("dialogs.general.assign.generalsofdefense");
                Info.text = DI18n.T("dialogs.general.assign.defenseinfo");
              break;
            case 2:
                header.spriteName = "gst_primus";
                arrow.spriteName = "resourceline";
                headerlabel.text = DI18n.T("dialogs.general.assign.generalsofresource");
                Info.text = DI18n.T("dialogs.general.assign.resourceinfo");
              break;
            case 3:
                header.spriteName = "gst_solarian";
                arrow.spriteName = "trooptrainline";
                headerlabel.text = DI18n.T("dialogs.general.assign.generalstroop");
                Info.text = DI18n.T("dialogs.general.assign.troopinfo");
               break;

            default:
               break;
        }
    }
    /// <summary>
    /// Sets the background's Y scale so its bottom lands 20 units below the Info label's bottom: a
    /// label at y -40 with height 100 ends at -140, so a background at y 0 gets scale 0 - (-140) +
    /// 20 = 160.
    /// </summary>
    public virtual void AutoLayout() {
        var size = Utils.Size(Info);
        var y = Info.transform.localPosition.y - size.y;
        var s = bg.transform.localScale;
        bg.transform.localScale = new UnityEngine.Vector3(s.x, bg.transform.localPosition.y - y+20, s.z);
    } 
}
