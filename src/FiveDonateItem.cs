/*
 * Runs one donation row, in which a text input and a slider both choose how many of one owned item
 * to give. Awake wires both controls, and SetData must run before any input so that the owned
 * count, the per-item score and the row's type index are set. Each change turns the chosen count
 * into a score, count times per-item score, and reports it with the row's type index through
 * updateScoreHandler. UpdateData resets the row after a donation.
 */
using UnityEngine;
using System;

public class FiveDonateItem : MonoBehaviour
{
    public delegate void UpdateScoreHandler(int needPoint,int type);

    public UIInput inputText;
    public UISlider slider;
    public UILabel ownedNum;
    public UILabel description;
    public LoadTexture sprite;
    public LoadTexture Icon;
    public UILabel score;

    private int type;
    public int currentScore;
    public string item_name;
    private int scoreIndex;
    private int maxNum;
    private int itemCount;
    public UpdateScoreHandler updateScoreHandler;
    
    private void Awake()
    {
        this.inputText.OnChanged = InputChangeHandler;
        // The slider calls its receiver by method name, so renaming SliderChangeHandler silently
        // breaks the slider.
        this.slider.eventReceiver = this.gameObject;
        this.slider.functionName = "SliderChangeHandler";
        this.currentScore = 0;
    }

    public void SetData(int ownedNum,int score,int typeO)
    {
        this.itemCount = 0;
        this.maxNum = ownedNum;
        this.inputText.text = "0";
        this.slider.sliderValue = 0;
        this.scoreIndex = score;
        this.type = typeO;
    }

    public void UpdateData(int ownedNum)
    {
        this.maxNum = ownedNum;
        this.slider.sliderValue = 0;
        this.inputText.text = "0";
        this.itemCount = 0;
    }

    private void SliderChangeHandler()
    {
        // The fraction is truncated to a whole count. For example, sliderValue 0.5 with maxNum 7
        // gives 3.5, which becomes 3, and the score is 3 times scoreIndex.
        this.inputText.text = "" + (int)(this.slider.sliderValue * this.maxNum); 
        this.currentScore = ((int)(this.slider.sliderValue * this.maxNum)) * this.scoreIndex;
        this.updateScoreHandler(this.currentScore,type);
    }


    /// <summary>
    /// Empty text becomes "0" and negative numbers become 0. Text that does not parse is replaced
    /// by the previous text, or by "0" if that does not parse either.
    /// </summary>
    private void InputChangeHandler(UIInput input, string prevstr, string curstr)
    {
        int n = 0;
        if (string.IsNullOrEmpty(curstr))
        {
            input.text = "0";
        }
        else if (int.TryParse(curstr, out n))
        {
            //can't input negative number.     
            if (n < 0)
            {
                n = 0;
            }
            input.text = n + string.Empty;
        }
        else
        {
            if (int.TryParse(prevstr, out n))
                input.text = prevstr;
            else if (string.IsNullOrEmpty(prevstr))
                input.text = "0";
            else
                input.text = "0";
        }

        // n is still 0 when neither curstr nor prevstr parsed.
        this.itemCount = Math.Max(0, n);
        // The receiver is detached so that setting sliderValue does not call SliderChangeHandler,
        // which would rewrite the text and report again from inside this handler.
        var recever = this.slider.eventReceiver;
        this.slider.eventReceiver = null;
        this.slider.sliderValue = maxNum != 0 ? (float)itemCount / maxNum : 0f;
        this.slider.eventReceiver = recever;

        // Counts above the owned amount are capped in the text. For example, with maxNum 5, typing
        // 9 shows "5" and the score is 5 times scoreIndex.
        if(int.Parse(input.text)>maxNum)
        {
                input.text = this.maxNum.ToString();
        }

        this.currentScore = int.Parse(input.text) * scoreIndex;
        this.updateScoreHandler(currentScore,type);

    }
}
