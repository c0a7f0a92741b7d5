/*
 * Fills one row of the world boss damage leaderboard from a rank entry, or blanks the row.
 */
using UnityEngine;

public class WorldBossRankItem : MonoBehaviour
{
    public UILabel lblRandIndex;
    public UILabel lblPlayerName;
    public UILabel lblDamage;

    public void SetData(WorldBossVO.RankInfo rank, bool showLine = false)
    {
        // A null entry or a true showLine clears all three labels, leaving an empty row.
        if (rank == null || showLine == true)
        {
            lblRandIndex.text = string.Empty;
            lblPlayerName.text = string.Empty;
            lblDamage.text = string.Empty;
        }
        else
        {
            lblRandIndex.text = rank.rank.ToString();
            lblPlayerName.text = rank.name;
            lblDamage.text = PrivetorUtilities.Utils.NumSimlify(rank.damage);

            // A rank of 0 is shown as a dash instead of the number.
            if (rank.rank == 0)
            {
                lblRandIndex.text = "-";
            }
        }
    }
}
