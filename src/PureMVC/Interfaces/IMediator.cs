// PureMVC (part written beside the tree's interfaces): a screen's go-between, registered by name.
using System.Collections.Generic;

namespace PureMVC.Interfaces
{
	public interface IMediator
	{
		string MediatorName { get; }

		object ViewComponent { get; set; }

		/// <summary>
		/// Names of the notifications this mediator wants; read once, when it is registered.
		/// </summary>
		IList<string> ListNotificationInterests();

		void HandleNotification(INotification notification);

		void OnRegister();

		void OnRemove();
	}
}
