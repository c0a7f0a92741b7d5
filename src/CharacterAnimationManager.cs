using System;
using UnityEngine;

/// <summary>
/// The people walking about the city: they go from key point to key point, each key point being
/// a transform placed among the buildings.
/// </summary>
public class CharacterAnimationManager : MonoBehaviour
{
	public Transform[] keyPoints = new Transform[0];

	/// <summary>
	/// Hands each key point in turn to visit (the city sorts them in depth among its buildings).
	/// </summary>
	public void WalkKeyPoints(Action<Transform> visit)
	{
		foreach (Transform point in keyPoints)
		{
			if (point != null)
			{
				visit(point);
			}
		}
	}
}
