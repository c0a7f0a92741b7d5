/*
 * Shows one flag part and decides from the player's alliance data whether it is unlocked.
 * Depending on the rule, it compares member count or might with the part's value, or looks for the
 * part's name among the alliance's unlocked flags.
 */
using UnityEngine;
using System;

public class AllianceCustomFlagIcon : MonoBehaviour
{
  // Fields
  public LoadTexture flagIcon;
  public LoadTexture lockIcon;
  public CSV_AllianceFlag flagItem;
  public EventHandler ClickedHandler;

  public void SetFlag(CSV_AllianceFlag flag)
  {
    flagItem = flag;
    flagIcon.spriteName = flag.name;
    // Parts with any other unlock_condition stay unlocked.
    bool unlock = true;
    if(flag.unlock_condition == "alliance_member")
    {
      int member_count = PlayerProxy.Instance.PlayerVO.alliance.member_count;
        unlock = member_count >= flag.value;
    }
    else if(flag.unlock_condition == "alliance_power")
    {
      long power = PlayerProxy.Instance.PlayerVO.alliance.might;
        unlock = power >= flag.value;
    }
    else if(flagItem.unlock_condition == "special")
    {
      int index = PlayerProxy.Instance.PlayerVO.alliance.unlocked_flags.FindIndex(delegate(AllianceFlagPartItemVO fi)
      {
        if (fi.name == flagItem.name) 
        {
          return true;
        }
        return false;
      });
      unlock = index != -1;
    }
    // The lock overlay's active state is what the auto-sort list later reads as the locked flag.
    lockIcon.gameObject.SetActive(!unlock);
  }

  private void OnClicked()
  {
    ClickedHandler(this, EventArgs.Empty);
  }
}
