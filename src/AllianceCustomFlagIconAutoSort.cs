/*
 * Creates icons for one flag section from table rows and lays them out in a ScrollView. When an
 * icon is clicked, it republishes that icon's sprite name, lock state and unlock rule, together
 * with this section's flagType, through FlagIconModifyHandler.
 */
using UnityEngine;
using System;

public class AllianceCustomFlagIconAutoSort : MonoBehaviour
{
  public AllianceCustomFlagIcon itemTemplate;
  public UIDraggablePanel draggablePanel;
  private int itemCount = 0;
  public String flagType;

  public EventHandler FlagIconModifyHandler;


  public void AddItem(CSV_AllianceFlag flagItem)
  {
    ScrollView sView = gameObject.GetComponent<ScrollView>();
    AllianceCustomFlagIcon item = Instantiate(itemTemplate) as AllianceCustomFlagIcon;
    item.SetFlag(flagItem);      
    item.ClickedHandler += pickIcon;
    // Icons sit 95 units apart along x in insertion order; for example, the third icon (itemCount
    // 2) lands at x 190.
    item.transform.localPosition = new Vector3(itemCount * 95, 0f, 0f);
    sView.AddItem(item.gameObject);
    itemCount += 1;
  }

  private void pickIcon(object sender, EventArgs e)
  {
    AllianceCustomFlagIcon icon = sender as AllianceCustomFlagIcon;
    string iconName = icon.flagIcon.spriteName;
    // activeInHierarchy is also false whenever the icon itself is inactive, even if the lock
    // overlay is enabled.
    bool locked = icon.lockIcon.gameObject.activeInHierarchy;
    string unlock_condition = icon.flagItem.unlock_condition;
    int unlock_value = icon.flagItem.value;
    FlagIconModifyHandler(this, new SelectEventArgs()
    {
      type = flagType, 
      icon = iconName,
      locked = locked,
      unlock_condition = unlock_condition,
      unlock_value = unlock_value
    });
  }
  public class SelectEventArgs: EventArgs
  {
    public string type;
    public string icon;
    public bool locked;
    public string unlock_condition;
    public int unlock_value;
  }
}
