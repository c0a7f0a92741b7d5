using System;
using UnityEngine;
using PureMVC.Interfaces;

[RequireComponent(typeof(UIPanel))]
[ExecuteInEditMode]
public class DragonDetail : BuildingDetails
{
    public override string Description { get; set; }
    public bool HasDestroyButton { get; set; }

    /// <summary>
    /// Show max level for upgraded dragon.
    /// </summary>
    public GameObject maxLevelNode;

    /// <summary>
    /// Dragon life. 
    /// </summary>
    public UILabel lLife;

    /// <summary>
    /// Range of attack.
    /// </summary>
    public UILabel lRange;

    /// <summary>
    /// Defence ability.
    /// </summary>
    public UILabel lDefense;

    /// <summary>
    /// Melee attack ability.
    /// </summary>
    public UILabel lMeleeAttack;

    /// <summary>
    /// Range attack ability.
    /// </summary>
    public UILabel lRangedAttack;

    /// <summary>
    /// Dragon flying speed.
    /// </summary>
    public UILabel lSpeed;

    /// <summary>
    /// Troop carry capacity.
    /// </summary>
    public UILabel lLoad;

    public UISlider progressBar;
    public UISlider upgradeIndicator;

    public UIButtonMessage btnClose;

    public override void OnAdded()
    {

    }

    public override void Awake()
    {
        // With ExecuteInEditMode, Awake also runs in the editor; this stops the button and table
        // setup outside play mode. base.Awake is not called.
        if (!Application.isPlaying) return;

        InitConstructButton();
        InitSpeedupConstructionButton();
        InitInstantButton();
        InitRequirementTable();
    }

    protected override void InitRequirementTable()
    {
        // Replaces the field with a clone of the referenced table and parents it under the
        // draggable panel, so each call clones whatever the field holds.
        RequirementsTable = (RequirementsTable)UnityEngine.Object.Instantiate(RequirementsTable);
        RequirementsTable.transform.parent = this.draggablePanel.transform;
        RequirementsTable.transform.localPosition = new Vector3(20, -380, -1);
    }
}
