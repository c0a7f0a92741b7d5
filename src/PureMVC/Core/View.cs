// PureMVC (part written beside the tree's interfaces): the observers per notification name, and the
// mediators by name, each observing the notifications it lists.
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;

namespace PureMVC.Core
{
	public class View : IView
	{
		private readonly Dictionary<string, IMediator> m_mediatorMap = new Dictionary<string, IMediator>();
		private readonly Dictionary<string, List<IObserver>> m_observerMap = new Dictionary<string, List<IObserver>>();

		public virtual void RegisterObserver(string notificationName, IObserver observer)
		{
			List<IObserver> observers;
			if (!m_observerMap.TryGetValue(notificationName, out observers))
			{
				observers = new List<IObserver>();
				m_observerMap.Add(notificationName, observers);
			}
			observers.Add(observer);
		}

		public virtual void RemoveObserver(string notificationName, object notifyContext)
		{
			List<IObserver> observers;
			if (!m_observerMap.TryGetValue(notificationName, out observers))
				return;
			observers.RemoveAll(observer => observer.CompareNotifyContext(notifyContext));
			if (observers.Count == 0)
				m_observerMap.Remove(notificationName);
		}

		/// <summary>
		/// Calls the notification's observers in the order they were registered. Works on a copy of
		/// the list, so observers may send, register and remove while it runs; one removed on the
		/// way is not called any more.
		/// </summary>
		public virtual void NotifyObservers(INotification notification)
		{
			List<IObserver> observers;
			if (!m_observerMap.TryGetValue(notification.Name, out observers))
				return;
			IObserver[] snapshot = observers.ToArray();
			foreach (IObserver observer in snapshot)
			{
				List<IObserver> current;
				if (!m_observerMap.TryGetValue(notification.Name, out current) || !current.Contains(observer))
					continue;
				observer.NotifyObserver(notification);
			}
		}

		/// <summary>
		/// Registers the mediator under its name (a name already taken is left as it is), observes each
		/// notification it lists once, then calls its OnRegister.
		/// </summary>
		public virtual void RegisterMediator(IMediator mediator)
		{
			if (m_mediatorMap.ContainsKey(mediator.MediatorName))
				return;
			m_mediatorMap.Add(mediator.MediatorName, mediator);

			IList<string> interests = mediator.ListNotificationInterests();
			if (interests != null && interests.Count > 0)
			{
				IObserver observer = new Observer(mediator.HandleNotification, mediator);
				HashSet<string> seen = new HashSet<string>();
				foreach (string notificationName in interests)
				{
					if (notificationName != null && seen.Add(notificationName))
						RegisterObserver(notificationName, observer);
				}
			}

			mediator.OnRegister();
		}

		public virtual IMediator RetrieveMediator(string mediatorName)
		{
			IMediator mediator;
			if (mediatorName != null && m_mediatorMap.TryGetValue(mediatorName, out mediator))
				return mediator;
			return null;
		}

		/// <summary>
		/// Removes the mediator and its observers, calls its OnRemove and returns it; null if none has
		/// that name.
		/// </summary>
		public virtual IMediator RemoveMediator(string mediatorName)
		{
			IMediator mediator = RetrieveMediator(mediatorName);
			if (mediator == null)
				return null;

			foreach (string notificationName in new List<string>(m_observerMap.Keys))
				RemoveObserver(notificationName, mediator);
			m_mediatorMap.Remove(mediatorName);

			mediator.OnRemove();
			return mediator;
		}

		/// <summary>
		/// Removes every registered mediator, each as <see cref="RemoveMediator"/> does (one an
		/// earlier OnRemove already removed is skipped).
		/// </summary>
		public virtual void RemoveAllMediator()
		{
			foreach (string mediatorName in new List<string>(m_mediatorMap.Keys))
				RemoveMediator(mediatorName);
		}

		public virtual bool HasMediator(string mediatorName)
		{
			return mediatorName != null && m_mediatorMap.ContainsKey(mediatorName);
		}
	}
}
