/*
 * Shows one alliance report row in a list. UpdateContent reads rowData as an
 * AllianceReportsResponse.ReportItem and sets the time, the icon for its type, the coloured from
 * and to names, and the win or fail icon. ClickItem raises clickItemHandler with the row data and
 * the clicked state.
 */
using System;
using System.Linq;

using UnityEngine;


public class AllianceReportItem : ListItem
{
    public static string TypeName = "AllianceReportItem";
    public event System.EventHandler<ListItem.ItemEventArgs> OnReportHandler;
    public override string Type
    {
        get { return TypeName;}
    }
    
    public UILabel lblDate;
    public UISprite attackIco;
    public UISprite attackEyeIco;
    public UILabel lblFrom;
    public UILabel lblFromName;
    public UILabel lblTo;
    public UILabel lblToName;
    
    private AllianceReportsResponse.ReportItem reportItem;

    public event System.EventHandler<ListItem.ItemEventArgs> clickItemHandler;

    public UISprite winIco;
    public UISprite failIco;
    public UISprite arrow;
    public void Start()
    {
        // Clears the name labels and hides the arrow; nothing in this class shows the arrow again.
        lblFromName.text = string.Empty;
        lblToName.text = string.Empty;
        arrow.gameObject.SetActive(false);
    }

    public override void UpdateContent()
    {
        reportItem = rowData as AllianceReportsResponse.ReportItem;
        // created_at is taken as a count of seconds. TimeSpan keeps whole days apart, so the label
        // shows only the hours, minutes and seconds within a day, each padded to two digits.
        // Example: 90061 seconds is 1 day and 1:01:01, so it shows as 01 : 01 : 01.
        long time = System.Convert.ToInt64(reportItem.created_at);
        System.TimeSpan dateTime = TimeSpan.FromSeconds(time);
        lblDate.text = (dateTime.Hours > 9 ?  dateTime.Hours.ToString(): "0" + dateTime.Hours) + " : "
            + (dateTime.Minutes > 9 ? dateTime.Minutes.ToString() : "0" + dateTime.Minutes) + " : " 
            + (dateTime.Seconds > 9 ? dateTime.Seconds.ToString() : "0" + dateTime.Seconds);
        



        // Only the type join shows attackIco; every other value, including null, shows
        // attackEyeIco.
        if (reportItem.type == "join")
        {
            attackIco.gameObject.SetActive(true);
            attackEyeIco.gameObject.SetActive(false);
        }
        else
        {
            attackIco.gameObject.SetActive(false);
            attackEyeIco.gameObject.SetActive(true);
        }
        // The bracketed hex codes are NGUI colour tags, which tint the from name red and the to
        // name green.
        StringFormatter.FormatTextFieldString(this.lblFrom, PrivetorUtilities.DI18n.T("common.from") + " : [dc0100]" + reportItem.from_name);
        StringFormatter.FormatTextFieldString(this.lblTo, PrivetorUtilities.DI18n.T("common.to") + ": [00c300]" + reportItem.to_name);
        // Results other than -1 or 1 hide both outcome icons.
        if (reportItem.result == -1)
        {
            winIco.gameObject.SetActive(false);
            failIco.gameObject.SetActive(true);
        }
        else if (reportItem.result == 1)
        {
            winIco.gameObject.SetActive(true);
            failIco.gameObject.SetActive(false);
        }
        else
        {
            winIco.gameObject.SetActive(false);
            failIco.gameObject.SetActive(false);
        }
    }

   
    public void ClickItem()
    {
        // A listener must be subscribed before any click arrives, because the event is raised
        // without a null check.
        clickItemHandler(this, new ListItem.ItemEventArgs(rowData, (int)ItemState.CLICKED_ITEM));
    }
}
