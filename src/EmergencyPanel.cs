/*
 * Awake localises the two button captions. Show stamps the current server time, activates the
 * panel and fills in the description. Restart calls the assigned restartHandler, and Forum opens
 * GameSettings.ForumsURL.
 */
using UnityEngine;
using PrivetorUtilities;

public class EmergencyPanel : MonoBehaviour
{ 
	public UIImageButton forumButton;
	public UILabel forumButtonLabel;
	public UIImageButton restartButton;
	public UILabel restartButtonLabel;
	public UILabel timeLabel;
	public UILabel descriptionLabel;
	
	public RestartHandler restartHandler;
	
	public delegate void RestartHandler();

	void Awake()
	{
		forumButtonLabel.text = DI18n.T("common.forum");
		restartButtonLabel.text = DI18n.T("common.restart");
	}

	void Restart()
	{
		restartHandler();
	}
	
	void Forum()
	{
		Application.OpenURL(GameSettings.ForumsURL);
	}
	
	public void Show(SignInVO.LoadingRotator vo)
	{
		// The server clock goes through Utils.FromUnixTime and is shown as a short time string.
		timeLabel.text = Utils.FromUnixTime(ApplicationVO.CurrentServerTime).ToShortTimeString();
		gameObject.SetActive(true);
		descriptionLabel.text = vo.desc;
	}
}
