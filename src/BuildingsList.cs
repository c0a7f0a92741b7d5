/*
 * A scroll list holding an item prefab and an icon atlas; its Parameters pair a building slot with
 * building type names.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildingsList : DScrollList
{
    public struct Parameters
    {
        public BuildingVO Slot;
        public IList<string> BuildingTypes;
    }

    public DListItem ItemPrefab;
    public UIAtlas IconsAtlas;

    protected override void Awake()
    {
        base.Awake();
    }
}
