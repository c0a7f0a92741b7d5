/*
 * Holds one dialog's settings. DialogsProxy keeps one registered instance per ID as a template
 * and, on each open, builds a fresh instance that copies its content, type and title but takes the
 * caller's params, on-top and queue flags, so the registered defaults stay unchanged.
 */
using System;
using UnityEngine;

	public class DialogVO
	{
		private string id;
		
		private GameObject content;
		
		private string contentPath;
		
		private string type;
		
		private string title;
		
		private bool hasCloseButton;
		
		private object dialogParams;
		
		private bool alwaysOnTop;
		
		private bool waitInQueue;
		
		
		/// <summary>
		/// DialogsProxy sets this on an opened instance when an exclusive dialog of the same type
		/// displaces it, just before it sends the close notification.
		/// </summary>
		public bool IsBeingReplaced;
		
		public DialogVO(string contentPath, string id, string type, GameObject content, string title, bool hasCloseButton, object dialogParams, bool alwaysOnTop, bool waitInQueue)
		{
			this.contentPath = contentPath;
			this.id = id;
			this.content = content;
			this.type = type;
			this.title = title;
			this.hasCloseButton = hasCloseButton;
			this.dialogParams = dialogParams;
			this.alwaysOnTop = alwaysOnTop;
			this.waitInQueue = waitInQueue;
		}

		/// <summary>
		/// Copies every setting except IsBeingReplaced, which starts false; Content and
		/// DialogParams are shared references.
		/// </summary>
		public DialogVO(DialogVO source) : this(source.contentPath, source.ID, source.Type, source.Content, source.Title, source.HasCloseButton, source.DialogParams, source.AlwaysOnTop, source.WaitInQueue)
		{
		}
		
		public string ID
		{
			get 
			{
				return id; 
			}
		}

		public GameObject Content
		{
			get 
			{
				return content; 
			}
		}
		
		public string ContentPath
		{
			get 
			{
				return contentPath; 
			}
		}
		
		public string Type
		{
			get 
			{
				return type; 
			}
		}
		
		public string Title
		{
			get 
			{
				return title; 
			}
		}
		
		public bool HasCloseButton
		{
			get 
			{
				return hasCloseButton; 
			}
		}
		
		public object DialogParams
		{
			get 
			{
				return dialogParams; 
			}
		}
		
		public bool AlwaysOnTop
		{
			get 
			{
				return alwaysOnTop; 
			}
		}
		
		public bool WaitInQueue
		{
			get 
			{
				return waitInQueue; 
			}
		}
	}
