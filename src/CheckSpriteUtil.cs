/*
 * Logs a warning for each UISprite visited by Utils.TraverseChild from root whose atlas name is in
 * atlasNames, giving the sprite, atlas and GameObject names.
 */
using PrivetorUtilities;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CheckSpriteUtil : MonoBehaviour
{
	public static void CheckSprite(Transform root, List<string> atlasNames)
	{
		Utils.TraverseChild<UISprite>(root, delegate(UISprite spr)
		{
			if (atlasNames.Contains(spr.atlas.name))
			{
				Debuger.LogWarning(string.Concat(new object[]
				{
					"sprite name: ",
					spr.name,
					", atlas name: ",
					spr.atlas.name,
					", go = ",
					spr.gameObject.name
				}));
			}
		});
	}
}
