/*
 * Shows one reward's icon, name and quantity, and raises OnClaim when Claim runs and a handler is
 * attached.
 */
using System;
using UnityEngine;

public class SingleItemReward : MonoBehaviour
{
    public LoadTexture itemIcon; 
    public UILabel lblItemNum;
    public UILabel lblName;
    public UILabel lblClaim;

    public event EventHandler OnClaim;

    private void Claim()
    {
        if (OnClaim != null)
        {
            OnClaim(this, EventArgs.Empty);
        }
    }

    public void UpdateState(SingleItemRewardArgs args)
    {
        // A null item leaves the labels and icon unchanged. A num of 5 shows as "x5".
        if(args.item != null)
        {
            lblItemNum.text = "x"+args.num;
            lblName.text = args.item.title;
            itemIcon.spriteName = args.item.icon;
        }
    }
}
