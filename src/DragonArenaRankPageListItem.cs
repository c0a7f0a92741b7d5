/*
 * Draws one leaderboard row from a DataValue: rank, player name, points and alliance in brackets.
 * Ranks 1 to 3 get a numbered icon, per-rank colours, an outline and a larger rank label. Every
 * other rank, including zero and negatives, gets the default colour and no effect.
 */
using UnityEngine;


public class DragonArenaRankPageListItem : ListItem
{
    [AutoBind] public UISprite sprTopRankIcon;
    [AutoBind] public UILabel lblRank;
    [AutoBind] public UILabel lblPlayerName;
    [AutoBind] public UILabel lblPoints;
    [AutoBind] public UILabel lblAlliance;

    public struct DataValue
    {
        public int Rank;
        public string PlayerName;
        public int Points;
        public string AllianceName;
    }

    private DragonArenaProxy.DragonArenaRankResponseVO.DragonArenaRankVO data;

    public float RankLabelDefaultSize = 28f;
    public float RankLabelTopRankSize = 36f;
    public Color DefaultRankColor = Color.white;

    public Vector2 TopRankFontOutlineDistances = Vector2.one;
    public Color[] TopRankFontColors = new Color[3];
    public Color[] TopRankFontOutlineColors = new Color[3];

    public override object Data
    {
        get
        {
            return base.Data;
        }
        set
        {
            base.Data = value;
            // The value is unboxed as DataValue, so any other type throws InvalidCastException,
            // and null throws as well.
            SeedData((DataValue)value);
        }
    }

    private void SeedData(DataValue data)
    {
        SeedRank(data.Rank);
        lblPlayerName.text = data.PlayerName;
        lblPoints.text = data.Points.ToString();
        // Both null and empty alliance names show as "(-)".
        if (string.IsNullOrEmpty(data.AllianceName))
        {
            lblAlliance.text = "(-)";
        }
        else
        {
            lblAlliance.text = "(" + data.AllianceName + ")";
        }
    }

    private void SeedRank(int rank)
    {
        lblRank.text = rank.ToString();

        // For rank 2, the sprite becomes "Leaderboard_2" and the colours come from index 1. Both
        // colour arrays therefore need at least three entries.
        if (rank <= 3 && rank > 0)
        {
            sprTopRankIcon.gameObject.SetActive(true);
            sprTopRankIcon.spriteName = "Leaderboard_" + rank;

            // Chained assignment gives the points, name and rank labels the same colour, and the
            // lines below do the same for the effect settings.
            lblPoints.color = lblPlayerName.color = lblRank.color = TopRankFontColors[rank - 1];
            lblPoints.effectStyle = lblPlayerName.effectStyle = lblRank.effectStyle = UILabel.Effect.Outline;
            lblPoints.effectColor = lblPlayerName.effectColor = lblRank.effectColor = TopRankFontOutlineColors[rank - 1];
            lblPoints.effectDistance = lblPlayerName.effectDistance = lblRank.effectDistance = TopRankFontOutlineDistances;

            // The label's local scale sets its size here, so the x and y scale act as the font
            // size.
            lblRank.transform.localScale = new Vector3(RankLabelTopRankSize, RankLabelTopRankSize, 1);
        }
        else
        {
            sprTopRankIcon.gameObject.SetActive(false);
            lblPoints.color = lblPlayerName.color = lblRank.color = DefaultRankColor;
            lblPoints.effectStyle = lblPlayerName.effectStyle = lblRank.effectStyle = UILabel.Effect.None;

            lblRank.transform.localScale = new Vector3(RankLabelDefaultSize, RankLabelDefaultSize, 1);
        }
    }
}
