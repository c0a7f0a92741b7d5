/*
 * Drives a prize wheel through a per-FixedUpdate state machine. rotDelegate holds the current
 * step: full-speed spin, then timed slowdown, then a highlight of the winning prize, then null.
 * Init fills the prize slots, and ReadyToSpin sets the winning index and puts the spin text on the
 * button. A button press or a drag then starts the spin, both gated by canRot, and SpinComplete
 * fires when the highlight ends. Update separately cross-fades the loop sound into the
 * deceleration sound.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WheelGameWheel : MonoBehaviour
{
    private float startTime = 0;
    private int tarPrize = 0;
    public float MAXSPEED = 1000;
    public float MINSPEED = 360;
    public float speedupTime = 5;
    public float slowdownTime = 5;
    public float maxspeedTime = 5;
    public GameObject circle;
    public UIImageButton btnPlay;
    public UILabel lblPlay;
    public GameObject CostBlock;
    public LoadTexture[] prizesImg;
    public UILabel[] prizesNum;
    UITexture prize = null;
    private const float SOUND_FADE_SPEED = .1f;

    private float highLightTime = 1;
    private float highLightSpeed = .2f;

    public event EventHandler Play;
    public event EventHandler SpinComplete;

    private float startSlowRot = 0;
    private bool isDrag = false;
    private float dragSpeed = 360;
    private bool canRot = false;
    private delegate void RotDelegate();
    private RotDelegate rotDelegate;
    
    private SoundManager.Sound maxSpeedRotationSFXLoopSound;
    private SoundManager.Sound wheelDecelerationSound;
    private bool fadeSounds;
    
    public Vector3 PlayLabelWithCostBlockPosition;
    public Vector3 PlayLabelWithouthCostBlockPosition;

    void Awake()
    {
        foreach (UITexture t in Prizes)
        {
            t.material.SetFloat("specularFactor", 0);
        }
    }

    public void OnPlayBtnClicked()
    {
        // The label doubles as state: with the spin text showing, a press spins if canRot is set;
        // otherwise it raises Play.
        if (lblPlay.text == PrivetorUtilities.DI18n.T("wheel-game.btn.spin"))
        {
            if (!canRot)
            {
                return;
            }
            isDrag = false;
            btnPlay.collider.enabled = false;

            startTime = Time.time;
            // Example with MAXSPEED 1000, slowdownTime 5 and tarPrize 2: 0.5*1000*5 = 2500, 2500 %
            // 360 = 340, plus 90 plus 360 is 790, and 790 % 360 gives 70. Each prize index adds 45
            // degrees. The added 360 keeps the result non-negative when a negative drag speed
            // makes the first remainder negative.
            startSlowRot = ((.5f * (isDrag ? dragSpeed : MAXSPEED) * slowdownTime) % 360 + tarPrize * 45 + 360) % 360;
            // Clearing the label stops FixedUpdate from re-enabling canRot until ReadyToSpin
            // writes the spin text again.
            lblPlay.text = null;
            lblPlay.transform.localScale = new Vector3(35,35,1f);

            StartRotation();
        }
        else if (Play != null)
        {
            Play(this, EventArgs.Empty);
        }
    }

    private void StartRotation()
    {
        rotDelegate = SlowDownPrepare;
        maxSpeedRotationSFXLoopSound = SoundManager.Instance.PlaySound("SFX/WheelGame/dhd_wheelLoop", null, 0, true);
    }
    
    void UpdateSounds()
    {
        if (!fadeSounds)
            return;
        
        // While fading, each frame lowers the loop volume and raises the deceleration volume by
        // 0.1, so a full cross-fade takes about ten frames. Fading stops once the loop is silent
        // or gone and the deceleration sound is at full volume or gone.
        AudioSource maxSpeedSource = maxSpeedRotationSFXLoopSound.AudioSource;
        AudioSource wheelDecelerationSource = wheelDecelerationSound.AudioSource;
       
        if (maxSpeedSource)
        {
            maxSpeedSource.volume -= SOUND_FADE_SPEED;
            if (maxSpeedSource.volume <= 0)
                SoundManager.Instance.StopSound(maxSpeedRotationSFXLoopSound);
        }
        
        if (wheelDecelerationSource)
        {
            wheelDecelerationSource.volume += SOUND_FADE_SPEED;
        }
        
        // At this point we can assume we have faded one or both sounds in/out at least once
        if (maxSpeedSource && maxSpeedSource.volume > 0)
            return;
        if (wheelDecelerationSource && wheelDecelerationSource.volume < 1)
            return;
        
        fadeSounds = false;
    }
    
    void StartWheelDecelerationSoundFade()
    {
        wheelDecelerationSound = SoundManager.Instance.PlaySound("SFX/WheelGame/dhd_wheelDeceleration", null, 0, false);
        wheelDecelerationSound.AudioSource.volume = 0;
        fadeSounds = true;
    }

    public void Init(IList<MinigameItemVO> prizes)
    {
        // prizes must have no more entries than prizesImg and prizesNum; a quantity of zero or
        // less is shown as X1.
        for (int i=0; i<prizes.Count; ++i)
        {
            prizesImg[i].spriteName = prizes[i].item.icon;
            if (prizes[i].quantity <= 0)
            {
                prizesNum[i].text = "X1";
            }
            else
            {
                prizesNum[i].text = "X" + prizes[i].quantity;
            }
        }
        btnPlay.collider.enabled = true;
    }

    public void ReadyToSpin(int winIndex)
    {
        lblPlay.text = PrivetorUtilities.DI18n.T("wheel-game.btn.spin");
        lblPlay.transform.localScale = new Vector3(40, 40, 1f);
        tarPrize = winIndex;
    }
    
    void Update()
    {
        UpdateSounds();
    }

    void FixedUpdate()
    {
        // canRot is cleared on every step while a spin runs, and is set again only when idle with
        // the spin text showing.
        if (rotDelegate != null)
        {
            rotDelegate();
            if (canRot)
            {
                canRot = false;
            }
        }
        else if(!canRot && lblPlay.text == PrivetorUtilities.DI18n.T("wheel-game.btn.spin"))
        {
            canRot = true;
        }
    }

    private void BeginRotate()
    {
        rotDelegate = UniformSpeedRotate;
    }

    private void SpeedUpRotate()
    {
        
    }

    private void UniformSpeedRotate()
    {
        
        circle.transform.localEulerAngles -= new Vector3(0, 0, (isDrag ? dragSpeed : MAXSPEED) * Time.deltaTime);
    }

    private void SlowDownPrepare()
    {
        // The slowdown starts only after maxspeedTime has passed and the wheel angle is within 5
        // degrees of startSlowRot. Past 7 seconds the wheel turns at half speed.
        if (Time.time - startTime > maxspeedTime)
        {
            if (Mathf.Abs(circle.transform.localEulerAngles.z - startSlowRot) < 5)
            {
                startTime = Time.time;
                rotDelegate = SlowDownRotate;
                StartWheelDecelerationSoundFade();
            }
        }
        float speed = 1;
        if (Time.time - startTime > 7)
        {
            speed = 0.5f;
        }
        circle.transform.localEulerAngles -= new Vector3(0, 0, (isDrag ? dragSpeed : MAXSPEED) * Time.deltaTime * speed);
    }

    private void SlowDownRotate()
    {
        // The speed eases from full to zero as elapsed time goes from 0 to slowdownTime. After
        // that the loop sound stops, the prize at tarPrize is chosen, and the highlight starts
        // with a fresh timer.
        Vector3 v = Vector3.Slerp(new Vector3(0, 0, isDrag ? dragSpeed : MAXSPEED), Vector3.zero, (Time.time - startTime) / slowdownTime);
        
        circle.transform.localEulerAngles -= v * Time.deltaTime;
        if (Time.time - startTime > slowdownTime)
        {
            SoundManager.Instance.StopSound(maxSpeedRotationSFXLoopSound);
            prize = Prizes[tarPrize];
            startTime = Time.time;
            rotDelegate = HighLightPrize;
        }
    }

    /// <summary>
    /// This is looked up on every access, including inactive children; tarPrize indexes this
    /// hierarchy order.
    /// </summary>
    private UITexture[] Prizes{ get { return circle.transform.FindChild("prizes").gameObject.GetComponentsInChildren<UITexture>(true); } }
    private void HighLightPrize()
    {
        // specularFactor sawtooths from 0 toward 0.6 every 0.2 seconds (e.g. 0.15 s in gives 0.45)
        // for highLightTime seconds, then resets to 0.
        prize.material.SetFloat("specularFactor", ((Time.time - startTime) % highLightSpeed) * 3);
        prize.MarkAsChanged();
        if (Time.time - startTime > highLightTime)
        {
            rotDelegate = null;
            prize.material.SetFloat("specularFactor", 0);
			if (SpinComplete != null)
			{
				SpinComplete(this, EventArgs.Empty);
			}
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (!canRot)
        {
            return;
        }
        // Drag speed is the squared drag delta clamped to MINSPEED..MAXSPEED: a delta of (10, 20)
        // gives 500, while (40, 0) gives 1600 and is cut to 1000.
        float sqr = delta.sqrMagnitude;
        if (sqr > MAXSPEED)
        {
            sqr = MAXSPEED;
        }
        if (sqr < MINSPEED)
        {
            sqr = MINSPEED;
        }
        dragSpeed = sqr;

        UICamera.MouseOrTouch touch = UICamera.currentTouch;
        Vector3 pos = UICamera.currentCamera.WorldToScreenPoint(circle.transform.position);
        Vector3 v = new Vector3(touch.pos.x, touch.pos.y, 0) - pos;
        Vector3 v2 = new Vector3(touch.pos.x + delta.x, touch.pos.y + delta.y, 0) - pos;
        // The z of the cross product gives the drag's turning direction around the wheel centre. A
        // counterclockwise drag makes dragSpeed negative, so the subtraction in the rotate steps
        // turns the wheel the opposite way from a clockwise drag.
        bool isCCW = Vector3.Cross(v, v2).z > 0;
        dragSpeed *= isCCW ? -1 : 1;
        
        isDrag = true;
        canRot = false;
        btnPlay.collider.enabled = false;
        startTime = Time.time;
        startSlowRot = ((.5f * (isDrag ? dragSpeed : MAXSPEED) * slowdownTime) % 360 + tarPrize * 45 + 360) % 360;
        lblPlay.text = null;
        lblPlay.transform.localScale = new Vector3(35, 35, 1f);
        StartRotation();
    }
    
    public bool HasCostBlock
    {
        get { return this.CostBlock.activeSelf; }
        set 
        { 
            this.CostBlock.SetActive(value);
            // The label switches between two configured positions depending on whether the cost
            // block is shown.
            this.lblPlay.transform.localPosition = value ? this.PlayLabelWithCostBlockPosition : this.PlayLabelWithouthCostBlockPosition;
        }
    }
}
