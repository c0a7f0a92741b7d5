/*
 * A city building with an egg object that can be shown or hidden.
 */
using UnityEngine;

public class DragonKeep : CityBuilding
{
    public GameObject egg;
    private string dragonType;

    public DragonKeep()
    {
    }

    public string DragonType
    {
        get
        {
            return dragonType;
        }

        // Any type but GreatDragon halves the egg's scale and sets its z to -0.5, and the halving
        // repeats on each such set.
        set
        {
            dragonType = value;
            if (dragonType != "GreatDragon")
            {
                var position = egg.transform.localPosition;
                var scale = egg.transform.localScale/2;

                position.z = -0.5f;

                egg.transform.localPosition = position;
                egg.transform.localScale = scale;
            }
        }
    }

    public bool ShowEgg
    {
        set { egg.SetActive(value); }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
