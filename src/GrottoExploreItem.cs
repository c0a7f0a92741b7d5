/*
 * Renders one relic card in the explore list. SetData takes a tier from 0 to 3. It sets the tier's
 * translated name and colour, the relic and frame sprites, and an explore button that is enabled
 * only while the relic is unexplored. It also previews the rewards: this player's soul piece total
 * from GrottoProxy plus one item named after the relic's production. ManuExplore forwards the
 * stored tier to onExploreRelic.
 */
using System;
using UnityEngine;

public class GrottoExploreItem : MonoBehaviour
{

    public UILabel lblRelicName;
    public LoadTexture item1Texture;
    public UILabel item1Num;
    public LoadTexture item2Texture;
    public UILabel item2Num;
    public UIImageButton exploreBtn;
    public UISprite relicSprite;
    public UISprite relicFrame;

    /// <summary>
    /// Tier kept by SetData so ManuExplore can report it later.
    /// </summary>
    private uint relic;

    public Action<uint> onExploreRelic;

    public void SetData(uint relic, bool hasExplored = false)
    {
        this.relic = relic;
        // A tier outside 0 to 3 leaves the name label's previous text and colour unchanged.
        switch( relic )
        {
            case 0:
            {
                lblRelicName.text = PrivetorUtilities.DI18n.T("alliancerelic.common_relic.name");
                lblRelicName.color = GrottoVO.Relic_0_Color;
                break;
            }
            case 1:
            {
                lblRelicName.text = PrivetorUtilities.DI18n.T("alliancerelic.uncommon_relic.name");
                lblRelicName.color = GrottoVO.Relic_1_Color;
                break;
            }
            case 2:
            {
                lblRelicName.text = PrivetorUtilities.DI18n.T("alliancerelic.rare_relic.name");
                lblRelicName.color = GrottoVO.Relic_2_Color;
                break;
            }
            case 3:
            {
                lblRelicName.text = PrivetorUtilities.DI18n.T("alliancerelic.epic_relic.name");
                lblRelicName.color = GrottoVO.Relic_3_Color;
                break;
            }
        }
        // Sprite names are one-based, so tier 2 selects "grotto_relic_3" and "grotto_frame_3".
        relicSprite.spriteName = "grotto_relic_" + (relic + 1);
        relicFrame.spriteName = "grotto_frame_" + (relic + 1);

        // An explored relic gets a disabled button with the "searched" caption; an unexplored one
        // gets the active "search" caption.
        exploreBtn.isEnabled = !hasExplored;
        if( hasExplored )
        {
            exploreBtn.label.text = PrivetorUtilities.DI18n.T("alliancerelic.searched.button");
        }
        else
        {
            exploreBtn.label.text = PrivetorUtilities.DI18n.T("alliancerelic.search.button");
        }

        int production = GrottoProxy.Instance.GetProductionTotalSelf(( int ) relic);
        item1Texture.spriteName = "soulpiece";
        item1Num.text = "x" + production;

        string itemOne = GrottoProxy.GetRelicProductionName(( int ) relic);
        // The second reward icon's sprite is the lowercased production name, and its count is
        // fixed at one.
        item2Texture.spriteName = itemOne.ToLower();
        item2Num.text = "x1";

    }

    void ManuExplore()
    {
        // Does nothing when no handler is attached, for example on explored cards, which never
        // receive one.
        if( onExploreRelic != null )
        {
            onExploreRelic(relic);
        }
    }
}
