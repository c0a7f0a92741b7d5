// PureMVC (part written beside the tree's interfaces): a callback for one notification name,
// tagged with the object it belongs to so that it can be removed again.
using System;
using PureMVC.Interfaces;

namespace PureMVC.Patterns
{
	public class Observer : IObserver
	{
		private readonly Action<INotification> m_notifyMethod;
		private readonly object m_notifyContext;

		public Observer(Action<INotification> notifyMethod, object notifyContext)
		{
			if (notifyMethod == null)
				throw new ArgumentNullException("notifyMethod");
			m_notifyMethod = notifyMethod;
			m_notifyContext = notifyContext;
		}

		public void NotifyObserver(INotification notification)
		{
			m_notifyMethod(notification);
		}

		public bool CompareNotifyContext(object context)
		{
			return ReferenceEquals(m_notifyContext, context);
		}
	}
}
