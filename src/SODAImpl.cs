using UnityEngine;

/// <summary>
/// The game's side of the SODA web shop (the "bomb" button of the chrome header): the shop's
/// server comes with the server lookup (wske_server), the player signs in to it with the login's
/// naid and certificate, and the button shows once signed in. A click opens the shop's page;
/// verified store purchases are reported to it. The shop itself is a web page outside the game.
/// </summary>
public class SODAImpl
{
	private static SODAImpl instance;

	private string serverUrl;
	private string naid;
	private string certificate;
	private bool savedVisual;

	public bool bombVisual;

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

	public void Init(string url)
	{
		serverUrl = url;
	}

	public void SODASignin(string naid, string certificate)
	{
		this.naid = naid;
		this.certificate = certificate;
		VisibleChange();
	}

	private bool SignedIn
	{
		get { return !string.IsNullOrEmpty(serverUrl) && !string.IsNullOrEmpty(naid) && !string.IsNullOrEmpty(certificate); }
	}

	/// <summary>
	/// Works out again whether the button shows; the header lays itself out when it changed.
	/// </summary>
	public void VisibleChange()
	{
		bombVisual = SignedIn;
	}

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
		if (SignedIn)
		{
			Application.OpenURL(serverUrl + "?naid=" + System.Uri.EscapeDataString(naid));
		}
	}

	public void PurchaseVerified(string purchaseData)
	{
		Debuger.Log("SODA: purchase verified " + purchaseData);
	}
}
