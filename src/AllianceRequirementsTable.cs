/*
 * Adds a row template and a grid to the requirements table, for callers that add their own rows.
 */
using UnityEngine;
using PrivetorUtilities;
public class AllianceRequirementsTable : RequirementsTable 
{
    public RequirementsTableItem resourceListItem;
    public UIGrid templateGrid;
}
