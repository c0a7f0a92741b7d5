/*
 * Holds dragon training settings: per-level consume entries, cave unlock levels, a cave resource
 * requirement and a training count.
 */
using System.Collections.Generic;
using privetor;

public class DragonTrainVO
{
    public List<DragonTrainConsumeVO> dragon_train_consume;
    public int unlock_cave2_level;
    public int unlock_cave3_level;
    public string unlock_cave5_resource_type;
    public int unlock_cave5_resource_number;
    public int dragon_train_times;
    

    public DragonTrainVO()
    {
    }
}
