/*
 * Lays out a row of gift stars for a given count.
 */
using UnityEngine;
using PrivetorUtilities;

public class GiftStar : MonoBehaviour{

    public UISprite[] stars;

    public void ShowStar(int num) {
        int starSize = 0, starSpacing = 0;
        // More than three stars use size 21 and spacing 14, otherwise 32 and 20; five stars sit at
        // x 0, -14, -28, -42 and -56.
        if (num> 3) {
            starSize = 21;
            starSpacing = 14;
        } else {
            starSize = 32;
            starSpacing = 20;
        }
        for (int i = 0; i < stars.Length; i++) {
            UISprite star = stars[i];
            star.transform.localScale = new Vector3(starSize, starSize, 1);
            // Stars past the count are hidden; a count above the array length shows them all.
            if (i < num) {
                star.gameObject.SetActive(true);
                Vector3 pos = star.transform.localPosition;
                pos.x = -i * starSpacing;
                star.transform.localPosition = pos;
            } else {
                star.gameObject.SetActive(false);
            }
        }
    }
}
