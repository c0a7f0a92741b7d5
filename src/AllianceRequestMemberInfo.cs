/*
 * Displays one request to join the alliance. Awake sets the fixed captions once. UpdateContent
 * fills in the values from an AllianceMemberVO whose comment field holds a JSON-serialized
 * AllianceRequestMemberVO. The Reject, Approve and Mabey handlers each report their decision
 * through requestCallBack and then call backHandler. Forward only calls forwardCallBack, and Back
 * only calls backHandler. The owner must assign all three delegates before any button handler
 * runs, because they are invoked directly.
 */
using UnityEngine;
using Newtonsoft.Json;
using PrivetorUtilities;

public class AllianceRequestMemberInfo : MonoBehaviour
{
	public delegate void BackHandler();

	public delegate void RequestCallBack (AllianceRequestMemberType type);

	public delegate void ForwardCallBack ();

	public UILabel name;

	public UILabel subName;

	public UILabel informationLabel;

	public UILabel powerLabel;
	public UILabel power;
	public UILabel levelLabel;
	public UILabel level;
	public UILabel distanceLabel;
	public UILabel distance;
	public UILabel preferenceLabel;
	public UILabel playerStyleLabel;
	public UILabel playerStyle;
	public UILabel onlineTimeLabel;
	public UILabel onlineTime;
	public UILabel commentsLabel;
	public UILabel comments;
 
	public UIImageButton rejectButton;
	public UIImageButton approveButton;
	public UIImageButton mabeyButton;
	public UIImageButton forwardButton;
	public UILabel rejectButtonLabel;
	public UILabel approveButtonLabel;
	public UILabel maybeButtonLabel;
	public UILabel forwardButtonlabel;
    public AllianceMemberVO vo;

	public ForwardCallBack forwardCallBack;
	public RequestCallBack requestCallBack;
	public BackHandler backHandler;

	void Awake ()
	{
		rejectButtonLabel.text = DI18n.T ("common.reject");
		approveButtonLabel.text = DI18n.T ("common.approve");
		maybeButtonLabel.text = DI18n.T ("common.maybe");
		forwardButtonlabel.text = DI18n.T ("common.forward");
		powerLabel.text = DI18n.T ("common.applicant") + " " + DI18n.T ("common.power");
		levelLabel.text = DI18n.T ("common.applicant") + " " + DI18n.T ("common.level");
		distanceLabel.text = DI18n.T ("common.applicant") + " " + DI18n.T ("common.distance");
		playerStyleLabel.text = DI18n.T ("common.applicant") + " " + DI18n.T ("common.playstyle");
		onlineTimeLabel.text = DI18n.T ("common.applicant") + " " + DI18n.T ("common.onlinetime");
		informationLabel.text = DI18n.T ("common.applicant") + " " + DI18n.T ("common.information");
		preferenceLabel.text = DI18n.T ("common.applicant") + " " + DI18n.T ("common.preference");
		commentsLabel.text = DI18n.T ("common.applicant") + " " + DI18n.T ("common.comments");
	}

	public void UpdateContent (AllianceMemberVO vo)
	{
		this.vo = vo;
		// The applicant's name, distance, style, online time and comment text come from this JSON.
		// Might and level are read from the member record itself.
		AllianceRequestMemberVO allianceRequestMemberVO = JsonConvert.DeserializeObject <AllianceRequestMemberVO> (vo.comment);
		name.text = allianceRequestMemberVO.name;
		// This reads the current player's alliance name, so it assumes the viewing player belongs
		// to an alliance.
		subName.text = DI18n.T ("common.applicant-to-join") + " " + PlayerProxy.Instance.PlayerVO.alliance.name;

		power.text = vo.might.ToString () ;
		level.text = vo.level.ToString () ;
		distance.text = allianceRequestMemberVO.distance;
		playerStyle.text = allianceRequestMemberVO.style;
		onlineTime.text = allianceRequestMemberVO.online;
		comments.text = allianceRequestMemberVO.comment;
	}

	void Reject ()
	{
		// The decision type is passed to the owner before backHandler runs. Forward differs
		// because it leaves any navigation to forwardCallBack.
		requestCallBack (AllianceRequestMemberType.REJECT);
		backHandler ();
	}

	void Approve ()
	{
		requestCallBack (AllianceRequestMemberType.APPROVED);
		backHandler ();
	}

	void Mabey ()
	{
		requestCallBack (AllianceRequestMemberType.MAYBE);
		backHandler ();
	}

	void Forward ()
	{
		forwardCallBack ();
	}

	void Back ()
	{
		backHandler ();
	}
}
