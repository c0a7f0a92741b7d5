/*
 * Shows the six buff totals from SoulEquipMediator's help button, reading indices 0 to 5 as melee
 * attack, speed, life, defense, range and ranged attack.
 */
using UnityEngine;
using PrivetorUtilities;

public class SoulHelpPopu : MonoBehaviour
{
	public SoulBuffProperty property;
	
	public void SetData(float[] buff)
	{
		property.SetMeleeAttack (buff [0]);
		property.SetSpeed       (buff [1]);
		property.SetLife        (buff [2]);
		property.SetDefense     (buff [3]);
		property.SetRange       (buff [4]);
		property.SetRangedAttack(buff [5]); 
	}
}
