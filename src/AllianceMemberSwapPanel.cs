/*
 * Builds a two-page slider: page 0 shows the member list and page 1 shows a lazily created details
 * view, which OpenPageAt fills with the member passed as data.
 */
using UnityEngine;
using PrivetorUtilities;

public class AllianceMemberSwapPanel : SliderSwapPanel {
  public GameObject memberList;
  public AllianceMemberDetailsInfo memberDetailsPrefab;
  private AllianceMemberDetailsInfo allianceMemberDetails;

  public override void Awake() {
    base.Awake();
    if(Application.isPlaying) {
      AddPageAt(0, "allianceMemberList", memberList);    
      // Reading MemberDetails here creates the details instance, so the field is already set when
      // OpenPageAt(1) uses it.
      AddPageAt(1, "allianceMemberDetails", MemberDetails.gameObject);
    }
  }

  public AllianceMemberDetailsInfo MemberDetails {
    get {
      if(allianceMemberDetails == null) {
        allianceMemberDetails = Instantiate(memberDetailsPrefab) as AllianceMemberDetailsInfo;
      }
      return allianceMemberDetails;
    }
  }

  public override void OpenPageAt(int index, object data = null, bool playAnim = true)
  {
    base.OpenPageAt(index, data, playAnim);
    switch(index) {
      case 0:
      break;
      case 1:
      allianceMemberDetails.SetData(data as AllianceMemberVO);
      break;
    }
  }
}
