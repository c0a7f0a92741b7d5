// PureMVC (part written beside the tree's interfaces): observers per notification name, and the mediators.
namespace PureMVC.Interfaces
{
	public interface IView
	{
		void RegisterObserver(string notificationName, IObserver observer);

		/// <summary>
		/// Removes the observers of that notification whose context is <paramref name="notifyContext"/>.
		/// </summary>
		void RemoveObserver(string notificationName, object notifyContext);

		void NotifyObservers(INotification notification);

		void RegisterMediator(IMediator mediator);

		IMediator RetrieveMediator(string mediatorName);

		IMediator RemoveMediator(string mediatorName);

		void RemoveAllMediator();

		bool HasMediator(string mediatorName);
	}
}
