/// <summary>
/// A guidance-dependant mediator of a slot view (city, fields): it registers the objects shown in
/// the slots of its SlotBuildComp with the guidance, by slot index.
/// </summary>
public class GuidanceDependantSlotsViewMediator : GuidanceDependantMediator
{
	/// <summary>
	/// The slot view whose slots RegisterGuidanceSlotByIndex reads; set by the subclass.
	/// </summary>
	protected SlotBuildComponent SlotBuildComp;

	public GuidanceDependantSlotsViewMediator(string name, object viewComponent = null)
	: base(name, viewComponent)
	{
	}

	/// <summary>
	/// Registers what slot index shows now under id; a slot with nothing in it registers nothing.
	/// </summary>
	protected void RegisterGuidanceSlotByIndex(int index, string id)
	{
		RegisterGuidanceDisplayObject(SlotBuildComp.GetSlotByIndex(index), id);
	}
}
