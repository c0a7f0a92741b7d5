/// <summary>
/// Fades the whole chrome (Mainchrome.SetAlpha) from one alpha to another.
/// </summary>
public class TweenChomeAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		GetComponent<Mainchrome>().SetAlpha(UnityEngine.Mathf.Lerp(from, to, factor));
	}
}
