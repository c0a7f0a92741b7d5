using UnityEngine;

/// <summary>
/// The game's side of the SODA rewards service, whose SDK runs natively on iOS and Android. The
/// server lookup names the service's server (Init), sign-in hands it the player (SODASignin), and
/// the chrome shows its button (bombVisual) while the service is there; a verified purchase is
/// reported to it. On any other platform the service never comes up: the button stays hidden and
/// a click or a purchase goes nowhere.
/// </summary>
public class SODAImpl
{
	private static SODAImpl instance;

	public static SODAImpl Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new SODAImpl();
			}
			return instance;
		}
	}

	private string serverUrl;
	private string naid;
	private string playerCertificate;
	private bool savedVisual;

	/// <summary>
	/// Whether the chrome shows the service's button.
	/// </summary>
	public bool bombVisual;

	private static bool PlatformSupported
	{
		get
		{
			return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
		}
	}

	private bool Available
	{
		get { return PlatformSupported && serverUrl != null && naid != null; }
	}

	public void Init(string serverUrl)
	{
		this.serverUrl = serverUrl;
		VisibleChange();
	}

	public void SODASignin(string naid, string playerCertificate)
	{
		this.naid = naid;
		this.playerCertificate = playerCertificate;
		VisibleChange();
	}

	/// <summary>
	/// Works out again whether the button shows (the chrome asks when it comes back to the city).
	/// </summary>
	public void VisibleChange()
	{
		bombVisual = Available;
	}

	/// <summary>
	/// True while the button's visibility differs from the one the chrome last laid out.
	/// </summary>
	public bool isVisibleChanged()
	{
		return bombVisual != savedVisual;
	}

	public void saveVisibilityChange()
	{
		savedVisual = bombVisual;
	}

	public void OnBombClick()
	{
		if (!Available)
		{
			return;
		}
		Debuger.Log("SODA: open for player " + naid + " at " + serverUrl);
	}

	public void PurchaseVerified(string purchaseData)
	{
		if (!Available)
		{
			return;
		}
		Debuger.Log("SODA: purchase of player " + naid + " verified (" + playerCertificate.Length + " byte certificate): " + purchaseData);
	}
}
