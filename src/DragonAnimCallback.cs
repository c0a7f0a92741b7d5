/*
 * Relays four skill events (attack, to-target, back and end) from public methods, which Unity
 * animation events can call by name, to assignable delegates. Each call does nothing while its
 * delegate is null.
 */
using UnityEngine;

public class DragonAnimCallback : MonoBehaviour {

    public System.Action SkillAttackHandler;
    public System.Action SkillToTargetHandler;
    public System.Action SkillBackHandler;
    public System.Action SkillEndHandler;

    public void OnSkillAttack()
    {
        if (SkillAttackHandler != null)
        {
            SkillAttackHandler();
        }
    }
    public void OnSkillToTarget()
    {
        if (SkillToTargetHandler != null)
        {
            SkillToTargetHandler();
        }
    }
    public void OnSkillBack()
    {
        if (SkillBackHandler != null)
        {
            SkillBackHandler();
        }
    }
    public void OnSkillEnd()
    {
        if (SkillEndHandler != null)
        {
            SkillEndHandler();
        }
    }
}
