/*
 * Shows a level-up dialog for the first pending level-up message. On creation it hooks OnClaim,
 * reads that message's level and resource rewards, adjusts the claim button and collider, and
 * rebuilds the grid with one reward item per key. Claiming sends the stored level to the player
 * proxy.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelUPMediator : DialogMediator<LevelUp>
{
    public const string NAME = "levelup";

    int level;

    List<RewardVO> rewards = new List<RewardVO>();
    List<GameObject> rewardItems = new List<GameObject>();
    /// <summary>
    /// Key order sets the order of grid items and their name suffixes, 0 to 4.
    /// </summary>
    public static string[] rewardKeys = new string[] { "food", "wood", "stone", "ore", "gold" };

    public LevelUPMediator():base(NAME, NAME )
    { }

    
    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);

        LevelUp.OnClaim += OnClaim;
        // Only the first pending message is shown; with none, no layout or items are built.
        if (PlayerProxy.Instance.PlayerVO.levelup_message.Length == 0)
        {
            return;
        }
        LevelupMessage msg = PlayerProxy.Instance.PlayerVO.levelup_message[0];
        LevelUp.Level = msg.level;
        level = msg.level;
       

        Vector3 claimPos = LevelUp .btnClaim .transform .localPosition ;
        LevelUp.btnClaim.transform.localPosition = new Vector3(claimPos.x,-530,claimPos.z);
        (LevelUp.collider as BoxCollider ).size = new Vector3(590, 652, 1);

        (Dialog as DynamicSizeDialog).UpdateSize();
        rewards.Clear();
        ClearItems();
        for (int i = 0; i < rewardKeys.Length; i++)
        {
            string key = rewardKeys[i];
            // Reads current.rewards.resources by key; rewards[i] lines up with rewardKeys[i],
            // which item.Data relies on.
            int value = msg.current["rewards"]["resources"][key];
            rewards.Add(new RewardVO(key, value));

            RewardItem item = Object.Instantiate(LevelUp.itemTemplate) as RewardItem;
            item.Data = rewards[i];
            item.transform.parent = LevelUp.grid.transform;
            item.transform.localPosition = Vector3.zero;
            item.transform.localRotation = Quaternion.identity;
            item.transform.localScale = Vector3.one;
            item.name += i;
            rewardItems.Add(item.gameObject);
           
        }

        // Lays out the grid once, after all items are parented.
        LevelUp.grid.Reposition();
        
    }

    public void OnClaim(object target, System.EventArgs args)
    {
        PlayerProxy proxy = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
        // Claims the level saved when the dialog was created.
        proxy.LevelClaim(level);
    }

    public LevelUp LevelUp
    {
        get
        {
            return DialogContentComponent;
        }
    }

void ClearItems()
    {
        // Detaches first because Destroy is deferred to frame end, so the grid stops laying out
        // dying items.
        LevelUp.grid.transform.DetachChildren();
        foreach (GameObject o in rewardItems)
        {
            GameObject.Destroy(o);
        }
        rewardItems.Clear();

    }


}
