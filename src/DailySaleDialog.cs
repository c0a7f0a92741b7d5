/*
 * Builds a two-tab daily sale dialog by instantiating one panel prefab twice, with tab 0 holding
 * the default sale and tab 1 the special sale. Refresh reloads both panels, and FreshItem redraws
 * only the rows for one item name. A single shared label shows a countdown that depends on the
 * selected tab. It is recomputed on each tab change and whenever FreshTime is called.
 */
using UnityEngine;
using PrivetorUtilities;

public class DailySaleDialog : MonoBehaviour
{
    public TabPanel tabPanel;
    public GameObject dailySalePanelPrefab;
    public UILabel lblRemainTime;

    private DailySalePanel defaultSale;
    private DailySalePanel specialSale;

    private void Awake()
    {
        // Both tabs come from the same prefab. The saleType set below is what makes each panel
        // read default or special data, and Awake runs before Start, so it is set before Refresh
        // loads the panels.
        GameObject goDefaultSale = Instantiate( dailySalePanelPrefab ) as GameObject;
        tabPanel.AddPageAt( 0, "1", DI18n.T("specialpffers.dailyspecials.title"), goDefaultSale );
        GameObject goSepcialSale = Instantiate( dailySalePanelPrefab ) as GameObject;
        tabPanel.AddPageAt( 1, "2", DI18n.T("specialpffers.limittime.title"), goSepcialSale );
        
        defaultSale = goDefaultSale.GetComponent< DailySalePanel >();
        defaultSale.saleType = DailySalePanel.SaleType.Default;
        specialSale = goSepcialSale.GetComponent< DailySalePanel >();
        specialSale.saleType = DailySalePanel.SaleType.Special;

        // Switching tabs updates the countdown label at once instead of waiting for the next
        // FreshTime call.
        tabPanel.Navigation.ButtonSelected += OnNavigationButtonSelected;
    }

    void Start()
    {
        tabPanel.Navigation.OFFSET = 0;
        tabPanel.Navigation.BG_HEIGHT = 68;
        tabPanel.Navigation.Width = 360f;
        Refresh();
    }

    public void FreshItem( string item )
    {
        // An item can appear in both sale lists, so both panels are searched. A null result only
        // means that panel has no created row for it.
        DailySaleListItem defaultItem = defaultSale.FindItem( item );
        if( defaultItem != null )
        {
            defaultItem.Fresh();
        }
        DailySaleListItem specialItem = specialSale.FindItem( item );
        if( specialItem != null )
        {
            specialItem.Fresh();
        }
    }

    private void OnNavigationButtonSelected( object target, ButtonsListNavigation.EventArgs args )
    {
        int index = args.SelectedButtonIndex;
        SetRemainTime( index );
    }

    public void FreshTime()
    {
        SetRemainTime( tabPanel.CurrentPageIndex );
    }

    /// <summary>
    /// Index 0 shows the time until the default sale refreshes. Index 1 shows the special sale's
    /// end time minus the current server time, e.g. end 1000 and now 940 gives 60 seconds. Any
    /// other index leaves the label unchanged.
    /// </summary>
    private void SetRemainTime( int pageIndex )
    {
        if( pageIndex == 0 ) //defalut sale
        {
            int seconds = DailySaleProxy.Instance.WaitToFreshSeconds;
            lblRemainTime.text = DI18n.T( "specialpffers.refresh_times" ) + ": " + StringFormatter.FormatTime6( seconds );
        }
        else if( pageIndex == 1 )
        {
            // The label is blanked when there is no special sale id or its end time has already
            // passed.
            if( DailySaleProxy.Instance.SpecialDailySaleId > 0 && DailySaleProxy.Instance.specialEndAt >= ApplicationVO.CurrentServerTime )
            {
                int seconds = ( int )DailySaleProxy.Instance.specialEndAt - ApplicationVO.CurrentServerTime;
                lblRemainTime.text = DI18n.T( "specialpffers.left_times" ) + ": " + StringFormatter.FormatTime6( seconds );
            }
            else
            {
                lblRemainTime.text = string.Empty;
            }
        }
    }

    public void Refresh()
    {
        defaultSale.Fresh();
        specialSale.Fresh();
        SetRemainTime( tabPanel.CurrentPageIndex );
    }
}
