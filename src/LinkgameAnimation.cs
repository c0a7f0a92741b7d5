/*
 * Drives the link game's animations on the LinkGameDialog of the same object. StartAnim closes
 * every slot, plays "LinkGamePlay" with its particles, re-enables clicks and leaves the slots
 * waiting to open. A click opens the chosen item, fades the mask out and then raises
 * GameplayComplete. Colliders stay off during the play animation, so no slot can be picked
 * mid-sequence.
 */
using System;
using UnityEngine;

public class LinkgameAnimation : MonoBehaviour
{
    public event EventHandler GameplayComplete;

    public GameObject Mask;
    public GameObject maskSprite;
    public GameObject maskDialogSprite;

    private LinkGameDialog Dialog
    {
        get { return GetComponent<LinkGameDialog>(); }
    }

    public void StartAnim()
    {
        StartCoroutine(StartAnim_coroutine());
    }

    private System.Collections.IEnumerator StartAnim_coroutine()
    {
        ItemCollidersEnabled = false;
        foreach (var slot in ItemSlots)
        {
            slot.animation.Play("Close");

			slot.box.SetActive(true);
        }

        // Only the first slot's Close animation is awaited, so ItemSlots must not be empty.
        while (ItemSlots[0].animation.isPlaying)
        {
            yield return null;
        }

		var itemss = Dialog.itemG;
		itemss.animation.Play("LinkGamePlay");
		GameObject eff = Dialog.effect;
		var particleSystems = eff.GetComponentsInChildren<ParticleSystem>(true);
		foreach (ParticleSystem ps in particleSystems) {
			ps.Play();
		}
		while (itemss.animation.isPlaying) {
            yield return null;
        }
		
		ItemCollidersEnabled = true;
        maskDialogSprite.gameObject.SetActive(false);
        foreach (var slot in ItemSlots)
        {
            // Slots whose item container is scaled to zero are hidden before the waiting
            // animations start.
            if (slot.itemContainer.transform.localScale == Vector3.zero)
                slot.itemContainer.SetActive(false);
        }
        foreach (var item in ItemSlots)
        {
			item.box.SetActive(true);
            var itemAnimation = item.animation;
            itemAnimation.Play("PreWaitForOpening");
            // "WaitForOpening" is queued to start once "PreWaitForOpening" finishes.
            itemAnimation.PlayQueued("WaitForOpening");
        }
        yield return null;
    }

	public void OnItemClicked(LinkGameItem item)
	{
		maskSprite.gameObject.SetActive(true);
		StartCoroutine(OnItemClicked_coroutine(item));
	}

	/// <summary>
	/// Opens an item without the mask steps or the completion event.
	/// </summary>
	public void OnItemOpeClicked(LinkGameItem item)
	{
		item.itemContainer.SetActive(true);
		item.itemContainer.transform.localScale = new Vector3(1,1,1);
		item.animation.Play("Open");
	}

    private LinkGameItem[] ItemSlots
    {
        get { return Dialog.ItemSlotsList; }
    }

    private bool ItemCollidersEnabled
    {
        // The getter reads only the first slot; the setter writes every slot.
        get { return ItemSlots[0].collider.enabled; }
        set
        {
            foreach (LinkGameItem slot in ItemSlots)
            {
                slot.collider.enabled = value;
            }
        }
    }

    /// <summary>
    /// Plays "MaskFadeIn" forwards from the start, or backwards from its end when fadeIn is false.
    /// For example, a 0.5 s clip starts at time 0.5 with speed -1 and runs down to 0.
    /// </summary>
    private void PlayMaskAnim(bool fadeIn = true)
    {
        var anim = Mask.animation;
        var mask_anim = anim["MaskFadeIn"];
        mask_anim.time = fadeIn ? 0 : mask_anim.length;
        mask_anim.speed = fadeIn ? 1 : -1;
        anim.Play("MaskFadeIn");
    }

    private System.Collections.IEnumerator OnItemClicked_coroutine(LinkGameItem item)
    {
		item.box.SetActive(true);
		item.itemContainer.SetActive(true);
		item.itemContainer.transform.localScale = new Vector3(1,1,1);
		
		var itemTransform = item.transform;
        var itemOriginalPosition = itemTransform.localPosition;
        var itemPosition = itemOriginalPosition;
        // Sets the item's z to one less than the mask sprite's while it opens. The original
        // position is restored once the mask starts fading.
        itemPosition.z = maskSprite.transform.localPosition.z - 1.0f;
        itemTransform.localPosition = itemPosition;
        item.animation.Play("Open");

        while (item.animation.isPlaying)
        {
            yield return null;
        }

        item.boxMask.SetActive(false);
        maskSprite.SetActive(false);
        PlayMaskAnim(false);

        itemTransform.localPosition = itemOriginalPosition;
        // GameplayComplete is raised only after the fade ends and the mask is deactivated.
        while (Mask.animation.isPlaying)
        {
            yield return null;
        }
        Mask.SetActive(false);
        
        if (GameplayComplete != null)
        {
            GameplayComplete(this, EventArgs.Empty);
        }
    }
}
