/*
 * Base mediator whose subclasses register display objects with the GuidanceProxy, which is looked
 * up by the name guidance on each access.
 */
using PureMVC.Patterns;
using PureMVC.Interfaces;

public class GuidanceDependantMediator : Mediator
{
	public GuidanceDependantMediator(string name, object viewComponent = null)
	: base(name, viewComponent)
	{
	}
	
	protected GuidanceProxy GuidanceProxy
	{
		get
		{
			return Facade.RetrieveProxy("guidance") as GuidanceProxy;
		}
	}
	
	protected void RegisterGuidanceDisplayObject(object displayObject, string id)
	{
		this.GuidanceProxy.RegisterDisplayObject(displayObject, id);
	}
}
