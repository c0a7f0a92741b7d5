/*
 * Displays one enemy row in the fight list. Awake gives each entry of dragonList its own clone of
 * itemTemplate. SetData fills the name, alliance, power, rank and the dragon slots found under
 * those clones, and SetFighted switches the row between its normal and fought look. A Battle press
 * is reported through requestBattleHandler with the enemy index stored by SetData.
 */
using PrivetorUtilities;
using System.Collections.Generic;
using UnityEngine;

public class DragonArenaFightListItem : ListItem
{
    /// <summary>
    /// Receives the enemy index given to SetData, or -1 if SetData has not run.
    /// </summary>
    public delegate void RequestBattleHandler(int enemyidx);
    public RequestBattleHandler requestBattleHandler;

    static public string TypeName = "DragonArenaFightListItem";

    public GameObject[] dragonList;
    public GameObject itemTemplate;

    [AutoBind]
    public UILabel lblName;
    [AutoBind]
    public UILabel lblAlliance;
    [AutoBind]
    public UILabel lblRank;
    [AutoBind]
    public UILabel lblPower;

    [AutoBind]
    public UITexture texDirectionArrow;

    [AutoBind]
    public UISprite sprBg;

    [AutoBind]
    public UISprite sprBattle;

    [AutoBind]
    public UISprite sprWin;

    public Color lblNameColor;
    public Color lblAllianceColor;
    public Color lblRankColor;
    public Color lblPowerColor;
    public Color sprBgColor;
    public Color texDirectionArrowColor;

    public Color lblNameFightedColor;
    public Color lblAllianceFightedColor;
    public Color lblRankFightedColor;
    public Color lblPowerFightedColor;
    public Color sprBgFightedColor;
    public Color texDirectionArrowFightedColor;
    /// <summary>
    /// Three-way result set by SetFighted: 0 not yet fought, positive won, negative lost.
    /// </summary>
    int _bFighted = 0;
    int _enemyIdx = -1;
    
    public override string Type { get { return TypeName; } }

    public void Awake()
    {
        // One clone per slot. SetData and SetFighted later find each slot's
        // DragonArenaFightListDragonItem with GetComponentInChildren and skip any slot where none
        // is found.
        for (int i = 0; i < dragonList.Length; ++i)
        {
            GameObject formation = Instantiate(itemTemplate) as GameObject;
            Utils.AddChild(dragonList[i].transform, formation);
        }
    }
    public void SetData(int enemyindex, DragonArenaProxy.DragonArenaEnterResponseVO.DragonArenaEnemyVO enemy)
    {
        _enemyIdx = enemyindex;
        lblName.text = enemy.name;
        // A null or empty alliance name is shown as (-).
        if (string.IsNullOrEmpty(enemy.alliance_name))
        {
            lblAlliance.text = "(-)";
        }
        else
        {
            lblAlliance.text = "(" + enemy.alliance_name + ")";
        }
        lblPower.text = DI18n.T("dialogs.dragonarena.teampower") + ": " + enemy.power.ToString();
        lblRank.text = DI18n.T("dialogs.dragonarena.common.rank") + ": " + enemy.rank.ToString();
        // Every slot is reset first, so slots the new enemy leaves empty do not keep a previous
        // enemy's dragon when the row is reused.
        foreach (GameObject go in dragonList)
        {
            DragonArenaFightListDragonItem item = go.GetComponentInChildren<DragonArenaFightListDragonItem>();
            if (item != null)
            {
                item.Reset();
            }
        }
        Dictionary<int, string> formation = enemy.GetFormation();
        foreach (KeyValuePair<int, string> kvp in formation)
        {
            // Formation keys index dragonList directly, so each key must be within its bounds. The
            // level is looked up in dragon_level by the string form of the dragon constant, not by
            // the dragon name.
            DragonArenaFightListDragonItem item = dragonList[kvp.Key].GetComponentInChildren<DragonArenaFightListDragonItem>();
            if (item != null)
            {                
                item.SetData(kvp.Value, enemy.dragon_level[DragonArenaProxy.GetDragonConst(kvp.Value).ToString()]);
            }
        }
    }

    void OnBattle()
    {
        if (requestBattleHandler != null)
        {
            requestBattleHandler(_enemyIdx);
        }
    }

    public void SetFighted(int fighted)
    {
        _bFighted = fighted;
        foreach (GameObject go in dragonList)
        {
            DragonArenaFightListDragonItem item = go.GetComponentInChildren<DragonArenaFightListDragonItem>();
            if (item != null)
            {
                // Any non-zero value, win or loss, recolours the dragon slots in the same way.
                item.Fighted = (_bFighted != 0);
            }
        }
        if (_bFighted != 0)
        {
            
            sprBattle.gameObject.SetActive(false);
            sprWin.gameObject.SetActive(true);
            // The sign picks the badge: positive shows the win sprite and negative the lose
            // sprite. The Battle button is hidden in both cases.
            sprWin.spriteName = _bFighted > 0 ? "win_0(1)" : "lose_0(1)";

            lblName.color = lblNameFightedColor;
            lblAlliance.color = lblAllianceFightedColor;
            lblRank.color = lblRankFightedColor;
            lblPower.color = lblPowerFightedColor;
            sprBg.color = sprBgFightedColor;
            texDirectionArrow.color = texDirectionArrowFightedColor;
        }
        else 
        {
            // For an unfought enemy, the Battle button returns, the badge is hidden and the normal
            // colours are restored. This matters because rows are reused.
            sprBattle.gameObject.SetActive(true);
            sprWin.gameObject.SetActive(false);  

            lblName.color = lblNameColor;
            lblAlliance.color = lblAllianceColor;
            lblRank.color = lblRankColor;
            lblPower.color = lblPowerColor;
            sprBg.color = sprBgColor;
            texDirectionArrow.color = texDirectionArrowColor;
        }
    }
}
