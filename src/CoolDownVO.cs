/*
 * Pairs a cooldown id with its end_at value; ID_ARENA is a mutable static field.
 */
#region

#endregion

public class CoolDownVO
{
    #region Pseudo const

    public static int ID_ARENA = -1;

    #endregion

    public int id;
    public int end_at;
}
