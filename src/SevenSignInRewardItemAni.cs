/*
 * Animates two sprites each Update: one cycles the frames "itemeffect1" to "itemeffect11" and the
 * other "itemeffect11" to "itemeffect21". Each frame is resized pixel-perfect and then scaled by
 * 0.72.
 */
using UnityEngine;

public class SevenSignInRewardItemAni : MonoBehaviour {

    public UISprite spriteAni1 ; 
    public UISprite spriteAni2;
    int sortInt1=1 ; 
    int sortint2=11 ; 
    int index=1;
	// Update is called once per frame
	void Update () {
	    if (sortInt1  >11)
	    {
	        sortInt1 = 1 ; 
	    }
	    spriteAni1.spriteName = "itemeffect" + sortInt1.ToString();
	    spriteAni1.MakePixelPerfect();
	    spriteAni1.transform.localScale = spriteAni1.transform.localScale*0.72f;
	    if (sortint2 >21)
	    {
	        sortint2 = 11;
	    }
        spriteAni2.spriteName = "itemeffect" + sortint2.ToString();
        spriteAni2.MakePixelPerfect();
        spriteAni2.transform.localScale = spriteAni2.transform.localScale * 0.72f;
	    // index runs 1 to 4, so the frame numbers advance on every fourth Update and each frame
	    // shows for four Updates.
	    if (index <4)
	    {
	        index = index +1;
	        return ; 
	    }
	    index = 1;
	    sortInt1=sortInt1+1;
	    sortint2 = sortint2 +1;
	}
}
