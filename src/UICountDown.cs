using UnityEngine;

/// <summary>
/// A label counting down to a server time (seconds), shown as UITimer shows a duration.
/// </summary>
public class UICountDown : MonoBehaviour
{
	public UILabel label;

	private int endTime;

	public void SetCountdownTime(int endTime)
	{
		this.endTime = endTime;
		Refresh();
	}

	/// <summary>
	/// Seconds left; 0 once the end is reached.
	/// </summary>
	public int TimeLeft
	{
		get { return Mathf.Max(0, endTime - ApplicationVO.CurrentServerTime); }
	}

	void Update()
	{
		Refresh();
	}

	private void Refresh()
	{
		if (label != null)
		{
			label.text = UITimer.Format(TimeLeft);
		}
	}
}
