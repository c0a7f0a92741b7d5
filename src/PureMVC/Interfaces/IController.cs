// PureMVC (part written beside the tree's interfaces): command types per notification name.
using System;

namespace PureMVC.Interfaces
{
	public interface IController
	{
		void RegisterCommand(string notificationName, Type commandType);

		/// <summary>
		/// Makes a new instance of the command registered for the notification's name and runs it.
		/// </summary>
		void ExecuteCommand(INotification notification);

		void RemoveCommand(string notificationName);

		void RemoveAllCommand();

		bool HasCommand(string notificationName);
	}
}
