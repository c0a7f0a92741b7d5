/// <summary>
/// Requirement entry that uses BaseItem's ownership, icon and label behaviour as is.
/// </summary>
public class RequirementItem : BaseItem
{
}
