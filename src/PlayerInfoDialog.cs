/*
 * Awake instantiates the detail and realm-switcher prefabs, adds them as pages of the top tab
 * panel under fixed keys with localized captions, and caches the detail's PlayerInfoDetail
 * component. BindDetailData only forwards the dictionary to that component, so it depends on Awake
 * having run first.
 */
using UnityEngine;
using System.Collections.Generic;
using PrivetorUtilities;

public class PlayerInfoDialog : MonoBehaviour
{
	public TabPanel topTabPanel;
    public GameObject playerInfoDetailPrefab;
    public GameObject realmSwitcherListPrefab;
    
    public GameObject goPlayerInfoDetail;
    public GameObject goRealmSwitcherList;
    public GameObject goChallengeSwapPanel;

    public PlayerInfoDetail playerInfoDetail;
    
    private void Awake()
    {
        goPlayerInfoDetail = Instantiate(playerInfoDetailPrefab) as GameObject;
        goRealmSwitcherList = Instantiate(realmSwitcherListPrefab) as GameObject;

        topTabPanel.AddPage("PlayerInfoDetail", DI18n.T("common.details"), goPlayerInfoDetail);
        topTabPanel.AddPage("PlayerInfoRealmSwitcher", DI18n.T("dialogs.tab.realms"), goRealmSwitcherList);

        playerInfoDetail = goPlayerInfoDetail.GetComponent<PlayerInfoDetail>();
    }
    
    public void BindDetailData(Dictionary<string, object> dict)
    {
        playerInfoDetail.BindData(dict);
    }
}
