/*
 * Fades a sprite's alpha up from 0 to 1 and back down to about 0.3 in steps of 0.1, repeating
 * forever, but changes it only on every fourth frame.
 */
using UnityEngine;

public class AllianceSignButtonAni : MonoBehaviour
{
	public UISprite maskSprite;

	private float alphaSprite;

	private int index;

	private bool isFadingOut = false;

	void Update()
	{
		if (index < 3)
		{
			index++;
			return;
		}

		if (!isFadingOut)
		{
			alphaSprite += 0.1f;
			if (alphaSprite >= 1f)
			{
				isFadingOut = true;
			}
		}
		else
		{
			alphaSprite -= 0.1f;
			if (alphaSprite <= 0.3f)
			{
				isFadingOut = false;
			}
		}
		maskSprite.alpha = alphaSprite;

		index = 0;
	}
}
