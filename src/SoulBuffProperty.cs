/*
 * Shows one buff value as the same percentage on six stat labels, each prefixed by its translated
 * stat name.
 */
using UnityEngine;

public class SoulBuffProperty : MonoBehaviour {

    public UILabel life;

    public UILabel range;
    
    public UILabel defense;
    
    public UILabel speed;

    public UILabel rangedAttack;
    
    public UILabel meleeAttack;

    /// <summary>
    /// The one value is applied to every stat, so all six labels always show the same number.
    /// </summary>
    public void SetData(float value) {
        SetLife(value);
        SetDefense(value);
        SetMeleeAttack(value);
        SetRangedAttack(value);
        SetRange(value);
        SetSpeed(value);
    }

    public void SetLife( float value)
    {
        // Produces "<translated name>: [fde2ac]12.5%". The bracketed hex is an NGUI color tag that
        // tints the number, and the float prints without trailing zeros, so 10 shows as 10%.
        life.text = PrivetorUtilities.DI18n.T("common.life") + ": [fde2ac]" + value + "%";
    }

    public void SetDefense(float value)
    {
        defense.text = PrivetorUtilities.DI18n.T("common.defense") + ": [fde2ac]" + value + "%";
    }

    public void SetMeleeAttack(float value)
    {
        meleeAttack.text = PrivetorUtilities.DI18n.T("common.melee-attack") + ": [fde2ac]" + value + "%";
    }

    public void SetRangedAttack(float value)
    {
        rangedAttack.text = PrivetorUtilities.DI18n.T("common.ranged-attack") + ": [fde2ac]" + value + "%";
    }

    public void SetRange(float value)
    {   
        range.text = PrivetorUtilities.DI18n.T("common.ranged") + ": [fde2ac]" + value + "%";
    }

    public void SetSpeed(float value)
    {
        speed.text = PrivetorUtilities.DI18n.T("common.speed") + ": [fde2ac]" + value + "%";
    }
}
