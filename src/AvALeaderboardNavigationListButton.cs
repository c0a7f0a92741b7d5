/*
 * Tab button for the leaderboard navigation that never shows its separator line. When its width is
 * set, it stretches its sprites and collider to that width and centres its caption.
 */
using UnityEngine ;

public class AvALeaderboardNavigationListButton : NavigationListButton
{
    public override void ShowLine(bool isShow)
    {
        // Ignores isShow: the line is hidden in every case.
        line.gameObject.SetActive(false);
    }

    public override float Width
    {
        set
        {
            width=value;
            Transform t;
            Vector3 v;
            float halfWidth = width/2.0f;
            t = checkSprite.transform;
            v = t.localScale;
            v.x =width;
			t.localScale=v;
            v = checkSprite.transform.localPosition;
            v.y = 20;
            checkSprite.transform.localPosition= v;
            if( inactiveBackground != null )
            {
                t = inactiveBackground.transform;
                v = t.localScale;
                v.x =width;
                t.localScale=v;
                v = inactiveBackground.transform.localPosition;
                v.y = 20;
                inactiveBackground.transform.localPosition= v;
            }
			// The collider spans x from 0 to width, so its centre sits at half the width; width
			// 160 gives size 160 and centre 80.
			BoxCollider c =collider as BoxCollider;
            v = c.size;
            v.x = width;
			c.size = v;
            v = c.center;
            v.x = halfWidth;
			c.center=v;
            // Takes the first UILabel, inactive ones included, as the caption and places it at
            // half the width, y -8.
            t = GetComponentsInChildren<UILabel>(true)[0].transform;
            v = t.localPosition;
            v.x = halfWidth;
            v.y = -8;
            t.localPosition = v;
        }
        get{ return width; }
    }
}
