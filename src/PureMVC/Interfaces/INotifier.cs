// PureMVC (part written beside the tree's interfaces): something that can send notifications.
namespace PureMVC.Interfaces
{
	public interface INotifier
	{
		void SendNotification(string notificationName);

		void SendNotification(string notificationName, object body);

		void SendNotification(string notificationName, object body, string type);
	}
}
