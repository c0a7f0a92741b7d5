using UnityEngine;

/// <summary>
/// Shows a duration (Time, in seconds) as hours:minutes:seconds on its label, with days in front
/// from one day on; a negative time shows as zero.
/// </summary>
public class UITimer : MonoBehaviour
{
	public UILabel label;

	private float time;

	public float Time
	{
		get { return time; }
		set
		{
			time = value;
			if (label != null)
			{
				label.text = Format(value);
			}
		}
	}

	public static string Format(float seconds)
	{
		long total = seconds > 0f ? (long)seconds : 0L;
		long days = total / 86400;
		string clock = string.Format("{0:00}:{1:00}:{2:00}", total % 86400 / 3600, total % 3600 / 60, total % 60);
		return days > 0 ? days + "d " + clock : clock;
	}
}
