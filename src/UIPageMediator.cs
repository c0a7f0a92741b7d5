/*
 * Unity component that doubles as a PureMVC mediator: Awake names it uniquely, registers it with
 * the shared facade and sets its own GameObject as the view component, and OnDestroy removes it by
 * that same name. Subclasses override NAME, the notification hooks and Open/Close. An optional
 * back button raises GoBack when it is clicked.
 */
using System;
using System.Collections.Generic;
using PureMVC.Patterns;
using PureMVC.Interfaces;
using UnityEngine;



public class UIPageMediator : MonoBehaviour, IUIPage, IMediator
{
	protected object data;
	protected string m_mediatorName;
	protected object m_viewComponent;
	private IFacade m_facade;

	/// <summary>
	/// Only ever incremented, so each mediator name stays distinct; e.g. the first page whose NAME
	/// is "UIPageMediator" registers as "UIPageMediator1".
	/// </summary>
	private static int serialNumber;

	public event EventHandler OpeningComplete;
	public event EventHandler ClosingComplete;
	public event EventHandler GoBack;
	
	public GameObject GoBackButton;
	
	public virtual void Awake()
	{
		InitGoBackButton();
		++serialNumber;
		m_mediatorName = NAME+serialNumber;
		// PureMVC reads the notification interests and calls OnRegister during registration, and
		// registration runs before ViewComponent is assigned below.
		Register();
		
		ViewComponent = this.gameObject;
		m_facade = PureMVC.Patterns.Facade.Instance;
	}
	
	protected virtual void Register()
	{
		m_facade = PureMVC.Patterns.Facade.Instance;
		Facade.RegisterMediator(this);
	}
	
	public virtual void OnDestroy()
	{
		Facade.RemoveMediator( m_mediatorName);
	}
	
	private void InitGoBackButton()
	{
		if(GoBackButton == null)
			return;
		
		// UIButtonMessage invokes the method by name through Unity messaging, so the private
		// handler still receives clicks.
		UIButtonMessage buttonMessage = GoBackButton.AddComponent<UIButtonMessage>();
		buttonMessage.target = this.gameObject;
		buttonMessage.trigger = UIButtonMessage.Trigger.OnClick;
		buttonMessage.functionName = "OnGoBackButtonPressed";
	}
	
	private void OnGoBackButtonPressed(GameObject button)
	{
		if(GoBack != null)
			GoBack(this, EventArgs.Empty);
	}
	
	public virtual object Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}		
	}
	public virtual void Open()
	{
	}
	public virtual void Close()
	{
	}

	public virtual string NAME
	{
		get
		{
			return "UIPageMediator";
		}
		
	}
	public virtual IList<string> ListNotificationInterests ()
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
	public virtual string MediatorName
	{
		get
		{
			return m_mediatorName;
		}
		
	}
	public object ViewComponent
	{
		set
		{
			m_viewComponent = value;
		}
		get
		{
			return m_viewComponent;
		}		
	}
	public void SendNotification( string notificationName)
	{
		m_facade.SendNotification(notificationName);
	
	}
	public void SendNotification( string notificationName, object body)
	{
		m_facade.SendNotification(notificationName,  body);
	}

	public void SendNotification( string notificationName, object body, String type)
	{
		m_facade.SendNotification(notificationName,  body, type);
	}
	/// <summary>
	/// Fetches the facade singleton lazily. The SendNotification overloads use the field directly
	/// and rely on Awake having set it.
	/// </summary>
	protected IFacade Facade {
		get {
			if(m_facade==null)
			{
				m_facade = PureMVC.Patterns.Facade.Instance;
			}
			return m_facade;
		}
	}
}
