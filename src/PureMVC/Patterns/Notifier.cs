// PureMVC (part written beside the tree's interfaces): base of proxies, mediators and commands;
// reaches the current facade and sends notifications through it.
using PureMVC.Interfaces;

namespace PureMVC.Patterns
{
	public class Notifier : INotifier
	{
		/// <summary>
		/// The current facade (<see cref="PureMVC.Patterns.Facade.Instance"/>), read on every use so a
		/// facade made again after a reset is the one used.
		/// </summary>
		protected IFacade Facade
		{
			get { return global::PureMVC.Patterns.Facade.Instance; }
		}

		public virtual void SendNotification(string notificationName)
		{
			Facade.SendNotification(notificationName);
		}

		public virtual void SendNotification(string notificationName, object body)
		{
			Facade.SendNotification(notificationName, body);
		}

		public virtual void SendNotification(string notificationName, object body, string type)
		{
			Facade.SendNotification(notificationName, body, type);
		}
	}
}
