using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The prize draw's animation: the prizes turn over and are shuffled ("Close", then the board's
/// "MinigamePlay" with its particles), then wait to be picked. A picked slot turns up ("Open");
/// when it has, GameplayComplete is raised. Slots take no clicks while the board moves.
/// </summary>
public class MinigameAnimation : MonoBehaviour
{
	public event EventHandler GameplayComplete;

	private MinigameDialog Dialog
	{
		get { return GetComponent<MinigameDialog>(); }
	}

	private MinigameItem[] ItemSlots
	{
		get { return Dialog.ItemSlots; }
	}

	private bool ItemCollidersEnabled
	{
		set
		{
			foreach (MinigameItem slot in ItemSlots)
			{
				slot.collider.enabled = value;
			}
		}
	}

	public void StartAnim()
	{
		StartCoroutine(StartAnim_coroutine());
	}

	private IEnumerator StartAnim_coroutine()
	{
		ItemCollidersEnabled = false;
		MinigameItem[] slots = ItemSlots;
		foreach (MinigameItem slot in slots)
		{
			slot.animation.Play("Close");
		}
		while (slots.Length > 0 && slots[0].animation.isPlaying)
		{
			yield return null;
		}

		GameObject board = Dialog.itemG;
		board.animation.Play("MinigamePlay");
		foreach (ParticleSystem particles in Dialog.effect.GetComponentsInChildren<ParticleSystem>(true))
		{
			particles.Play();
		}
		while (board.animation.isPlaying)
		{
			yield return null;
		}

		ItemCollidersEnabled = true;
		foreach (MinigameItem slot in slots)
		{
			slot.animation.Play("PreWaitForOpening");
			slot.animation.PlayQueued("WaitForOpening");
		}
	}

	public void OnItemClicked(MinigameItem item)
	{
		StartCoroutine(OnItemClicked_coroutine(item));
	}

	private IEnumerator OnItemClicked_coroutine(MinigameItem item)
	{
		ItemCollidersEnabled = false;
		item.animation.Play("Open");
		while (item.animation.isPlaying)
		{
			yield return null;
		}
		if (GameplayComplete != null)
		{
			GameplayComplete(this, EventArgs.Empty);
		}
	}
}
