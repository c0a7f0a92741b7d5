#region

using privetor;

#endregion

/// <summary>
/// VO relates to a Dragon's manifest (stats at a certain level).
/// </summary>
public class DragonManifestVO
{
    public int defense;
    public int level;
    public int life;
    /// <summary>
    /// The trailing remarks give the meaning of the terse names: carry load, attack distance, food
    /// upkeep.
    /// </summary>
    public int load; //loading
    public int melee;
    public int range; //distance
    public int ranged;
    public int speed;
    public int upkeep; //food

    /// <summary>
    /// Copies each stat from protoVO; a null protoVO throws.
    /// </summary>
    public DragonManifestVO(DragonLevelValueVO protoVO)
    {
        this.defense = protoVO.defense;
        this.level = protoVO.level;
        this.life = protoVO.life;
        this.load = protoVO.load;
        this.melee = protoVO.melee;
        this.range = protoVO.range;
        this.ranged = protoVO.ranged;
        this.speed = protoVO.speed;
        this.upkeep = protoVO.upkeep;
    }
}
