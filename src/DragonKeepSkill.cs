/*
 * Adds nothing to DragonSkills; all behaviour is inherited from that base.
 */
using UnityEngine;

public class DragonKeepSkill : DragonSkills {

}
