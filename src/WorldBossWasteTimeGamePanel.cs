using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Waste time mini-game class.
/// 
/// about "Time Queue":
/// The client will never send a speed up if the click is too fast.
/// </summary>
public class WorldBossWasteTimeGamePanel : MonoBehaviour 
{
	private const float CLOSE_DELAY = 5;					// Auto close delay
	/// <summary>
	/// Only the latest queued time is compared, so any value of 1 or more gives the same result.
	/// </summary>
	private const int MAX_CLICK_TIMES_INSECONDS = 1;		// Max times the speed up is made.
	private const float MAX_CLICK_FRAME_SECOND = 0.333f;	// Unit : second. Ignore speed up when player click again in a short time.

	/// <summary>
	/// Circle shapes.
	/// </summary>
	public UISprite[] spriteShapes;

	/// <summary>
	/// The main panel object. Parent object of spriteShapes.
	/// </summary>
	public GameObject mainPanel;

	/// <summary>
	/// The dec 5 seconds animation prefab.
	/// 
	/// In the mini-game panel, it's
	/// "decrease 5 seconds ^^^^^^^^^." part.
	/// </summary>
	public UISprite decFiveSeconds;

	/// <summary>
	/// The close timer.
	/// </summary>
	private float closeTimer;

	/// <summary>
	/// Effective click times inside of the mini-game.
	/// Invalid click will not increase this variable.
	/// </summary>
	private int clickTimersTotal;

	/// <summary>
	/// The time queue is used to record the time of every click.
	/// </summary>
	private List<float> timeQueue = new List<float>();

	/// <summary>
	/// Show the mini-game panel.
	/// </summary>
	public void Show()
	{
        gameObject.SetActive(true);
		mainPanel.gameObject.SetActive(true);
		decFiveSeconds.gameObject.SetActive(true);

		// Disable tween alpha.
		TweenAlpha decAlpha = decFiveSeconds.GetComponent<TweenAlpha>();
		if (decAlpha!=null)
			decAlpha.enabled = false;

		// Disable tween position
		TweenPosition decPos = decFiveSeconds.GetComponent<TweenPosition>();
		if (decPos!=null)
			decPos.enabled = false;

		// Restore the decFiveSeconds to default state.
		// Because it will change to invisible when it shows up at the first time.
		decFiveSeconds.alpha = 1;
		decFiveSeconds.transform.localPosition = new Vector3(0, 0, -3);

		// Reset mini-game status
		timeQueue.Clear();
		closeTimer = 0;
		clickTimersTotal = 0;

		LightShapes();

		StartCoroutine(CheckClose());
	}

	/// <summary>
	/// On click circle clock.
	/// 
	/// Because bindWithOnClick is on circle shapes, it's easier to add script directly.
	/// </summary>
	void OnClickCircleClock()
	{
		closeTimer = 0;

		if (HandleTimeQueue())
		{
			clickTimersTotal++;
			// Clamped to 8 so the speed-up request is sent once; later clicks leave the count at
			// 8.
			clickTimersTotal = Mathf.Min(8, clickTimersTotal);

			LightShapes();

			if (clickTimersTotal == 8)
			{
				// Stop the running close check so the panel stays open while the request completes.
				StopAllCoroutines();
				mainPanel.SetActive(false);

				WorldBossProxy.Instance.RustSpeedUp(
				(obj)=>{ 
					SoundManager.Instance.PlaySound("SFX/TroopUpgrade/tu_levelup", null, 0, false);
					TweenAlpha.Begin(decFiveSeconds.gameObject, 1, 0);
					TweenPosition.Begin(decFiveSeconds.gameObject, 1, new Vector3(0, 240, -3));
				},
				()=>{
					gameObject.SetActive(false);
				});
			}
		}
	}

	/// <summary>
	/// Called after tween successfully animating.
	/// </summary>
	void OnTweenFinish()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Handle time queue.
	/// A click counts only if it comes more than MAX_CLICK_FRAME_SECOND after the last one.
	/// 
	/// Returns true if the time queue is ok, false if user is too fast.
	/// </summary>
	/// <returns><c>true</c>, if time queue was handled, <c>false</c> otherwise.</returns>
	private bool HandleTimeQueue()
	{
		// Real time is used so the gap between clicks does not depend on time scale.
		float curTime = Time.realtimeSinceStartup;

		if(timeQueue.Count >= MAX_CLICK_TIMES_INSECONDS)
		{
            // A click within 0.333 s of the last accepted click is rejected and not recorded, so
            // steady fast tapping keeps being rejected.
            if ( curTime - timeQueue[timeQueue.Count -1] <= MAX_CLICK_FRAME_SECOND )
				return false;
		}

		timeQueue.Add(curTime);
		
		return true;
	}

    /// <summary>
    /// Check the close time.
    /// </summary>
    /// <returns></returns>
    IEnumerator CheckClose()
	{
		// Each click resets closeTimer, so the panel closes after 5 seconds without clicks.
		while (closeTimer < CLOSE_DELAY)
		{
			closeTimer += Time.deltaTime;
			yield return null;
		}

		gameObject.SetActive(false);
	}

	/// <summary>
	/// Light up shapes.
	/// </summary>
	private void LightShapes()
	{
		for (int i = 0; i < spriteShapes.Length; i++)
		{
			// The first clickTimersTotal shapes are lit, for example 3 clicks light shapes 0 to 2.
			if (i < clickTimersTotal)
                spriteShapes[i].alpha = 1.0f;
            else
                spriteShapes[i].alpha = 0.0f;
        }

	}
}
