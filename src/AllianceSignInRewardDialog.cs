/*
 * Lists one reward row per sign_count entry when Data is assigned, stacking the rows vertically
 * under gameGrid.
 */
using PrivetorUtilities;
using UnityEngine;

public class AllianceSignInRewardDialog : MonoBehaviour
{
    public AllianceSignInRewardItemDialog itemTemplate;
    public GameObject gameGrid;
	/// <summary>
	/// Y position for the next row. It keeps its value between assignments, so a second Data
	/// assignment continues below the earlier rows.
	/// </summary>
	public float itemPosition;

    private AllianceSignInVO data;

    public AllianceSignInVO Data
    {
        get { return data; }
        set { data = value; rewardItem(); }
    }

    private void rewardItem()
    {
        foreach(var item in data.sign_count)
        {
            
            var signindata = UnityEngine.Object.Instantiate(itemTemplate) as AllianceSignInRewardItemDialog;
            signindata.transform.parent = gameGrid.transform;
            signindata.transform.localScale = UnityEngine.Vector3.one;
			signindata.transform.localPosition = new UnityEngine.Vector3(0, itemPosition, -2);
            signindata.SetData(item.Value, item.Key);
			
			// The step down uses the alliance section of the row when it has alliance rewards,
			// otherwise the personal section. It adds that section's local y, minus its
			// background's y scale, minus a 50-unit gap.
			if(item.Value.alliance.Count == 0)
			{
				itemPosition += signindata.personReward.transform.localPosition.y - signindata.personBg.transform.localScale.y - 50;
			}
			else
			{
				itemPosition += signindata.allianceReward.transform.localPosition.y - signindata.allianceBg.transform.localScale.y - 50;
			}
        }
    }
}
