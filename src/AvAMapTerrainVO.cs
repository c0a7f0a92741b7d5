/*
 * AvA map tile that takes the player and alliance ids from the AvAProxy battle delegate and uses
 * them to choose a flag sprite name.
 */
using KBN;

public class AvAMapTerrainVO : MapTerrainVO
{
    public AvAMapTerrainVO()
        : base()
    {
    }

    public override string FlagName()
    {
        string flagName = null;

        // The checks run in priority order: own non-city tile, then allied tile, then enemy tile.
        // If none match, the result is null, meaning no flag.
        if (IsOccupiedByPlayer && type != "City")
        {
            flagName = "map_flag_occupied";
        }
        else if (IsAlliedToPlayer )
        {
            flagName = "map_flag_friend";
        }
        else if (IsOccupied && !IsOccupiedByPlayer && MapTerrainVO.currentPlayer != null && MapTerrainVO.currentPlayer.alliance != null &&
                  allianceId != 0 && allianceId > -1 && PlayerAllianceIdFactoryMethod() != allianceId)
        {
            // An enemy tile needs a positive allianceId that differs from the player's AvA
            // alliance, so an id of 0 or -1 never qualifies.
            flagName = "map_flag_enemy";
        }

        return flagName;
    }

    protected override int PlayerIdFactoryMethod()
    {
        AvAProxy proxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
        return proxy.BattleDelegate.PlayerPlayer.id;
    }

    protected override int PlayerAllianceIdFactoryMethod()
    {
        AvAProxy proxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
        return proxy.BattleDelegate.PlayerPlayer.ava_alliance_id;
    }
}
