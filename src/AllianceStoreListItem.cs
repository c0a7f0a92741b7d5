using System;

using UnityEngine;

using PrivetorUtilities;

/// <summary>
/// A list row whose Type reports its own static TypeName, AllianceStoreListItem, hiding the base
/// TypeName.
/// </summary>
public class AllianceStoreListItem : DListItem
{
    public UILabel playerName;
    public UILabel storeDesLab;
    public UILabel currentTime;




    public new static string TypeName = "AllianceStoreListItem";

    #region Properties

    public override string Type
    {
        get { return TypeName; }
    }

    #endregion
}
