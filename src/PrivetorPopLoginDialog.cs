/*
 * Sliding dialog that holds the account, login and forgot-password pages. Awake instantiates one
 * copy of each prefab and registers it as a page under a PageID name. OpenPageAt lets the base
 * class switch pages, then re-initialises the account or login page each time one of them opens.
 */
using System;
using UnityEngine;

 
public class PrivetorPopLoginDialog : SliderSwapPanel
{
	public class PageID
	{
		public const string PRIVETOR_ACCOUNT_PANEL = "privetorAccountPanel";
		public const string PRIVETOR_ACCOUNT_LOGIN_PANEL = "PrivetorAccountLoginPanel";
		public const string PRIVETOR_ACCOUNT_FORGOTPWD_PANEL = "PrivetorAccountForgotPwdPanel";
		public const string GIFT_GODE_PANEL = "GoftGodePanel";
	}
	
	public PrivetorAccountPanel PrivetorAccountPanelPrefab;

	public PrivetorLoginPanel PrivetorLoginPanelPrefab;

	public PrivetorAccountForgotPanel PrivetorAccountForgotPrefab;

	[HideInInspector]
	public PrivetorAccountPanel PrivetorAccountPanel;
	
	[HideInInspector]
	public PrivetorLoginPanel PrivetorLoginPanel;

	[HideInInspector]
	public PrivetorAccountForgotPanel PrivetorForgotPwdPanel;

	public override void Awake()
	{
		base.Awake();
		// Pages are created only in play mode, so Awake outside play mode instantiates no copies.
		if (Application.isPlaying)
		{
			InitPages();
		}
	}

	
	private void Start()
	{
		Vector3 pos = transform.localPosition;
		pos.z = -1;
		transform.localPosition = pos;
	}

	private void InitPages()
	{
		PrivetorAccountPanel = UnityEngine.Object.Instantiate(PrivetorAccountPanelPrefab) as PrivetorAccountPanel;
		PrivetorLoginPanel = UnityEngine.Object.Instantiate(PrivetorLoginPanelPrefab) as PrivetorLoginPanel;
		PrivetorForgotPwdPanel = UnityEngine.Object.Instantiate(PrivetorAccountForgotPrefab) as PrivetorAccountForgotPanel;
		
		AddPage(PageID.PRIVETOR_ACCOUNT_PANEL, null, PrivetorAccountPanel.gameObject);
		AddPage(PageID.PRIVETOR_ACCOUNT_LOGIN_PANEL, null, PrivetorLoginPanel.gameObject);
		AddPage(PageID.PRIVETOR_ACCOUNT_FORGOTPWD_PANEL, null, PrivetorForgotPwdPanel.gameObject);
	}

	public override void OpenPageAt(int index, object data = null, bool playAnim = true)
	{
		base.OpenPageAt(index, data, playAnim);
		switch (index) {
		case 0:
			this.PrivetorAccountPanel.InitUI(false);
			break;
		case 1:
			// data carries the login mode: 1 opens the create form and 0 the sign-in form. A null
			// data also gives 0 through Convert.ToInt32.
			this.PrivetorLoginPanel.InitUI(Convert.ToInt32(data));
			break;
		}
	}
}
