using UnityEngine;
using PrivetorUtilities;

/// <summary>
/// Shows the first num stars, right to left, and uses smaller, tighter stars when more than three
/// are shown.
/// </summary>
public class GiftStar : MonoBehaviour{

    public UISprite[] stars;

    public void ShowStar(int num) {
        int num1 = 0, num3 = 0;
        if (num> 3) {
            num1 = 21;
            num3 = 14;
        } else {
            num1 = 32;
            num3 = 20;
        }
        for (int i = 0; i < stars.Length; i++) {
            UISprite star = stars[i];
            star.transform.localScale = new Vector3(num1, num1, 1);
            if (i < num) {
                star.gameObject.SetActive(true);
                Vector3 pos = star.transform.localPosition;
                // Stars step leftwards from x = 0, e.g. 5 stars at 14 apart end at x = -56.
                pos.x = -i * num3;
                star.transform.localPosition = pos;
            } else {
                star.gameObject.SetActive(false);
            }
        }
    }
}
