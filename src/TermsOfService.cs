using UnityEngine;

/// <summary>
/// The terms of service the server asks the player to accept at sign-in (SignInVO.tos, one text
/// each), shown over the Loading scene (Prefabs/LoadingScene/TermsOfService under its anchor).
/// The accept button hides them and tells "tosAccepted" with the sign-in answer, upon which
/// TosDialogMediator goes on with the sign-in.
/// </summary>
public class TermsOfService : MonoBehaviour
{
	private static TermsOfService instance;

	public UILabel contentLabel;

	private SignInVO signIn;

	public static TermsOfService Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject prefab = Resources.Load("Prefabs/LoadingScene/TermsOfService") as GameObject;
				instance = NGUITools.AddChild(ApplicationFacade.Instance.LoadingContainer.anchor, prefab).GetComponent<TermsOfService>();
			}
			return instance;
		}
	}

	public void Show(SignInVO vo)
	{
		signIn = vo;
		contentLabel.text = string.Join("\n\n", vo.tos);
		gameObject.SetActive(true);
	}

	/// <summary>
	/// The accept button's click.
	/// </summary>
	void OnAcceptClicked()
	{
		gameObject.SetActive(false);
		ApplicationFacade.Instance.SendNotification("tosAccepted", signIn);
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
}
