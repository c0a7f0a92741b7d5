/*
 * Shows a star rating by enabling the first starCount star textures and disabling the rest; a
 * count above the array length enables all of them.
 */
using UnityEngine;

public class TroopLevelStar : MonoBehaviour
{
    public UITexture[] stars;

    public void SetStarCount(int starCount)
    {
        for(int i = 0; i < this.stars.Length; ++i)
        {
            if(i < starCount)
            {
                this.stars[i].enabled = true;
            }
            else
            {
                this.stars[i].enabled = false;
            }
        }
    }
}
