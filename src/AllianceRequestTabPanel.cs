/*
 * Holds the alliance requests tab. It sets the empty-state text and toggles it through SetEmpty.
 * Donate and reinforce actions on a request are re-raised as events that carry that
 * AllianceRequestVO.
 */
using System;
using UnityEngine;
using PrivetorUtilities;

public class AllianceRequestTabPanel : MonoBehaviour
{
	public UILabel lblNoMsg;
	public TableView tableView;
    public AllianceDonateItem itemTemplate;
	public event EventHandler<AllianceRequestEventArgs> OnAllianceRequestDonate;
	public event EventHandler<AllianceRequestEventArgs> OnAllianceRequestReinforce;

	public void Start()
	{
		lblNoMsg.text = DI18n.T("dialogs.message.nomessagetip");
	}

	/// <summary>
	/// Only shows or hides the no-message label and leaves tableView unchanged.
	/// </summary>
	public void SetEmpty(bool empty)
	{
		lblNoMsg.gameObject.SetActive(empty);
	}

    private void AllianceRequestDonate(AllianceRequestVO allianceRequest) {
        if (OnAllianceRequestDonate != null)
        {
            OnAllianceRequestDonate(this, new AllianceRequestEventArgs { AllianceRequest = allianceRequest });
        }
    }

    private void AllianceRequestReinforce(AllianceRequestVO allianceRequest)
    {
        if (OnAllianceRequestReinforce != null)
        {
            OnAllianceRequestReinforce(this, new AllianceRequestEventArgs { AllianceRequest = allianceRequest });
        }
    }

    /// <summary>
    /// Event data that names the request being donated to or reinforced.
    /// </summary>
    public class AllianceRequestEventArgs : EventArgs
    {
        public AllianceRequestVO AllianceRequest;
    }
}
