/*
 * Renders one alliance member row: UpdateContent reads the row's member data, fills the second
 * label according to the shared static searchState, and places the name next to the rank icon;
 * SetSignedListData reuses that layout and then shows the signed label below the name.
 */
using PrivetorUtilities;
using UnityEngine;

public class AllianceMembersItem : DListItem {
  public UILabel lblName;
  public UILabel lblSigned;
  public UILabel lblCity;
  public UISprite rankIco;
  public AllianceMemberVO memberVO;

  public static string TypeName = "AllianceMembersItem";
  /// <summary>
  /// Shared by every row; a value matching none of the checks in UpdateContent leaves the second
  /// label empty.
  /// </summary>
  public static string searchState = "lastlogin";
  
  public override string Type {
    get {
      return TypeName;
    }
  }

  public void Start() {

  }

  public override void UpdateContent()  
  {
    memberVO = rowData as AllianceMemberVO;
		
    lblSigned.gameObject.SetActive(false);
    lblName.transform.localPosition = new Vector3(70f, -32f, -1.5f);
    lblName.text = memberVO.name;
    string temp = string.Empty;
    if(searchState == "lastlogin")
    {
      temp = memberVO.last_login_at; 
    }
    else if(searchState == "memberLevel")
    {
      temp = memberVO.level.ToString();
    }
    else if(searchState == "memberPosition")
    {
      temp = DI18n.T("alliances.role." + memberVO.role);
    }
    else if(searchState == "joinDate")
    {
      temp = memberVO.created_at;
    }
    else if(searchState == "might")
    {
      temp = Utils.FormattedNumber(memberVO.might);
    }
    lblCity.text = temp;
    Vector3 vec = lblName.transform.localPosition;
    // The name's x is the rank icon's x plus its x scale, so an icon at x 20 with scale 30 puts
    // the name at 50.
    vec.x = rankIco.transform.localPosition.x + rankIco.transform.localScale.x;
    lblName.transform.localPosition = vec;
    ArenaConstants.SetRank(rankIco, memberVO.arena_title, lblName,new Vector3(8f, vec.y, vec.z));
  }

  public void SetSignedListData()
  {
    UpdateContent();
    lblName.transform.localPosition = new Vector3(70, -20, -1.5f);
    lblSigned.gameObject.SetActive(true);
    lblSigned.transform.localPosition = new Vector3(70, -50, -1.5f);
  }
}
