using UnityEngine;

public class AllianceSignButtonAni : MonoBehaviour
{
	public UISprite maskSprite;

	private float alphaSprite;

	private int index;

	private bool ist = false;

	void Update()
	{
		// Steps only every fourth frame, so the fade speed depends on frame rate.
		if (index < 3)
		{
			index++;
			return;
		}

		if (!ist)
		{
			// Alpha bounces between about 0.3 and 1 in steps of 0.1.
			alphaSprite += 0.1f;
			if (alphaSprite >= 1f)
			{
				ist = true;
			}
		}
		else
		{
			alphaSprite -= 0.1f;
			if (alphaSprite <= 0.3f)
			{
				ist = false;
			}
		}
		maskSprite.alpha = alphaSprite;

		index = 0;
	}
}
