/*
 * Displays one officer member row, with name, formatted might and rank icon, and supports an edit
 * mode for dismissing the member. In edit mode a checkbox appears; checking it hides the power
 * label, shows the remove button and sets the member's haveRemoved flag, and pressing remove
 * raises removeItemHandler with the member and 1. Because haveRemoved lives on the member data,
 * the Visible setter can restore the remove button when a recycled row is shown again.
 */
using System;
using PrivetorUtilities;
using UnityEngine;

public class AllianceOfficersMemberListItem : ListItem {
  public static string TypeName = "AllianceOfficersMemberListItem";
  public event EventHandler<ItemEventArgs> removeItemHandler;
  public UILabel nameLabel;
  public UILabel power;
  public UICheckbox checkBox;
  public UIImageButton removeButton;
  public UILabel removeLabel;
  public UISprite rankIco;

  public override string Type {

    get {
      return TypeName;
    }
  }

  private void Awake()
  {
    checkBox.gameObject.SetActive(false);
    removeButton.gameObject.SetActive(false);
    removeLabel.text = DI18n.T ("common.dismiss");
  }

  /// <summary>
  /// Assigning data both stores it and refreshes the labels, so the list only needs to set this
  /// property.
  /// </summary>
  public override object Data {
    set {
      rowData = value;
      SetData(rowData as AllianceMemberVO);
    }
    get {
      return rowData;
    }
  }

  public void SetData(AllianceMemberVO vo) {
    StringFormatter.FormatTextFieldString(nameLabel,vo.name);
    power.text = Utils.FormattedNumber(vo.might) + string.Empty;
    
    Vector3 initVec = nameLabel.transform.localPosition;
    // sVec copies the position before x is changed, so SetRank gets the original y and z with a
    // fixed x of 52.
    Vector3 sVec = new Vector3(initVec.x, initVec.y, initVec.z);
    initVec.x = rankIco.transform.localPosition.x + rankIco.transform.localScale.x;
    nameLabel.transform.localPosition = initVec;
    ArenaConstants.SetRank(rankIco, vo.arena_title, nameLabel, new Vector3(52, sVec.y, sVec.z));
  }

  public AllianceMemberVO vo {
    get {
      return rowData as AllianceMemberVO;
    }
  }

  public override void EnterEditMod(bool needAnimation = true) {
    checkBox.gameObject.SetActive(true);
    (rowData as AllianceMemberVO).haveRemoved = false;
    removeButton.gameObject.SetActive(false);
  }

  public override void QuitEditMod(bool needAnimation = true) {
    checkBox.gameObject.SetActive(false);
    checkBox.isChecked = false;
    removeButton.gameObject.SetActive(false);
  }


  private void ClickCheck() {
    if(checkBox.isChecked) {
      removeButton.gameObject.SetActive(true);
      power.gameObject.SetActive(false);
      (rowData as AllianceMemberVO).haveRemoved = true;
    } else {
      removeButton.gameObject.SetActive(false);
      power.gameObject.SetActive(true);
      (rowData as AllianceMemberVO).haveRemoved = false;
    }
  }

  public override void SetHandlers(System.Collections.Generic.Dictionary<string, System.EventHandler<ItemEventArgs>> handlers)
  {
    // The dictionary indexer throws if the RemoveOfficersMember key is absent.
    removeItemHandler += handlers["RemoveOfficersMember"];
  }

  private void Remove() {
    removeItemHandler(this,new ItemEventArgs(vo, 1));
  }

  public override bool Visible {
    get {
      return gameObject.activeInHierarchy;
    }
    // Showing the row hides the checkbox, then shows the remove button only for a member marked
    // haveRemoved.
    set {
      gameObject.SetActive(value);
      if(value) {
        checkBox.gameObject.SetActive(false);
        removeButton.gameObject.SetActive(false);
      }
      if(value && rowData != null && (rowData as AllianceMemberVO).haveRemoved) {
        removeButton.gameObject.SetActive(true);
      }
      else {
        removeButton.gameObject.SetActive(false);
      }
    }
  }
}
