/*
 * Fills the popup's current-buff and next-buff rows from the soul set table for a given level and
 * passes OK clicks on to the mediator's callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class SoulBuffPopuPanel : MonoBehaviour {
    public UILabel currentBuffDesc;
    public UILabel nextBuffDesc;
    public SoulBuffProperty currentProperty;
    public SoulBuffProperty nextProperty;

    public Action onClickOkBtn;

    public void SetData(int minLevel)
    {
        // Level 0 means no set buff yet, so the current value is 0 instead of a table lookup.
        if (minLevel == 0)
        {
            currentBuffDesc.text = PrivetorUtilities.DI18n.T("dragonessence.none.buff");
        }
        else
        {
            currentBuffDesc.text = PrivetorUtilities.DI18n.T("dragonessence.rightnow.buff");
        }

        // At the table's row count there is no next level, so the next row repeats the current
        // value; with 5 rows and minLevel 5, both rows show GetSoulSetItem(5).value.
        if (minLevel == SoulDataTables.TSoulSet.Count())
        {
            nextBuffDesc.text = PrivetorUtilities.DI18n.T("dragonessence.maxlevel.buff");
        }
        else
        {
            nextBuffDesc.text = PrivetorUtilities.DI18n.T("dragonessence.nextlevel.buff", new Dictionary<string, object> { { "level", (minLevel + 1).ToString() } });
        }

        var curLevelValue = minLevel == 0 ? 0 : SoulProxy.GetSoulSetItem(minLevel).value;
        var nextLevelValue = minLevel == SoulDataTables.TSoulSet.Count() ? curLevelValue : SoulProxy.GetSoulSetItem(minLevel+1).value;

        currentProperty.SetData(curLevelValue);
        nextProperty.SetData(nextLevelValue);
    }

    /// <summary>
    /// Invokes the callback only when one has been assigned.
    /// </summary>
    void OnClickOK()
    {
        if(onClickOkBtn != null)
        {
            onClickOkBtn();
        }
    }

}
