/*
 * A Unity component that keeps its GameObject across scene loads, marks itself awake and notifies
 * subscribers through PrivetorLoggerCreateEvent. Instance finds the scene's PrivetorLogger on
 * first access and caches it. InitCustomInfo requires that Awake has already run.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

namespace MiteTo
{
	/// <summary>
	/// Unity adds these three logger components to the same GameObject if they are missing.
	/// </summary>
	[RequireComponent(typeof(ConsoleLogger))]
	[RequireComponent(typeof(GuiLogger))]
	[RequireComponent(typeof(PrivetorFileLogger))]
	public class PrivetorLogger : MonoBehaviour
	{
		public PrivetorLoggerConfigures PrivetorLoggerConfigures;

		private static PrivetorLogger _instance;
		private PrivetorFileLogger _privetorFileLogger;
		private ConsoleLogger _consoleLogger;
		private GuiLogger _guiLogger;
		private static bool _awake = false;

		public static event Action<PrivetorLogger> PrivetorLoggerCreateEvent;

		public static PrivetorLogger Instance
		{
			get
			{
				if (_instance == null)
				{
					// The result is cached, so the scene is searched again only while no instance
					// has been found.
					_instance = FindObjectOfType(typeof (PrivetorLogger)) as PrivetorLogger;
				}
 
				if (_instance == null) 
				{
					// Reached when no PrivetorLogger exists in the scene, so callers get an
					// exception instead of null.
					throw new NullReferenceException("Could not locate an PrivetorLogger object.");
				}
 
				return _instance;
			}
		}
		
		public static void Debug(System.Object message)
		{

		}
		
		public static void Info(System.Object message)
		{

		}
		
		public static void Warn(System.Object message)
		{

		}
		
		public static void Error(ErrorType messageType, Int32 errorCode, System.Object message)
		{
		}
		
		public static void Fatal(ErrorType messageType, Int32 errorCode, System.Object message)
		{

		}

		public static void InitCustomInfo(String userId, String customGetDeviceInfo, String customGetFrontendPlatform)
		{
			// _awake is set only in Awake, so calling this before any logger has woken throws.
			if (!_awake)
				throw new System.InvalidOperationException("Please init custom info after logger is awake.");
		}
		
		public static void StateChanged(Int32 new_state)
		{
			
		}

		protected void Awake()
		{
			// The GameObject is made persistent before creation is announced to subscribers.
			DontDestroyOnLoad(this.gameObject);
			_awake = true;
			if (PrivetorLoggerCreateEvent != null)
				PrivetorLoggerCreateEvent(this);
		}
	}
}
