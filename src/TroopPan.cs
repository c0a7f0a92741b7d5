/*
 * Animates a ring of pan sprites: a lit head with a fading tail steps around the ring, either
 * endlessly or to a chosen index, then the tail shrinks into the head, which blinks before
 * roatationComplete is called. Each phase is an iTween ValueTo on this GameObject whose onupdate
 * and oncomplete name the next method, so control runs from StartRotate or InfiniteLoop into
 * updateshow1, then updatecomplete1, updateshow2 and updatecomplete2, and ends with
 * updatecomplete_fadeout and updatecomplete_fadein alternating around updateshow_alpha. now_pos,
 * steps_count and final_count are shared by every phase, and ShowPan redraws from them.
 */
using UnityEngine;
using System.Collections;
using PrivetorUtilities;

public class TroopPan : MonoBehaviour
{
    private PansState pans_state;
    public int tails_count = 4;
    /// <summary>
    /// Set by InitPans1 to pans.Length - 1; the last sprite is an extra copy lit with position
    /// pans_count - 1, so the ring has pans_count positions.
    /// </summary>
    private int pans_count = 7;
    public float speed_avg = 0.05f;
    
    public UISprite[] pans;
    public UILabel[] pans_label;
    /// <summary>
    /// Counts head moves in the current run; ShowPan grows the tail with it and shrinks the tail
    /// once it passes final_count.
    /// </summary>
    private int steps_count = 0;
    private int now_pos = -1;
    private bool infinite = false;
    private int tails_fade_diff = -1;
    /// <summary>
    /// Target of the previous StartRotate; the next run starts one past it.
    /// </summary>
    private int final_index = 0;
    private int final_count = 0;

    private int cycle_count = 0;

