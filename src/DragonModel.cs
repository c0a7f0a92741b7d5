/*
 * Wraps a dragon's animated model so callers can drive its animations and read its renderers.
 * Init, run once, finds the body renderer and bone root; for an adult void dragon it also finds
 * the extra "gutou" part, its Animator and its three renderers. Act and SetInjured drive the main
 * Animator and mirror the same change onto that second Animator, so Init must run first for such
 * dragons.
 */
using UnityEngine;

public class DragonModel : MonoBehaviour {
    public string Age;
    public string DragonType;
    private bool mInited;
    public Renderer mainRenderer;
    public Renderer gutouRenderer;
    public Renderer planeRenderer;
    public Renderer qiuRenderer;
    Animator gutouAnim;
    
    public ActionTrigger[] keyTriggers;

    public Transform root;

    public void Init()
    {
        // The flag makes later calls do nothing, so lookups happen once.
        if (!mInited)
        {
            mInited = true;
            Transform body = transform.FindChild("body");
            if (body == null)
            {
                // Models name their mesh either "body" or "render".
                body = transform.FindChild("render");
            }
            mainRenderer = body.GetComponent<Renderer>();
            
            root = transform.FindChild("Bip01");

            // Accepts either "VoidDragon" or all lower case "voiddragon".
            if (DragonType == "VoidDragon" || DragonType == "VoidDragon".ToLower())
            {
                if (Age == "Adult")
                {
                    Transform gutou = transform.FindChild("gutou");
                    gutouAnim = gutou.GetComponent<Animator>();
                    Transform qiu = gutou.FindChild("qiu001");
                    Transform plane = gutou.FindChild("Plane001");
                    Transform gutou_1 = gutou.FindChild("gutou001");
                    gutouRenderer = gutou_1.GetComponent<Renderer>();
                    qiuRenderer = qiu.GetComponent<Renderer>();
                    planeRenderer = plane.GetComponent<Renderer>();
                }
            }
        }
    }

    Animator animator
    {
        get
        {
            // Looked up on each use rather than cached.
            return GetComponent<Animator>();
        }
    }

    public void Act(string sAnim)
    {
        // Only an adult void dragon has a second Animator, which gets the same trigger.
        animator.SetTrigger(sAnim);

        if ((DragonType == "VoidDragon" || DragonType == "VoidDragon".ToLower()) && Age == "Adult")
        {
            gutouAnim.SetTrigger(sAnim);
        }
    }

    public void SetInjured(bool injured)
    {
        // State -1 means injured and 0 the normal state; a value is written only when injury
        // actually changes, so repeated calls leave the state alone.
        int state = animator.GetInteger("state");
        if (injured && state != -1)
        {
            animator.SetInteger("state", -1);
            if ((DragonType == "VoidDragon" || DragonType == "VoidDragon".ToLower()) && Age == "Adult")
            {
                gutouAnim.SetInteger("state", -1);
            }
        }
        else if (!injured && state == -1)
        {
            // Any other non-injured state is left unchanged; only -1 is reset to 0.
            animator.SetInteger("state", 0);
            if ((DragonType == "VoidDragon" || DragonType == "VoidDragon".ToLower()) && Age == "Adult")
            {
                gutouAnim.SetInteger("state", 0);
            }
        }		
    }

}
