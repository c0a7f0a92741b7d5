// PureMVC (part written beside the tree's interfaces): one door to a model, a view and a controller of
// its own. The game's ApplicationFacade derives from it and is the singleton.
using System;
using PureMVC.Core;
using PureMVC.Interfaces;

namespace PureMVC.Patterns
{
	public class Facade : IFacade
	{
		/// <summary>
		/// The current facade: the last one constructed. A subclass may reset it (set it to null) or
		/// check whether it is one of its own type before making a new one.
		/// </summary>
		protected static IFacade m_instance;

		protected IModel m_model;
		protected IView m_view;
		protected IController m_controller;

		/// <summary>
		/// Becomes the current facade, then sets itself up (<see cref="InitializeFacade"/>).
		/// </summary>
		protected Facade()
		{
			m_instance = this;
			InitializeFacade();
		}

		/// <summary>
		/// The current facade; when there is none, a plain one is made.
		/// </summary>
		public static IFacade Instance
		{
			get
			{
				if (m_instance == null)
					new Facade();
				return m_instance;
			}
		}

		protected virtual void InitializeFacade()
		{
			InitializeModel();
			InitializeView();
			InitializeController();
		}

		protected virtual void InitializeModel()
		{
			if (m_model == null)
				m_model = new Model();
		}

		protected virtual void InitializeView()
		{
			if (m_view == null)
				m_view = new View();
		}

		/// <summary>
		/// Runs after <see cref="InitializeView"/>: the controller hands its commands to the view.
		/// </summary>
		protected virtual void InitializeController()
		{
			if (m_controller == null)
				m_controller = new Controller(m_view);
		}

		public virtual void RegisterProxy(IProxy proxy)
		{
			m_model.RegisterProxy(proxy);
		}

		public virtual IProxy RetrieveProxy(string proxyName)
		{
			return m_model.RetrieveProxy(proxyName);
		}

		public virtual IProxy RemoveProxy(string proxyName)
		{
			return m_model.RemoveProxy(proxyName);
		}

		public virtual void RemoveAllProxy()
		{
			m_model.RemoveAllProxy();
		}

		public virtual bool HasProxy(string proxyName)
		{
			return m_model.HasProxy(proxyName);
		}

		public virtual void RegisterMediator(IMediator mediator)
		{
			m_view.RegisterMediator(mediator);
		}

		public virtual IMediator RetrieveMediator(string mediatorName)
		{
			return m_view.RetrieveMediator(mediatorName);
		}

		public virtual IMediator RemoveMediator(string mediatorName)
		{
			return m_view.RemoveMediator(mediatorName);
		}

		public virtual void RemoveAllMediator()
		{
			m_view.RemoveAllMediator();
		}

		public virtual bool HasMediator(string mediatorName)
		{
			return m_view.HasMediator(mediatorName);
		}

		public virtual void RegisterCommand(string notificationName, Type commandType)
		{
			m_controller.RegisterCommand(notificationName, commandType);
		}

		public virtual void RemoveCommand(string notificationName)
		{
			m_controller.RemoveCommand(notificationName);
		}

		public virtual void RemoveAllCommand()
		{
			m_controller.RemoveAllCommand();
		}

		public virtual bool HasCommand(string notificationName)
		{
			return m_controller.HasCommand(notificationName);
		}

		public virtual void SendNotification(string notificationName)
		{
			SendNotification(notificationName, null, null);
		}

		public virtual void SendNotification(string notificationName, object body)
		{
			SendNotification(notificationName, body, null);
		}

		/// <summary>
		/// Delivers to every observer of the name: the registered command and the interested mediators.
		/// </summary>
		public virtual void SendNotification(string notificationName, object body, string type)
		{
			m_view.NotifyObservers(new Notification(notificationName, body, type));
		}
	}
}
