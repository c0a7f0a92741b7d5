/*
 * Adapts the map tile popup to the alliance-battle map. It supplies the i18n key prefix and
 * chooses action buttons from the tile type and owner. The title shows owner name, might, alliance
 * and flag, looked up from AvAProxy's battle data. A fixed default flag is used when no alliance
 * flag is found.
 */
using UnityEngine;
using PrivetorUtilities;

public class AvAMapPop : MapPop
{
    public AllianceFlagView allianceFlagView;

    protected override string KeyPrefix()
    {
        return "ava.map.";
    }
    
    protected override string KeyPostfixNewDesc()
    {
        return ".description";
    }

    protected override ButtonState handleButtonState(MapTerrainVO vo, PlayerVO player, ButtonState state)
    {
        // For wonders and bonus tiles the owner is checked first against the local player and then
        // against the player's alliance, so an own tile never counts as only friendly. Types other
        // than these, Camp and Plain keep the state passed in.
        if (vo.type == "GreatWonder" || vo.type == "Wonder"
            || vo.type == "AttackTile" || vo.type == "DefenseTile" 
            || vo.type == "LifeTile" || vo.type == "SpeedTile") 
        {
            AvAProxy ava_proxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
            if(vo.playerId == ava_proxy.BattleDelegate.PlayerPlayer.id) {
                state = ButtonState.AVA_WILD_PLAYER;
            }
            else if(vo.allianceId == ava_proxy.BattleDelegate.PlayerPlayer.ava_alliance_id){
                state = ButtonState.AVA_WILD_FRIEND;
            }
            else {
                state = ButtonState.AVA_WILD_ENEMY;
            }
        }
        else if (vo.type == "Camp") 
        {
            state = ButtonState.AVA_CAMP_PLAYER; 
        }
        else if (vo.type == "Plain") 
        {
            state = ButtonState.AVA_PLAIN; 
        }
        return state;
    }

    protected override void SetTitle()
    {
        AvAProxy ava_proxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;

        // Without battle data the popup is left as it is.
        if (ava_proxy.BattleDelegate == null) {
            return;
        }
        
        if (btnBookMark != null) {
            btnBookMark.gameObject.SetActive(false);
        }
        
        if (btnEmail != null) {
            btnEmail.gameObject.SetActive(false);
        }
        
        btnAlliance.isEnabled = false;
        btnArrow.gameObject.SetActive(false);
        rankIco.gameObject.SetActive(false);

        // The key is built from the lowercased tile type. Example: "Camp" becomes
        // "ava.map.camp.description".
        lblMapDetails.text = DI18n.T(KeyPrefix() + vo.type.ToLower() + ".description");
        // Name, alliance and power default to the no-value text and are replaced only when the
        // tile's player is found below.
        txtName.text = DI18n.T("common.no-value");
        txtAlliance.text = DI18n.T("common.no-value");
        txtPower.text = DI18n.T("common.no-value");

        bool found_flag = false;

        if (_vo.type != "Plain") 
        {
            if (_vo.type == "Camp") {
                lblMapDetails.gameObject.SetActive(false);  
            } else {
                lblMapDetails.gameObject.SetActive(true);
            }

            AvABattleDelegate.Tiles tiles = ava_proxy.BattleDelegate.TilesTiles;
            // Each loop stops at its first match. A flag counts as found only when the player,
            // their alliance and that alliance's non-null flag are all present.
            foreach(AvABattleDelegate.Player player in tiles.players) 
            {
                if(player.id == vo.playerId) {
                    txtName.text = player.name;
                    txtPower.text = ""+player.might;
                    AvAProxy.AllianceResult all_result = ava_proxy.PeerGroupAlliances;
                    foreach(AvAProxy.Alliance ali in all_result.alliances) {
                        if(ali.id == vo.allianceId) {
                            txtAlliance.text = ali.name;
                            if(ali.flag != null) {
                                allianceFlagView.SetFlag(ali.flag);
                                found_flag = true;
                            }
                            break;
                        }
                    }
                    break;
                }
            }
        }

        if (!found_flag) {
            allianceFlagView.SetFlag(GetDefaultFlag());
        }
    }

    /// <summary>
    /// Returns a new flag instance on each call, built from fixed shape, pattern, emblem and colour
    /// values.
    /// </summary>
    private AllianceVO.FlagVO GetDefaultFlag()
    {
        return new AllianceVO.FlagVO {
            shape = "alliance_flag_shape1",
            pattern = "alliance_flag_pattern1",
            emblem = "alliance_flag_emblem1",
            shape_color = "FFFFFFFF",
            pattern_color = "FFFFFFFF",
            emblem_color = "FF4384FA"
        };
    }
}
