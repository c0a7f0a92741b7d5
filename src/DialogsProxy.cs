using System;
using PureMVC.Patterns;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;

	/**
	 * A Proxy keeping the registered and opened dialogs.
	 */
	public partial class DialogsProxy : Proxy
	{
		/// <summary>
		/// Name under which this proxy is registered with the PureMVC facade.
		/// </summary>
		public const string NAME = "dialogs";
		
		/// <summary>
		/// Asked before a queued or waitInQueue dialog may open; returning false keeps it in the
		/// queue.
		/// </summary>
		public delegate bool PermitWaitingInQueueDialogs();
		
		private bool blackListMode = false;
		
		public PermitWaitingInQueueDialogs PermitWaitingInQueueDialogsCallback;
		
		private class ExceptionMessage
		{
			public const string ALREADY_REGISTRED = "already registred";
			public const string NOT_REGISTRED = "not registred";
			public const string CANNOT_UNREGISTER_OPENED_DIALOG = "dialog cannot be unregistred since it's currently opened";
		}
		
		
		/// <summary>
		/// dialogID - DialogVO
		/// </summary>
		private IDictionary<string, DialogVO> registredDialogs = new Dictionary<string, DialogVO>();
		
		/// <summary>
		/// dialogID - mediator types
		/// </summary>
		private IDictionary<string, List<System.Type>> dialogMediatorsTemplates = new Dictionary<string, List<System.Type>>();
		
		/// <summary>
		/// Lista de ids de diálogos que abren otros diálogos, y por tanto se cierran de formas diferentes.
		/// </summary>
		
		private IList<string> blackList = new List<string>(); 
		
		private List<DialogVO> openedDialogs = new List<DialogVO>();
		
		/// <summary>
		/// dialog - DialogOpeningRequestVO
		/// </summary>
		private Dictionary<DialogVO, DialogOpeningRequestVO> openedDialogsRequests = new Dictionary<DialogVO, DialogOpeningRequestVO>();
		
		
		public struct OpenDialogRequest
        {
            public string DialogID;
            public object Data ;
		    public bool GoBack ;
		    public object DialogParams ;
		    public bool AlwaysOnTop ;
		    public bool WaitInQueue ;
        }
		
		private Queue<OpenDialogRequest> openDialogRequestQueue = new Queue<OpenDialogRequest>();
		private Queue<OpenDialogRequest> openDialogRequestQueueTemporary = new Queue<OpenDialogRequest>();
		
		/// <summary>
		/// type - DialogTypeVO
		/// </summary>
		private Dictionary<string, DialogTypeTemplateVO> dialogTypeTemplates = new Dictionary<string, DialogTypeTemplateVO>();
		
		public DialogsProxy() : base(NAME) { }

		#region Blacklist

		/// <summary>
		/// Turning the mode off opens at most one waiting request, and only if the permission
		/// callback and the guidance proxy allow it.
		/// </summary>
		public bool BlackListMode
		{
			set
			{
				blackListMode = value;
				// comprueba si ha permitido la salida de la cola a los diálogos en espera.
				if(!value)
					CheckWaitingInQueueDialogsPermission();
			}
			get
			{
				return blackListMode;
			}
		}

		/// <summary>
		/// Duplicates are kept, so an id added twice needs two UnregisterBlackList calls before it
		/// can open again.
		/// </summary>
		public void RegisterBlackList(string dialogID)
		{
			blackList.Add(dialogID);
		}

		public void UnregisterBlackList(string dialogID)
		{
			if(blackList.Contains(dialogID))
				blackList.Remove(dialogID);
		}

		#endregion

		#region Dialogs
		
        /// <summary>
        /// Gets the dialog identifiers.
        /// </summary>
        /// <value>The dialog identifiers.</value>
		public ICollection<string> RegistredDialogIdentifiers
		{
			get 
			{
				return registredDialogs.Keys;
			}
		}
		
		/// <summary>
        /// Registers a dialog from a list of dialog mediator indicated in the var.
        /// </summary>
        /// <param name="mediatorTypes">Mediator types created to show the dialog.</param>
        /// <param name="contentPath">Path where content should be loaded from through AssetBundles.</param>
        /// <param name="id">Identifier.</param>
        /// <param name="type">Dialog type id.</param>
        /// <param name="contentPrefab">Game Object containing the main dialog prefab.</param>
        /// <param name="title">Text to show in the title.</param>
        /// <param name="hasCloseButton">Whether or not this dialog has a close button.</param>
        /// <param name="dialogParams">Initialization parameters for the dialog.</param>
        /// <param name="alwaysOnTop"> </param>
        /// <exception cref="System.ArgumentException">
        /// If a dialog with that id has already been registred
        /// </exception>
		public void RegisterDialog(List<System.Type> mediatorTypes, string contentPath, string id, string type, GameObject contentPrefab = null, string title = null, bool hasCloseButton = true, object dialogParams = null, bool alwaysOnTop = false, bool waitInQueue = false)
		{
			// Dictionary.Add throws ArgumentException if mediator types are already stored for
			// this id.
			RegisterDialog(contentPath, id, type, contentPrefab, title, hasCloseButton, dialogParams, alwaysOnTop, waitInQueue);
			dialogMediatorsTemplates.Add(id, mediatorTypes);
		}
		

        /// <summary>
        /// Registers a dialog.
        /// </summary>
        /// <param name="type">Dialog type id.</param>
        /// <param name="id">Identifier.</param>
        /// <param name="contentPath">Path where content should be loaded from through AssetBundles.</param>
        /// <param name="contentPrefab">Game Object containing the main dialog prefab.</param>
        /// <param name="title">Text to show in the title.</param>
        /// <param name="hasCloseButton">Whether or not this dialog has a close button.</param>
        /// <param name="dialogParams">Initialization parameters for the dialog.</param> 
        /// <param name="alwaysOnTop"> </param> 
        /// <exception cref="System.ArgumentException">
        /// If a dialog with that id has already been registred
        /// </exception>
		public void RegisterDialog(string contentPath, string id, string type, GameObject contentPrefab = null, string title = null, bool hasCloseButton = true, object dialogParams = null, bool alwaysOnTop = false, bool waitInQueue = false)
        {
			// The dialog type must be registered with RegisterDialogTypeTemplate before any dialog
			// of that type.
			if(!dialogTypeTemplates.ContainsKey(type))
				throw new System.ArgumentException(ExceptionMessage.NOT_REGISTRED, "type");
			if(IsDialogRegistred(id))
				throw new System.ArgumentException(ExceptionMessage.ALREADY_REGISTRED, "id");
									
			// This instance is only a template: every opening builds its own DialogVO from it.
			registredDialogs.Add(id, new DialogVO(contentPath, id, type, contentPrefab, title, hasCloseButton, dialogParams, alwaysOnTop, waitInQueue));
		}
		
		/// <summary>
		/// Unregisters a dialog.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <exception cref="System.ArgumentException">
        /// If a dialog with that id has not been registred
        /// </exception>
		/// <exception cref="System.InvalidOperationException">
        /// If the dialog is opened when attempting to unregister it.
        /// </exception>
		public void UnregisterDialog(string id)
		{
			if(!IsDialogRegistred(id))
				throw new System.ArgumentException(ExceptionMessage.NOT_REGISTRED, "id");
			
			if(IsDialogOpened(id))
				throw new System.InvalidOperationException(ExceptionMessage.CANNOT_UNREGISTER_OPENED_DIALOG);
			
			registredDialogs.Remove(id);
			dialogMediatorsTemplates.Remove(id);
		}
		
		public bool IsDialogRegistred(string dialogID)
		{
			return registredDialogs.ContainsKey(dialogID);
		}
		

        /// <summary>
        /// Gets the dialog.
        /// </summary>
        /// <returns>The dialog.</returns>
        /// <param name="id">Identifier.</param>
        /// <exception cref="System.ArgumentException">
        /// If a dialog with that id has not been registred
        /// </exception>
		public DialogVO GetDialog(string id)
		{
			if(!IsDialogRegistred(id))
				throw new System.ArgumentException(ExceptionMessage.NOT_REGISTRED, "id");
			
			return registredDialogs[id];
		}
		
		/// <summary>
		/// Gets the opened dialogs requests.
		/// </summary>
		/// <value>The opened dialogs requests.</value>
		public List<DialogOpeningRequestVO> OpenedDialogsRequests
		{
			get
			{
				List<DialogOpeningRequestVO> list = new List<DialogOpeningRequestVO>();
				// Follows the display order of openedDialogs. Every opened dialog has a request
				// entry, because both are added in the same OpenDialog call.
				for(int i = 0; i < numOpenedDialogIdentiers; ++i)
				{
					list.Add(openedDialogsRequests[openedDialogs[i]]);
				}
				return list;
			}
		}
		
		private DialogVO FindOpenedDialogByID(string dialogID)
		{
			return openedDialogs.Find(
				delegate(DialogVO obj)
				{
					return obj.ID == dialogID;
				}
			);
		}
		
		/// <summary>
		/// The caller must make sure the id is open. Find returns null otherwise, and
		/// Dictionary.Remove throws on a null key. If the id is open more than once, only the first
		/// instance in the list is removed.
		/// </summary>
		private DialogVO RemoveOpenedDialogByID(string dialogID)
		{
			var dialog = FindOpenedDialogByID(dialogID);
			
			openedDialogs.Remove(dialog);
			openedDialogsRequests.Remove(dialog);
			
			return dialog;
		}
		
		#endregion
		
		#region Opened Dialogs
		
		
		/// <summary>
		/// Gets the opened dialog identifiers.
		/// </summary>
		/// <value>The opened dialog identifiers.</value>
		public List<string> OpenedDialogIdentifiers
		{
			get
			{
				return openedDialogs.Select(arg => arg.ID).ToList();
			}
		}
			
		/// <summary>
		/// Rebuilds the identifier list on every read, so each call costs a pass over the opened
		/// dialogs.
		/// </summary>
		private int numOpenedDialogIdentiers
		{
			get
			{
				return OpenedDialogIdentifiers.Count;
			}
		}
		
		public bool HasOpenedDialog
		{
			get
			{
				return numOpenedDialogIdentiers > 0;
			}
		}
		
		public bool IsDialogOpened(string id)
		{
			return OpenedDialogIdentifiers.Contains(id);
		}
		
		/// <summary>
		/// The last entry is the current dialog. Throws when nothing is open, so read it only after
		/// HasOpenedDialog.
		/// </summary>
		private string openedDialogIdentifiersPeek
		{
			get
			{
				return OpenedDialogIdentifiers[numOpenedDialogIdentiers - 1];
			}
		}
		
		/// <summary>
		/// Gets the identifier of the current opened dialog.
		/// </summary>
		/// <value>The current opened dialog identifier.</value>
		public string CurrentOpenedDialogID
		{
			get
			{
				return HasOpenedDialog ? openedDialogIdentifiersPeek : null; 
			}
		}
		
		bool AreWaitingInQueueDialogsPermitted
		{
			get
			{
				// With no callback set, waiting dialogs are always allowed to open.
				return PermitWaitingInQueueDialogsCallback == null || PermitWaitingInQueueDialogsCallback();
			}
		}
		
		/// <summary>
		/// Gets the open dialog request queue.
		/// </summary>
		/// <value>The open dialog request queue.</value>
		public Queue<OpenDialogRequest> OpenDialogRequestQueue
		{
			get
			{
				return openDialogRequestQueue;
			}
		}
		
		/// <summary>
		/// Opens at most one queued request per call, and only while no guidance task is running.
		/// Requires a GuidanceProxy registered as "guidance".
		/// </summary>
		public void CheckWaitingInQueueDialogsPermission()
		{
			if(!AreWaitingInQueueDialogsPermitted || openDialogRequestQueue.Count == 0)
				return;
			
			var guidanceProxy = Facade.RetrieveProxy("guidance") as GuidanceProxy;
			if(guidanceProxy.HasTaskRunning)
				return;
			
			// Requests queued by this class leave AlwaysOnTop and WaitInQueue false, so the
			// reopened dialog skips the waitInQueue test. Only the blacklist test can send it back
			// to the end of the queue.
			var openDialogRequest = openDialogRequestQueue.Dequeue();
			OpenDialog(openDialogRequest.DialogID, openDialogRequest.Data, openDialogRequest.GoBack, openDialogRequest.DialogParams, openDialogRequest.AlwaysOnTop, openDialogRequest.WaitInQueue);
		}
		
		/// <summary>
		/// Opens a dialog, using the default dialog parameters.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="data">Which object to display.</param>
		/// <param name="goBack">Whether or not the dialog is a previos state of another and should be reopened afterwards.</param>
		/// <exception cref="System.ArgumentException">
		/// If a dialog with that id has not been registred
		/// </exception>
		public void OpenDialog(string id, object data = null, bool goBack = false)
		{
			// Takes dialogParams, AlwaysOnTop and WaitInQueue from the registered dialog.
			if(!IsDialogRegistred(id))
				throw new System.ArgumentException(ExceptionMessage.NOT_REGISTRED, "id:" + id);
			
			DialogVO requestedDialog = registredDialogs[id];
			OpenDialog(id, data, goBack, requestedDialog.DialogParams, requestedDialog.AlwaysOnTop, requestedDialog.WaitInQueue);
		}
	
		/// <summary>
		/// Opens a dialog using custom parameters.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="data">Which object to display.</param>
		/// <param name="goBack">Whether or not the dialog is a previos state of another and should be reopened afterwards.</param>
		/// <param name="dialogParams">Custom initialization parameters for the dialog.</param>
		/// <exception cref="System.ArgumentException">
		/// If a dialog with that id has not been registred
		/// </exception>
		public void OpenDialog(string id, object data, bool goBack, object dialogParams)
		{
			if(!IsDialogRegistred(id))
				throw new System.ArgumentException(ExceptionMessage.NOT_REGISTRED, "id");
			
			var requestedDialog = registredDialogs[id];
			OpenDialog(id, data, goBack, dialogParams, requestedDialog.AlwaysOnTop, requestedDialog.WaitInQueue);
		}
		
		/// <summary>
		/// Opens a dialog using custom parameters.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="data">Which object to display.</param>
		/// <param name="goBack">Whether or not the dialog is a previos state of another and should be reopened afterwards.</param>
		/// <param name="dialogParams">Custom initialization parameters for the dialog.</param>
		/// <param name="alwaysOnTop">Always on top or not?.</param>
		/// <exception cref="System.ArgumentException">
		/// If a dialog with that id has not been registred
		/// </exception>
		public void OpenDialog(string id, object data, bool goBack, object dialogParams, bool alwaysOnTop)
		{
			if(!IsDialogRegistred(id))
				throw new System.ArgumentException(ExceptionMessage.NOT_REGISTRED, "id");
			
			var requestedDialog = registredDialogs[id];
			OpenDialog(id, data, goBack, dialogParams, alwaysOnTop, requestedDialog.WaitInQueue);
		}
		/// <summary>
		/// Each mediator type needs a public static or const string NAME equal to the name its
		/// instance registers under. Otherwise GetField returns null, or the wrong mediator is
		/// removed.
		/// </summary>
		private void RemoveDialogMediators(string dialogId)
		{
			if(dialogMediatorsTemplates.ContainsKey(dialogId))
			{
				foreach(System.Type mediatorType in dialogMediatorsTemplates[dialogId])
				{
					var field = mediatorType.GetField("NAME");
					string NAME = (string)field.GetValue(null);
					Facade.RemoveMediator(NAME);
				}
			}
		}

		/// <summary>
		/// Never opens anything. The request waits in a separate queue until
		/// AddopenDialogRequestQueueFromTemporary moves it into the main queue.
		/// </summary>
		public void OpenDialogQueue(string id, object data, bool goBack, object dialogParams, bool alwaysOnTop, bool waitInQueue)
		{
			if(!IsDialogRegistred(id))
				throw new System.ArgumentException(ExceptionMessage.NOT_REGISTRED, "id");
			
			var dialogRequest = new OpenDialogRequest
			() {
				DialogID = id,
				Data = data,
				GoBack = goBack,
				DialogParams = dialogParams,
			};
			
			openDialogRequestQueueTemporary.Enqueue(dialogRequest);
		}
		
		/// <summary>
		/// Appends the temporary requests in FIFO order after those already waiting, then empties
		/// the temporary queue. Nothing is opened here.
		/// </summary>
		public void AddopenDialogRequestQueueFromTemporary()
		{
			if(openDialogRequestQueueTemporary != null && openDialogRequestQueueTemporary.Count > 0){
				foreach(OpenDialogRequest dialog in openDialogRequestQueueTemporary)
				{
					openDialogRequestQueue.Enqueue(dialog);
				}	
			}

			openDialogRequestQueueTemporary.Clear();
		}

		/// <summary>
		/// Opens a dialog using custom parameters.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="data">Which object to display.</param>
		/// <param name="goBack">Whether or not the dialog is a previos state of another and should be reopened afterwards.</param>
		/// <param name="dialogParams">Custom initialization parameters for the dialog.</param>
		/// <param name="alwaysOnTop">Always on top or not?.</param>
		/// <param name="waitInQueue">Wait In queue or not?</param>
		/// <exception cref="System.ArgumentException">
		/// If a dialog with that id has not been registred
		/// </exception>
		public void OpenDialog(string id, object data, bool goBack, object dialogParams, bool alwaysOnTop, bool waitInQueue)
		{
			// Call order matters: queue check, new DialogVO, add to the list, replace an exclusive
			// dialog, register mediators, reorder, store the request, notify.
			if(!IsDialogRegistred(id))
				throw new System.ArgumentException(ExceptionMessage.NOT_REGISTRED, "id");
			
			var dialogTemplate = registredDialogs[id];
			
			// comprobar que está habilitada la cola y que hay tutoriales en ejecución
			if(waitInQueue && !AreWaitingInQueueDialogsPermitted
				|| BlackListMode && blackList.Contains(id)
			)
			{
				var dialogRequest = new OpenDialogRequest
				() {
					DialogID = id,
					Data = data,
					GoBack = goBack,
					DialogParams = dialogParams,
				};
				openDialogRequestQueue.Enqueue(dialogRequest);
			
				return;
			}

			// Only reached when the dialog really opens, not when it is queued.
			DeviceEscapeButtonManager.Create().enableDragonKeepEscape = false;

			// A new DialogVO per opening keeps per-open params and IsBeingReplaced off the
			// registered template. DialogVO uses reference equality, so two openings of the same
			// id are separate keys.
			dialogTemplate = new DialogVO(dialogTemplate.ContentPath, dialogTemplate.ID, dialogTemplate.Type, dialogTemplate.Content, dialogTemplate.Title, dialogTemplate.HasCloseButton, dialogParams, alwaysOnTop, waitInQueue);
			
			bool replaceCurrentDialog = false;
			// Read before the new dialog is added, so this is the previous top dialog, or null
			// when nothing was open.
			var currentDialogID = CurrentOpenedDialogID;
			
			
			openedDialogs.Add(dialogTemplate);
			
			if(currentDialogID != null)
			{
				var currentDialogType = GetDialog(currentDialogID).Type;
				
				// is the current opened dialog of the same type?
				var currentDialogExclusivity = GetDialogTypeTemplate(currentDialogType).Exclusive;
				// si se va a abrir un diálogo exclusivamente y el que está abierto es del mismo tipo, ciérralo
				if(CurrentOpenedDialogID != null && currentDialogExclusivity && currentDialogType == dialogTemplate.Type)
				{
					var dialog = RemoveOpenedDialogByID(currentDialogID);
					
					replaceCurrentDialog = true;
					// Set before the close notification so listeners can tell a replacement from
					// an ordinary close.
					dialog.IsBeingReplaced = true;
					
					SendNotification("dialogSystem_closeCurrentDialog", dialog, currentDialogID);
					RemoveDialogMediators(currentDialogID);
				}
			}
			
			if(dialogMediatorsTemplates.ContainsKey(id))
			{
				// Mediators are created through their parameterless constructors and registered
				// before the open notification is sent.
				foreach(System.Type mediatorType in dialogMediatorsTemplates[id])
				{
					Mediator mediator = (Mediator)System.Activator.CreateInstance(mediatorType);
					Facade.RegisterMediator(mediator);
				}
			}
			
			// Snapshot of request order taken before sorting, so the comparer's indexes do not
			// shift while the list is being sorted.
			var tempOpenedDialogs = new List<DialogVO>(openedDialogs);
			
			// first always on top
			// then non always on top ordered by date of show request
			openedDialogs.Sort(
				delegate(DialogVO x, DialogVO y) 
				{
					// Always-on-top dialogs get n added to their index, which sorts them after all
					// others while each group keeps request order. Example with n=3 and [A, B, C],
					// A on top: keys A=3, B=1, C=2, giving B, C, A. A stays current.
					int xIndex = tempOpenedDialogs.IndexOf(x);
					if(x.AlwaysOnTop)
					{
						xIndex += numOpenedDialogIdentiers;
					}
					int yIndex = tempOpenedDialogs.IndexOf(y);
					if(y.AlwaysOnTop)
					{
						yIndex += numOpenedDialogIdentiers;
					}
					// Keys are distinct because every entry is a separate instance, so the
					// unstable List.Sort still gives a fixed order.
					return xIndex - yIndex;
				}
			);
			
			
			var dialogTypeTemplate = GetDialogTypeTemplate(dialogTemplate.Type);
			var dialogRequestVO = new DialogOpeningRequestVO(dialogTemplate, dialogTypeTemplate, data, currentDialogID, replaceCurrentDialog, goBack);
			
			// Keyed by this opening's own DialogVO instance, which RemoveOpenedDialogByID later
			// uses to drop the entry.
			openedDialogsRequests.Add(dialogTemplate, dialogRequestVO);
			
			// Sent last, once the list, mediators and request are all in place. The dialog id is
			// the notification type.
			SendNotification("dialogSystem_openDialog", dialogRequestVO, id);
		}
	
		/// <summary>
		/// Does nothing for an id that is not open. Removes the dialog before notifying, and
		/// removes the mediators after the notification.
		/// </summary>
		public void CloseDialogByID(string dialogID)
		{
			if(!IsDialogOpened(dialogID))
				return;
			
			var dialog = RemoveOpenedDialogByID(dialogID);
			SendNotification("dialogSystem_closeCurrentDialog", dialog, dialogID);
			RemoveDialogMediators(dialogID);
		}
		
		/// <summary>
		/// Closes the current dialog.
		/// </summary>
		public void CloseCurrentDialog()
		{
			if(HasOpenedDialog)
			{
				var id = openedDialogIdentifiersPeek;
				CloseDialogByID(id);
			}
		}

        /// <summary>
        /// Closes all dialogs.
        /// </summary>
		public void CloseAllDialogs()
		{
			// Ends because each pass removes one open dialog; closes from the top down.
			while(HasOpenedDialog)
			{
				CloseCurrentDialog();
			}
		}
		#endregion
		
		#region Dialoge Types
		
		/// <summary>
		/// Gets the dialog types.
		/// </summary>
		/// <value>The dialog types.</value>
		public ICollection<string> DialogTypes
		{
			get 
			{
				return dialogTypeTemplates.Keys;
			}
		}
		
		/// <summary>
		/// Registers a dialog type template.
		/// </summary>
		/// <param name="dialogPrefab">Prefab controlling the dialog logic.</param>
		/// <param name="type">Dialog type id</param>
		/// <param name="exclusive">Whether or not only one dialog of this type can be opened at the same time</param>
		/// <exception cref="System.ArgumentException">
		/// If a dialog with that id has already been registred
		/// </exception>
		public void RegisterDialogTypeTemplate(string type, IDialog dialogPrefab, bool exclusive = false)
		{
			if(IsDialogTypeTemplateRegistred(type))
				throw new System.ArgumentException(ExceptionMessage.ALREADY_REGISTRED, "type");
			
			var dialogTypeTemplate = new DialogTypeTemplateVO(type, dialogPrefab, exclusive);
			dialogTypeTemplates.Add(type, dialogTypeTemplate);
		}
		
		/// <summary>
		/// Unregisters a dialog type template.
		/// </summary>
		/// <param name="type">Dialog type id</param>
		/// <exception cref="System.ArgumentException">
		/// If a dialog with that id has not been registred
		/// </exception>
		public void UnregisterDialogTypeTemplate(string type)
		{
			// Registered dialogs of this type then fail to open, because GetDialogTypeTemplate
			// rejects the type.
			if(!IsDialogTypeTemplateRegistred(type))
				throw new System.ArgumentException(ExceptionMessage.NOT_REGISTRED, "type");
			
			dialogTypeTemplates.Remove(type);
		}
		
		/// <summary>
		/// Gets a dialog type template.
		/// </summary>
		/// <returns>The dialog type template.</returns>
		/// <param name="type">Dialog type id</param>
		/// <exception cref="System.ArgumentException">
		/// If a dialog with that id has not been registred
		/// </exception>
		public DialogTypeTemplateVO GetDialogTypeTemplate(string type)
		{
			if(!IsDialogTypeTemplateRegistred(type))
				throw new System.ArgumentException(ExceptionMessage.NOT_REGISTRED, "type");
			
			return dialogTypeTemplates[type];
		}
		
		public bool IsDialogTypeTemplateRegistred(string type)
		{
			return dialogTypeTemplates.ContainsKey(type);
		}
		
		#endregion
	}
