using UnityEngine;
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Wraps the Surveit iOS SDK providing access to the native plugin.
/// </summary>
public class Surveit : MonoBehaviour {
	#region Private Fields

	static Surveit sharedInstance;

	#endregion // Private Fields

	#region Public Fields

	public static SurveyCompletedDelegate OnSurveyComplete;
	public static SurveyStartDelegate OnSurveyStart;
	public static SurveyDismissedDelegate OnSurveyDismissed;
	public static FilterRequirementSatisfiedDelegate IsFilterRequirementSatisfied;
	
	#endregion // Public Fields

	#region External C Interface

	[DllImport("__Internal", EntryPoint="_StartSession")]
	static extern void _StartSession(string appIdentifer, string secretToken, bool debugMode, string playerIdentifier);

	[DllImport("__Internal", EntryPoint="_HandleEvent")]
	static extern bool _HandleEvent(string eventIdentifier);

	[DllImport("__Internal", EntryPoint="_ShowPaidSurvey")]
	static extern bool _ShowPaidSurvey();

	[DllImport("__Internal", EntryPoint="_ShowDeveloperSurvey")]
	static extern bool _ShowDeveloperSurvey();

	[DllImport("__Internal", EntryPoint="_HasPaidSurvey")]
	static extern bool _HasPaidSurvey();

	[DllImport("__Internal", EntryPoint="_HasDeveloperSurvey")]
	static extern bool _HasDeveloperSurvey();

	[DllImport("__Internal", EntryPoint="_SetFilterState")]
	static extern void _SetFilterState(string identifier, bool state);

	[DllImport("__Internal", EntryPoint="_Cleanup")]
	static extern void _Cleanup();
	
	#endregion // External C Interface

	#region Public Interface	

	#region Delegate Types

	public delegate bool FilterRequirementSatisfiedDelegate(string filterIdentifier);
	public delegate void SurveyCompletedDelegate(string currencyName, int amount);
	public delegate void SurveyDismissedDelegate();
	public delegate void SurveyStartDelegate();

	#endregion // Delegate Types

	#region Public Methods

	/// <summary>
	/// This lazily creates the single GameObject that receives native callbacks. It does this only
	/// on a supported platform and only once per sharedInstance.
	/// </summary>
	static void CreateInstance()
	{
		if (!PlatformSupported())
		{
			return;
		}

		if (sharedInstance == null)
		{
			var obj = new GameObject("Surveit");
			sharedInstance = obj.AddComponent<Surveit>();
		}
	}

	/// <summary>
	/// Request to start a session given an application identifier and a secret token.
	/// </summary>
	public static void StartSession(string appIdentifier, string secretToken, bool debugMode) 
	{
		StartSession(appIdentifier, secretToken, debugMode, null);
	}

	/// <summary>
	/// Request to start a session given an application identifier and a secret token as well as a player identifier.
	/// </summary>
	public static void StartSession(string appIdentifier, string secretToken, bool debugMode, string playerIdentifier)
	{
		// The instance is created before the native call, so callbacks raised by the call can find
		// a receiver.
		CreateInstance();

		if (!PlatformSupported())
		{
			return;
		}

		_StartSession(appIdentifier, secretToken, debugMode, playerIdentifier);
	}

	/// <summary>
	/// Handles the event.
	/// </summary>
	public static void HandleEvent(string eventIdentifier)
	{
		CreateInstance();

		if (!PlatformSupported())
		{
			return;
		}

		_HandleEvent(eventIdentifier);
	}

	/// <summary>
	/// Requests to show a paid survey
	/// </summary>
	public static void ShowPaidSurvey()
	{
		CreateInstance();

		if (!PlatformSupported())
		{
			return;
		}

		_ShowPaidSurvey();
	}

	/// <summary>
	/// Requests to show a developer survey
	/// </summary>
	public static void ShowDeveloperSurvey()
	{
		CreateInstance();

		if (!PlatformSupported())
		{
			return;
		}

		_ShowDeveloperSurvey();
	}

