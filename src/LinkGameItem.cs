using System;
using UnityEngine;

/// <summary>
/// One slot of the link game board: the closed box (orange for a special prize), the prize inside
/// (icon and quantity) and the masks laid over a collected pair. A click on the slot raises Clicked.
/// </summary>
public class LinkGameItem : MonoBehaviour
{
	public GameObject itemContainer;
	public GameObject box;
	public GameObject boxMask;
	public GameObject boxOrange;
	public GameObject mask;
	public GameObject maskSprite;
	public LoadTexture Image;
	public UILabel Num;

	public event EventHandler Clicked;

	private LinkGameListItem manifest;

	public LinkGameListItem Manifest
	{
		get { return manifest; }
	}

	public void SetManifestLite(LinkGameListItem aManifest)
	{
		manifest = aManifest;
	}

	private void OnClick()
	{
		if (Clicked != null)
		{
			Clicked(this, EventArgs.Empty);
		}
	}
}
