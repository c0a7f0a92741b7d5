/*
 * Builds the ready state of the relic page. SetData restarts a coroutine that clears the relic
 * grid and adds cards one per frame. Unexplored relics come first and get the explore handler.
 * Explored relics follow with disabled buttons. During a manual refresh, each step waits four
 * frames instead of one, which stretches the rebuild out. SetData also updates the owned soul
 * piece label and the free refresh count shown on the refresh button.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class GrottoExploreReady : MonoBehaviour {

    public UIGrid relicGrids;
    public GrottoExploreItem exploreItemPrefab;
    public UILabel lblFreeIns;
    public XUILabel xlblOwned;
    public GrottoExploreFreshBtn freshBtn;

    public Action<uint> onExploreRelic;
    public Action onRefresh;

    /// <summary>
    /// Handle to the running rebuild, so a new SetData can cancel it.
    /// </summary>
    Coroutine relicListRoutine;

    public void SetData (GrottoVO.RelicList relicLists, uint quantity, bool manuRefresh = false)
    {
        // Stops an unfinished rebuild so two coroutines do not add cards to the same grid at once.
        if( relicListRoutine != null )
        {
            StopCoroutine(relicListRoutine);
        }
        relicListRoutine = StartCoroutine(SetRelicList(relicLists, manuRefresh));
        UpdateOwnedQuantity(quantity);
        UpdateFreshBtnLabel(relicLists.freeTimes);
    }

    IEnumerator SetRelicList (GrottoVO.RelicList relicLists, bool manuRefresh = false)
    {
        //destory all children
        int length = relicGrids.transform.childCount;
        // Iterates backwards because the children are destroyed by index.
        for( int i = length -1; i >= 0; i-- )
        {
            Destroy(relicGrids.transform.GetChild(i).gameObject);
        }

        // Destroy only takes effect after the current frame's update, so waiting lets the old
        // cards disappear before new ones are added and positioned.
        yield return new WaitForEndOfFrame();

        if( manuRefresh )
        {
            // With three extra yields, a manual refresh waits four frames in total between steps
            // instead of one.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
        }

        for( int i = 0; i < relicLists.unExporedlist.Count; i++ )
        {
            uint relic = relicLists.unExporedlist[i];
            GrottoExploreItem item = Instantiate(exploreItemPrefab) as GrottoExploreItem;
            // New cards are parented under the grid and given an identity local transform, so the
            // grid alone decides their position.
            item.transform.parent = relicGrids.transform;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.transform.localRotation = Quaternion.identity;
            item.SetData(relic, false);
            // Only unexplored cards get the explore handler; explored cards below are disabled and
            // left without one.
            item.onExploreRelic = onExploreRelic;
            // Asks the grid to lay its children out again on its next update, so each card slides
            // into place as it is added.
            relicGrids.repositionNow = true;

            yield return new WaitForEndOfFrame();

            if( manuRefresh )
            {
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
            }

        }

        for( int i = 0; i < relicLists.exportedList.Count; i++ )
        {
            uint relic = relicLists.exportedList[i];
            GrottoExploreItem item = Instantiate(exploreItemPrefab) as GrottoExploreItem;
            item.transform.parent = relicGrids.transform;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.transform.localRotation = Quaternion.identity;
            item.SetData(relic, true);
            relicGrids.repositionNow = true;

            yield return new WaitForEndOfFrame();

            if( manuRefresh )
            {
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
            }

        }

        // The immediate layout runs only on a normal rebuild; after a manual refresh the grid
        // relies on the repositionNow flags set per card.
        if( !manuRefresh )
        {
            relicGrids.Reposition();

        }

        // Requires the grid's grandparent to hold the ScrollView. Its bounds are refreshed because
        // the number of cards has changed.
        relicGrids.transform.parent.parent.GetComponent<ScrollView>().UpdateBounds();
    }

    public void UpdateOwnedQuantity(uint quantity)
    {
        xlblOwned.SetText(GrottoExploringFinish.GetOwnedXLabel(quantity, true), UIWidget.Pivot.Left);
    }

    public void UpdateFreshBtnLabel(uint freeTimes)
    {
        // Shows the free refresh count against the configured total, for example " [ff0000]2/3"
        // when 2 of 3 remain.
        string content = PrivetorUtilities.DI18n.T("alliancerelic.free_refresh.title" ) + " [ff0000]" + freeTimes + "/" + GrottoDataTables.Config.refresh_times_for_free ;
        lblFreeIns.text = content;
        freshBtn.SetButtons(freeTimes);
    }

    /// <summary>
    /// Builds the owned label contents: a 40-pixel soul piece icon followed by black "Owned: n"
    /// text.
    /// </summary>
    List<XUIContent> GetOwnedXLabel(uint quantity)
    {
        LabelXUIContent labelContent = new LabelXUIContent();
        labelContent.text = PrivetorUtilities.DI18n.T("common.owned") + ": " + quantity;
        labelContent.color = Color.black;
        TextureXUIContent textureContent = new TextureXUIContent();
        textureContent.textureSize = 40;
        textureContent.textureName = "soulpiece_thumb";
        List<XUIContent> contents = new List<XUIContent>() { textureContent, labelContent };
        return contents;
    }

    void ManuRefresh()
    {
        // Does nothing when no refresh handler is attached.
        if( onRefresh != null )
        {
            onRefresh();
        }
    }

}