	/// <summary>
	/// Checks to see if there is a paid survey available
	/// </summary>
	public static bool HasPaidSurvey()
	{
		CreateInstance();

		if (!PlatformSupported())
		{
			// On unsupported platforms, no survey is ever reported as available.
			return false;
		}

		return _HasPaidSurvey();
	}

	/// <summary>
	/// Checks to see if there is a developer survey available
	/// </summary>
	public static bool HasDeveloperSurvey()
	{
		CreateInstance();

		if (!PlatformSupported())
		{
			return false;
		}

		return _HasDeveloperSurvey();
	}

	/// <summary>
	/// Sets the state for filter.
	/// </summary>
	/// <param name='state'>Filter state.</param>
	/// <param name='filterIdentifier'>Filter identifier.</param>
	public static void SetStateForFilter(bool state, string filterIdentifier)
	{
		CreateInstance();

		if (!PlatformSupported())
		{
			return;
		}

		_SetFilterState(filterIdentifier, state);
	}

	/// <summary>
	/// End session.
	/// </summary>
	public static void EndSession()
	{
		if (!PlatformSupported())
		{
			return;
		}

		_Cleanup();
	}

	#endregion // Public Methods

	#endregion // Public Interface

	#region Private Methods

	/// <summary>
	/// This is true only in the iPhone player. Every native entry point is guarded by it because
	/// the "__Internal" imports exist only there.
	/// </summary>
	static bool PlatformSupported()
	{
		return ((Application.platform != RuntimePlatform.OSXEditor) &&
			(Application.platform == RuntimePlatform.IPhonePlayer));
	}

	void Awake()
	{
		// The native side reaches these callback methods by the GameObject name, so the name must
		// stay "Surveit".
		this.name = "Surveit";
		// This keeps the callback receiver alive across scene loads. Otherwise later native
		// callbacks would have no target.
		UnityEngine.Object.DontDestroyOnLoad(transform.gameObject);
	}

	#endregion // Private Methods

	#region Callback Invokation Interface

	void SurveyWillShow()
	{
		Debug.Log("-------Survey started");

		if (OnSurveyStart != null)
		{
			OnSurveyStart();
		}
	}
	
	void SurveyDidHide()
	{
		Debug.Log("-------Survey dismissed");

		if (OnSurveyDismissed != null)
		{
			OnSurveyDismissed();
		}
	}

	/// <summary>
	/// The native side calls this with "currency|amount". With no "|", splitIndex is -1 and the
	/// whole string is parsed as the amount. With a leading "|", the currency stays null. For
	/// example, "Gems|25" gives ("Gems", 25). A non-numeric amount makes int.Parse throw.
	/// </summary>
	void SurveyCompleted(string args)
	{
		Debug.Log("-------Survey completed");
		
		int splitIndex = args.IndexOf("|");

		string currencyName = null;

		if (splitIndex > 0)
		{
			currencyName = args.Substring(0, splitIndex);
		}

		string rewardAmount = args.Substring(splitIndex + 1);

		if (OnSurveyComplete != null)
		{
			OnSurveyComplete(currencyName, int.Parse(rewardAmount));
		}
		else if(OnSurveyDismissed != null)
		{
			OnSurveyDismissed();
		}
	}

	/// <summary>
	/// The native side asks here whether a filter passes. The answer goes back through
	/// _SetFilterState, and it is false when no handler is set.
	/// </summary>
	void GetStateForFilter(string identifier)
	{
		Debug.Log("-------Checking survey");

		if(IsFilterRequirementSatisfied != null)
		{
			_SetFilterState(identifier, IsFilterRequirementSatisfied(identifier));
		}
		else
		{
			_SetFilterState(identifier, false);
		}
	}

	#endregion // Callback Invokation Interface
}
