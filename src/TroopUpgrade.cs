/*
 * Turns the half-price offer effect and its countdown on together with an end time, or off
 * together.
 */
using System;
using UnityEngine;

public class TroopUpgrade : MonoBehaviour
{
	public GameObject halfOfferEffect;
    public UICountDown countDown;

    public void UpdateCountDown(Int32 endTime)
    {
        countDown.SetCountdownTime(endTime);
    }

    public void EnableHalfOffer(Int32 endTime)
    {
        halfOfferEffect.gameObject.SetActive(true);
        countDown.gameObject.SetActive(true);
        UpdateCountDown(endTime);
    }
	
	public void DisableHalfOffer()
	{
	    halfOfferEffect.gameObject.SetActive(false);
		countDown.gameObject.SetActive(false);
	}
	
	
}
