using UnityEngine;

/// <summary>
/// Develop builds: the frame rate in the screen's corner, measured over each half second.
/// LoadingPanel adds it once and restarts the count when the game starts again.
/// </summary>
public class FPSDisplay : MonoBehaviour
{
	private const float MeasureInterval = 0.5f;

	private int frames;
	private float measureStart;
	private float fps;

	public void Start()
	{
		frames = 0;
		fps = 0f;
		measureStart = Time.realtimeSinceStartup;
	}

	void Update()
	{
		frames++;
		float elapsed = Time.realtimeSinceStartup - measureStart;
		if (elapsed >= MeasureInterval)
		{
			fps = frames / elapsed;
			frames = 0;
			measureStart = Time.realtimeSinceStartup;
		}
	}

	void OnGUI()
	{
		GUILayout.Label(fps.ToString("F1") + " fps");
	}
}
