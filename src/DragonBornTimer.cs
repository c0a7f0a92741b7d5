/*
 * Plays a dragon hatch on a timer: after bornTime seconds it hides the keep's egg and shows the
 * dragon playing its "miracle" animation, and after surviveTime seconds it destroys its own
 * object, which fires HandleOnDestroy.
 */
using System;
using UnityEngine;
public class DragonBornTimer : MonoBehaviour 
{
    public DragonKeep dragonKeep;
    public Dragon dragon;
    public Transform dragonPoint;
    public Action HandleOnDestroy;
    public float bornTime = 2.1f;
    public float surviveTime = 5.0f;
    void Start () 
    {
        Invoke("Born", bornTime);
        // With the defaults the hatch runs at 2.1 s, before destruction at 5 s; if surviveTime
        // were not above bornTime, the object would be gone before Born is invoked.
        UnityEngine.Object.Destroy(gameObject, surviveTime);
	}
    
    void Born()
    {
        if(dragonKeep != null)
        {
            dragonKeep.ShowEgg = false;
        }
        if(dragon != null)
        {
            dragon.Visible = true;
            dragon.PlayAnim("miracle");
        }
    }

    void OnDestroy()
    {
        if(HandleOnDestroy != null)
        {
            HandleOnDestroy();
        }
    }
}
