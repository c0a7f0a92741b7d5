// PureMVC (part written beside the tree's interfaces): base of the mediators (screens), registered by
// name; the notifications it lists are delivered to HandleNotification while it is registered.
using System.Collections.Generic;
using PureMVC.Interfaces;

namespace PureMVC.Patterns
{
	public class Mediator : Notifier, IMediator
	{
		protected string m_mediatorName;
		protected object m_viewComponent;

		public Mediator() : this("Mediator", null)
		{
		}

		public Mediator(string mediatorName) : this(mediatorName, null)
		{
		}

		public Mediator(string mediatorName, object viewComponent)
		{
			m_mediatorName = mediatorName ?? "Mediator";
			m_viewComponent = viewComponent;
		}

		public virtual string MediatorName
		{
			get { return m_mediatorName; }
		}

		public virtual object ViewComponent
		{
			get { return m_viewComponent; }
			set { m_viewComponent = value; }
		}

		/// <summary>
		/// A new, empty list each time, so subclasses can add their names to what the base returns.
		/// </summary>
		public virtual IList<string> ListNotificationInterests()
		{
			return new List<string>();
		}

		public virtual void HandleNotification(INotification notification)
		{
		}

		public virtual void OnRegister()
		{
		}

		public virtual void OnRemove()
		{
		}
	}
}
