/*
 * Help section of the settings screen. Start sets each label's localized text, and each private
 * On... method re-raises a matching public event with this component as sender and empty args.
 * Whoever subscribes carries out the action itself.
 */
using System;
using UnityEngine;


using PrivetorUtilities;

public class HelpSettings : MonoBehaviour
{
	public event EventHandler OnBugHandler;

	public event EventHandler OnForumsHandler;

	public event EventHandler OnQuestionsHandler;

	public event EventHandler OnRefreshHandler;

	public event EventHandler OnSuggestHandler;

	public event EventHandler OnSupportHandler;

	public UIButton btnBug;

	public UIButton btnForums;

	public UIButton btnRefresh;

	public UIButton btnSuggest;

	public UILabel lblHelp;

	public UILabel lblbug;

	public UILabel lblSuggestions;

	public UILabel lblRefresh;

	public UILabel lblForums;

	public void Start()
	{
		this.lblHelp.text = DI18n.T ("dialogs.settings.help");
		this.lblbug.text = DI18n.T ("dialogs.settings.bug");
		this.lblRefresh.text = DI18n.T ("dialogs.settings.refresh");
		this.lblForums.text  = DI18n.T ("dialogs.settings.forums");
		// The suggestions label is optional on this component, so its text is set only when one is
		// assigned.
		if (this.lblSuggestions != null)
		{
			this.lblSuggestions.text = DI18n.T ("dialogs.settings.suggest");
		}
	}

	private void OnBug()
	{
		OnBugHandler(this, EventArgs.Empty);
	}

	private void OnForums()
	{
		OnForumsHandler(this, EventArgs.Empty);
	}

	private void OnQuestions()
	{
		OnQuestionsHandler(this, EventArgs.Empty);
	}

	private void OnRefresh()
	{
		OnRefreshHandler(this, EventArgs.Empty);
	}

	private void OnSuggest()
	{
		OnSuggestHandler(this, EventArgs.Empty);
	}

	private void OnSupport()
	{
		OnSupportHandler(this, EventArgs.Empty);
	}
}
