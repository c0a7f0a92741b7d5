/// <summary>
/// Plain data for one challenge entry. Unless given, the constructor leaves message empty, date 0,
/// friend true and selected false. It never sets playerScore, which stays 0.
/// </summary>
public class ChallengeVO
{
	public string playerName;
	public long playerPower;
	public string playerPortrait;
	public string playerId;
	public string playerMessage;
	public double playerIssueDate;
	public long playerScore;
	public bool playerIsFriend;
	public bool playerSelected;

	public ChallengeVO(string name, long power, string portrait, string id, string message = "", double date = 0.0, bool isfriend = true, bool ischecked = false) {
		playerName = name;
		playerPower = power;
		playerPortrait = portrait;
		playerId = id;
		playerMessage = message;
		playerIssueDate = date;
		playerIsFriend = isfriend;
		playerSelected = ischecked;
	}
}
