// PureMVC (part written beside the tree's interfaces): the command type per notification name; the
// view calls it back for those notifications, and it runs a new instance of the command each time.
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;

namespace PureMVC.Core
{
	public class Controller : IController
	{
		private readonly IView m_view;
		private readonly Dictionary<string, Type> m_commandMap = new Dictionary<string, Type>();

		public Controller(IView view)
		{
			if (view == null)
				throw new ArgumentNullException("view");
			m_view = view;
		}

		/// <summary>
		/// Maps the notification to the command type, replacing an earlier mapping of the same name.
		/// </summary>
		public virtual void RegisterCommand(string notificationName, Type commandType)
		{
			if (commandType == null)
				throw new ArgumentNullException("commandType");
			if (!m_commandMap.ContainsKey(notificationName))
				m_view.RegisterObserver(notificationName, new Observer(ExecuteCommand, this));
			m_commandMap[notificationName] = commandType;
		}

		public virtual void ExecuteCommand(INotification notification)
		{
			Type commandType;
			if (!m_commandMap.TryGetValue(notification.Name, out commandType))
				return;
			ICommand command = (ICommand)Activator.CreateInstance(commandType);
			command.Execute(notification);
		}

		public virtual void RemoveCommand(string notificationName)
		{
			if (!m_commandMap.Remove(notificationName))
				return;
			m_view.RemoveObserver(notificationName, this);
		}

		/// <summary>
		/// Removes every command mapping and the observers that went with them.
		/// </summary>
		public virtual void RemoveAllCommand()
		{
			foreach (string notificationName in new List<string>(m_commandMap.Keys))
				RemoveCommand(notificationName);
		}

		public virtual bool HasCommand(string notificationName)
		{
			return notificationName != null && m_commandMap.ContainsKey(notificationName);
		}
	}
}
