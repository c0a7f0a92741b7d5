// PureMVC (part written beside the tree's interfaces): a callback plus the object it belongs to.
namespace PureMVC.Interfaces
{
	public interface IObserver
	{
		/// <summary>
		/// The object the callback belongs to; observers are removed by it.
		/// </summary>
		object NotifyContext { get; }

		void NotifyObserver(INotification notification);

		bool CompareNotifyContext(object context);
	}
}
