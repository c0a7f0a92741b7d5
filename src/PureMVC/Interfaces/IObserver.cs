// PureMVC (part written beside the tree's interfaces): a callback plus the object it belongs to.
namespace PureMVC.Interfaces
{
	public interface IObserver
	{
		void NotifyObserver(INotification notification);

		/// <summary>
		/// Whether the callback belongs to <paramref name="context"/>; observers are removed by it.
		/// </summary>
		bool CompareNotifyContext(object context);
	}
}
