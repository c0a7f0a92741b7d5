/*
 * Per-level dragon training cost: paired normal and advance training names, values and experience,
 * plus a duration.
 */
using privetor;

public class DragonTrainConsumeVO
{
    public int level;
    public string normal_train_name;
    public int normal_train_value;
    public int normal_exp;
    public string advance_train_name;
    public int advance_train_value;
    public int advance_exp;
    public int duration;

    
    public DragonTrainConsumeVO()
    {
    }
}
