/*
 * Runs a two-page slider. Page 0 is the alliance list, and page 1 is an alliance detail view
 * created lazily from a prefab and parented under allianceInfo. Opening page 1 makes the title
 * visible, resets the detail view and fills it from the "vo" entry of the dictionary passed as
 * data. It then refreshes the view's scroll area.
 */
using UnityEngine;

public class AllianceSearchSwapPanel : SliderSwapPanel
{
    public GameObject allianceList;
    public GameObject allianceInfo;

    private AllianceDetailsInfo _allianceInfo;
    public AllianceDetailsInfo allianceDetailsPrefab;

    public override void Awake()
    {
        base.Awake();

        if (Application.isPlaying)
        {
            // Reading allianceDetails here creates and reparents the instance before the pages are
            // registered. Its local position and scale are then set relative to allianceInfo.
            allianceDetails.transform.localPosition = new Vector3(15, 0, 0);
            allianceDetails.transform.localScale = new Vector3(1f,1f,1f);
            AddPageAt(0, "allianceList", allianceList);
            AddPageAt(1, "allianceDetails", allianceInfo);
        }
    }

    public AllianceDetailsInfo allianceDetails
    {
        get
        {
            if (_allianceInfo == null)
            {
                _allianceInfo = Instantiate(allianceDetailsPrefab) as AllianceDetailsInfo;
				_allianceInfo.transform.parent = allianceInfo.transform;
            }

            return _allianceInfo;
        }
    }

    public override void OpenPageAt(int index, object data = null, bool playAni = true)
    {
        base.OpenPageAt(index, data, playAni);
        switch (index)
        {
            case 0:
                break;
            case 1:
                if (!allianceDetails.lblBasicTitle.gameObject.activeInHierarchy)
                {
                    allianceDetails.lblBasicTitle.gameObject.SetActive(true);
                }

                allianceDetails.InitUI();
                // The data must be a Dictionary<string, object> with a "vo" key holding an
                // AllianceVO. Null data or a missing key makes this line throw.
                allianceDetails.UpdateData((data as System.Collections.Generic.Dictionary<string, object>)["vo"] as AllianceVO, null);
                allianceDetails.GoBackButton.gameObject.SetActive(true);
                // Bounds are recalculated after the content changes, and then the scroll position
                // is reset to the start.
                _allianceInfo.GetComponent<ScrollView>().UpdateBounds();
                _allianceInfo.GetComponent<ScrollView>().ResetPosition();

                break;
        }
         
    }
}
