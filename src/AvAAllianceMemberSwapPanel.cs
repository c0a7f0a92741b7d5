/*
 * Runs a two-page slider for alliance members. Page 0 is the member list, and page 1 is a details
 * view created from a prefab on first access. Opening page 1 passes the data, cast to
 * AllianceMemberVO, to that view's SetData.
 */
using UnityEngine;

public class AvAAllianceMemberSwapPanel : SliderSwapPanel
{
    public GameObject memberList;

    public AvAAllianceMemberDetailsInfo memberDetailsPrefab;
    private AvAAllianceMemberDetailsInfo allianceMemberDetails;

    public override void Awake()
	{
        base.Awake();

        if (Application.isPlaying)
        {
            AddPageAt(0, "allianceMemberList", memberList);
            // Reading MemberDetails here creates the details view, so it exists before page 1 can
            // be opened.
            AddPageAt(1, "allianceMemberDetails", MemberDetails.gameObject);
        }
    }

    public AvAAllianceMemberDetailsInfo MemberDetails
    {
        get
        {
            if (allianceMemberDetails == null)
            {
                allianceMemberDetails = Instantiate(memberDetailsPrefab) as AvAAllianceMemberDetailsInfo;
            }
            return allianceMemberDetails;
        }
    }

    public override void OpenPageAt(int index, object data = null, bool playAnim = true)
    {
        base.OpenPageAt(index, data, playAnim);

        switch (index)
        {
            case 0:
                break;
            case 1:
                // Uses the field directly and relies on Awake having already created the instance.
                allianceMemberDetails.SetData(data as AllianceMemberVO);
                break;
        }
    }
}
