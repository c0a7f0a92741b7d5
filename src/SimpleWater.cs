using System;
using UnityEngine;

/// <summary>
/// The luck meter of a troop upgrade: the troop's picture filled with water up to a height from 0
/// (empty) to 1 (full). A height set at once shows at once; a rising one moves there over frames
/// and calls WaterComplete when it arrives.
/// </summary>
public class SimpleWater : MonoBehaviour
{
	/// <summary>
	/// Called once a rising water reaches its height.
	/// </summary>
	public Action WaterComplete;
	/// <summary>
	/// The picture the water fills; its visible part is cut at the height.
	/// </summary>
	public UITexture waterTexture;
	/// <summary>
	/// How much of the full height the water rises (or falls) in a second.
	/// </summary>
	public float speed = 1f;

	private float height;
	private float targetHeight;
	private bool moving;

	public float Height
	{
		get { return height; }
	}

	public void SetTexture(Texture texture)
	{
		if (waterTexture != null)
		{
			waterTexture.mainTexture = texture;
		}
	}

	/// <summary>
	/// With atOnce the water stands at value now; otherwise it moves there from where it stands
	/// (from empty when fromCurrent is false) and then calls WaterComplete.
	/// </summary>
	public void SetHeight(float value, bool atOnce = true, bool fromCurrent = true)
	{
		targetHeight = Mathf.Clamp01(value);
		if (atOnce)
		{
			moving = false;
			Show(targetHeight);
			return;
		}
		if (!fromCurrent)
		{
			Show(0f);
		}
		moving = true;
	}

	void Update()
	{
		if (!moving)
		{
			return;
		}
		float step = speed * Time.deltaTime;
		Show(Mathf.Abs(targetHeight - height) <= step ? targetHeight : height + Mathf.Sign(targetHeight - height) * step);
		if (height == targetHeight)
		{
			moving = false;
			if (WaterComplete != null)
			{
				WaterComplete();
			}
		}
	}

	private void Show(float value)
	{
		height = value;
		if (waterTexture != null)
		{
			waterTexture.uvRect = new Rect(0f, 0f, 1f, value);
		}
	}
}
