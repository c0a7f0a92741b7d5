/*
 * Builds a pop-up when the dialog is created: it reads the request data as IGenericPopData,
 * instantiates its template beside the dialog content and opens it, then gives the template's
 * panel its data and handlers.
 */
using UnityEngine;

public class GenericPopDialogMediator : DialogMediator<GenericPopDialog>
{
	public const string NAME = "GENERIC_POP_DIALOG_Mediator";
	
	private IGenericPopData popData;
	private AGenericPopPanel popPanel;
	
	private GameObject popGameobject;
	
	private GenericPopDialog container;

	public GenericPopDialogMediator() : base( NAME, "GENERIC_POP_DIALOG" ) { }
	
	protected override void OnDialogCreated( DialogOpeningRequestVO request )
	{
		base.OnDialogCreated( request );
		
		container = DialogContentComponent;
		popData = request.Data as IGenericPopData;
		
		Dialog.Title = popData.Title;
		popGameobject = Object.Instantiate( popData.Template ) as GameObject;
		// The local position and scale are read before reparenting and written back afterwards, so
		// the template keeps its own placement under the new parent.
		Vector3 pos = popGameobject.transform.localPosition;
		Vector3 scale = popGameobject.transform.localScale;
		popGameobject.transform.parent = container.transform.parent;
		popGameobject.transform.localPosition = pos;
		popGameobject.transform.localScale = scale;
		Dialog.Open( popGameobject, null, false );
		popPanel = popGameobject.GetComponent( popData.ComponentType ) as AGenericPopPanel;
		popPanel.SetData( popData.Data );
		popPanel.SetHandlers( popData.Handlers );
		
		// Runs only after the panel has its data, so any UpdateSize receiver on the content or its
		// ancestors sizes to the filled panel.
		Dialog.Content.SendMessageUpwards( "UpdateSize" );
	}
}