    public float tails_fade_time = 0.1f;
    public int fadeinout_count = 1;
    private int current_fade = 0;
    public float fadeinout_time = 0.1f;
    public delegate void RotationComplete();
    public RotationComplete roatationComplete = null;
    void Start()
    {
        pans_state = PansState.inactive;
        InitPans1();
    }
    void InitPans1()
    {
        now_pos = -1;
        steps_count = 0;
        pans_count = pans.Length - 1;
    }
    int FormatIndex(int index)
    {
        // Wraps offsets down to -pans_count into 0..pans_count-1: with 6 positions, -2 gives (-2 +
        // 6) % 6 = 4.
        return (index + pans_count) % pans_count;
    }
    void ShowPan(int index)
    {
        for (int i = 0; i < pans.Length; ++i)
        {
            pans[i].alpha = 0;
        }
        // Callers increment steps_count before calling, so canDraw is at least 1 while tails_count
        // is positive.
        int canDraw = steps_count < tails_count ? steps_count : tails_count;
        if (!infinite)
        {
            // Each step past the target trims one tail sprite but keeps the head: with tails_count
            // 4, two extra steps leave 2.
            int stepDiff = steps_count - final_count;
            if (stepDiff > 0)
            {
                canDraw = tails_count - (stepDiff);
                canDraw = canDraw <= 0 ? 1 : canDraw;
            }
        }
        // Alphas fall evenly along the tail: with canDraw 4 they are 1, 0.75, 0.5 and 0.25.
        float alpha_diff = (float)1 / canDraw;
        for (int i = 0; i < canDraw; ++i)
        {
            int draw = index - i;
            draw = draw < 0 ? draw + pans_count : draw;
            float alpha = 1.0F - alpha_diff * i;
            pans[draw].alpha = alpha;
            // The extra last sprite mirrors position pans_count - 1.
            if (draw == (pans_count - 1))
            {
                pans[draw + 1].alpha = alpha;
            }
        }
        foreach (UILabel label in pans_label)
        {
            label.color = NGUITools.ParseColor("76d4d1", 0);
        }
        // Only labels 0 to 5 are highlighted; any other index leaves every label in the base
        // colour.
        if (index >= 0 && index < 6)
        {
            pans_label[index].color = NGUITools.ParseColor("ffffff", 0);
        }
    }
    public void StartRotate(int final)
    {
        // Logs when a new run interrupts a normal or blinking one.
        if (pans_state != PansState.inactive && pans_state != PansState.infinite)
        {
            Debuger.Log("3.startrotate = " + final);
        }
        pans_state = PansState.normal;

        // A run normally starts one past the previous target; after an infinite loop it continues
        // from the current head instead.
        int start = final_index + 1;
        if (infinite)
        {
            iTween.Stop(gameObject);
            infinite = false;
            steps_count = 0;
            start = now_pos ;
        }
        else
        {
            InitPans1();
        }
        final_index = final;

        // Steps needed to land on final, plus cycle_count whole laps. With 6 positions, previous
        // target 2 and final 1: start 3, FormatIndex(-2) = 4, v runs 3 to 7, and heads show 3, 4,
        // 5, 0, 1 over 4 × speed_avg seconds.
        final_count = pans_count * cycle_count + FormatIndex(final_index - start);

        float time = final_count * speed_avg;
        Hashtable ht = new Hashtable();
        ht.Add("from", start);
        ht.Add("to", start + final_count);
        ht.Add("time", time);
        ht.Add("easetype", iTween.EaseType.linear);
        ht.Add("onupdate", "updateshow1");
        ht.Add("oncomplete", "updatecomplete1");
        iTween.ValueTo(gameObject, ht);
    }
    public void InfiniteLoop()
    {
        if (pans_state == PansState.infinite)
            return;
        pans_state = PansState.infinite;
        infinite = true;
        
        InitPans1();
        Hashtable ht = new Hashtable();
        ht.Add("from", 0);
        ht.Add("to", pans_count-1);
        ht.Add("speed", 1/speed_avg);
        ht.Add("looptype", iTween.LoopType.loop);
        ht.Add("onupdate", "updateshow1");
        iTween.ValueTo(gameObject, ht);

    }
    public void Disable()
    {
        pans_state = PansState.inactive;
        iTween.Stop(gameObject);
        foreach (UISprite sprite in pans)
        {
            sprite.alpha = 0;
        }
        foreach (UILabel label in pans_label)
        {
            label.color = NGUITools.ParseColor("76d4d1", 0);
        }
    }
    void updateshow1(int v)
    {
        // Repeated values on the same position are ignored, so steps_count counts moves, not
        // frames.
        int draw = v % pans_count;
        if (now_pos != draw)
        {
            now_pos = draw;
            steps_count++;
            ShowPan(draw);
        }
    }
    void updatecomplete1()
    {
        // Reset to -1 so the next tween's first value 0 counts as a change.
        tails_fade_diff = -1;
        current_fade = 0;
        Debuger.Log("4.compleate 0-" + tails_count);
        Hashtable ht = new Hashtable();
        ht.Add("from", 0);
        // Each of these tails_count steps pushes steps_count further past final_count, so ShowPan
        // collapses the tail into the head.
        ht.Add("to", tails_count);
        ht.Add("time", tails_fade_time);
        ht.Add("easetype", iTween.EaseType.linear);
        ht.Add("onupdate", "updateshow2");
        ht.Add("oncomplete", "updatecomplete2");
        iTween.ValueTo(gameObject, ht);
    }
    void updateshow2(int v)
    {
        if (tails_fade_diff != v)
        {
            tails_fade_diff = v;
            steps_count++;
            ShowPan(now_pos);
        }
    }
    void updatecomplete2()
    {
        pans_state = PansState.blink;

        Hashtable ht = new Hashtable();
        ht.Add("from", 1.0f);
        ht.Add("to", 0.0f);
        ht.Add("time", fadeinout_time);
        ht.Add("onupdate", "updateshow_alpha");
        ht.Add("oncomplete", "updatecomplete_fadeout");
        iTween.ValueTo(gameObject, ht);
    }
    void updateshow_alpha(float v)
    {
        if (now_pos < 0 || now_pos >= pans.Length)
            return ;
        pans[now_pos].alpha = v;
        if (now_pos == (pans_count - 1))
        {
            pans[now_pos + 1].alpha = v;
        }
    }
    void updatecomplete_fadeout()
    {
        // Counts finished fade-outs: with fadeinout_count 1 the head fades out, in, out again,
        // then the state returns to inactive and roatationComplete runs.
        current_fade++;
        if (current_fade > fadeinout_count)
        {
            pans_state = PansState.inactive;
            if (roatationComplete != null)
            {
                roatationComplete();
            }
        }
        else
        {
            Hashtable ht = new Hashtable();
            ht.Add("from", 0.0f);
            ht.Add("to", 1.0f);
            ht.Add("time", fadeinout_time);
            ht.Add("onupdate", "updateshow_alpha");
            ht.Add("oncomplete", "updatecomplete_fadein");
            iTween.ValueTo(gameObject, ht);
        }
    }
    void updatecomplete_fadein()
    {
        Hashtable ht = new Hashtable();
        ht.Add("from", 1.0f);
        ht.Add("to", 0.0f);
        ht.Add("time", fadeinout_time);
        ht.Add("onupdate", "updateshow_alpha");
        ht.Add("oncomplete", "updatecomplete_fadeout");
        iTween.ValueTo(gameObject, ht);
    }
    void button()
    {
        // Random.Range with int bounds excludes the upper bound, giving 0 to 6.
        StartRotate(Random.Range(0, 7));
    }
    enum PansState
    {
        inactive = 0,
        infinite,
        normal,
        blink,
    }
}
