/// <summary>
/// Extension helpers that treat the eight fields of adv.AdvAttrs (life, attack, crit, defense,
/// destruct, offset, penetrate, block) as one vector. They test for all zero, compare two sets,
/// reset a set, and add or subtract one set from another field by field, writing into the first
/// argument. IsAllIncrease compares a draft set against the current and maximum sets to decide
/// whether the draft improves every attribute in a chosen group.
/// </summary>
static public class ProtobufExtend {
    public static bool IsZero (this adv.AdvAttrs attr){
        return attr.life == 0 && attr.attack == 0 && attr.crit == 0 && attr.defense == 0 && attr.destruct == 0 && attr.offset == 0 && attr.penetrate == 0 && attr.block == 0;
    }
    public static bool IsEqual (this adv.AdvAttrs attr, adv.AdvAttrs other){
        return attr.life == other.life && attr.attack == other.attack && attr.crit == other.crit && attr.defense == other.defense && attr.destruct == other.destruct && attr.offset == other.offset && attr.penetrate == other.penetrate && attr.block == other.block;
    }
    public static void SetZero (this adv.AdvAttrs attr){
        attr.life = 0; attr.attack = 0; attr.crit = 0; attr.defense = 0; attr.destruct = 0; attr.offset = 0; attr.penetrate = 0; attr.block = 0;
    }
    /// <summary>
    /// Subtracts other from attr field by field, writing into attr and leaving other unchanged, so
    /// Add followed by Del with the same other gives back the starting values.
    /// </summary>
    public static void Del(this adv.AdvAttrs attr, adv.AdvAttrs other) {
        attr.life -= other.life; attr.attack -= other.attack; attr.crit -= other.crit; attr.defense -= other.defense; attr.destruct -= other.destruct; attr.offset -= other.offset; attr.penetrate -= other.penetrate; attr.block -= other.block;
    }
    public static void Add(this adv.AdvAttrs attr, adv.AdvAttrs other) {
        attr.life += other.life; attr.attack += other.attack; attr.crit += other.crit; attr.defense += other.defense; attr.destruct += other.destruct; attr.offset += other.offset; attr.penetrate += other.penetrate; attr.block += other.block;
    }

    /// <summary>
    /// An attribute passes when the draft value beats the current one, or when draft and current
    /// both sit exactly at the maximum, so a capped attribute does not block the result; e.g.
    /// curr.life 10, max.life 10, draft.life 10 passes, draft.life 9 fails.
    /// </summary>
    public static bool IsAllIncrease(this adv.AdvAttrs draft_adv_attrs, adv.AdvAttrs curr_adv_attrs, adv.AdvAttrs max_adv_attrs, int conditionFlag){
        // && binds tighter than ||, so each bracket reads draft > curr || (draft == max && curr ==
        // max); this group covers life, attack, defense and penetrate.
        bool qualifyOne = (draft_adv_attrs.life > curr_adv_attrs.life || draft_adv_attrs.life == max_adv_attrs.life && curr_adv_attrs.life == max_adv_attrs.life) && (draft_adv_attrs.attack > curr_adv_attrs.attack || draft_adv_attrs.attack == max_adv_attrs.attack && curr_adv_attrs.attack == max_adv_attrs.attack) && (draft_adv_attrs.defense > curr_adv_attrs.defense || draft_adv_attrs.defense == max_adv_attrs.defense && curr_adv_attrs.defense == max_adv_attrs.defense) && (draft_adv_attrs.penetrate > curr_adv_attrs.penetrate || draft_adv_attrs.penetrate == max_adv_attrs.penetrate && curr_adv_attrs.penetrate == max_adv_attrs.penetrate);
        bool qualifyTwo = (draft_adv_attrs.offset > curr_adv_attrs.offset || draft_adv_attrs.offset == max_adv_attrs.offset && curr_adv_attrs.offset == max_adv_attrs.offset) && (draft_adv_attrs.crit > curr_adv_attrs.crit || draft_adv_attrs.crit == max_adv_attrs.crit && curr_adv_attrs.crit == max_adv_attrs.crit);
        bool qualifyThree = (draft_adv_attrs.block > curr_adv_attrs.block || draft_adv_attrs.block == max_adv_attrs.block && curr_adv_attrs.block == max_adv_attrs.block) && (draft_adv_attrs.destruct > curr_adv_attrs.destruct || draft_adv_attrs.destruct == max_adv_attrs.destruct && curr_adv_attrs.destruct == max_adv_attrs.destruct);

        // Flag 4 checks only the four attributes of qualifyOne, flag 6 adds offset and crit, and
        // any other value requires all eight, including block and destruct.
        if( conditionFlag == 4 ) {
            return qualifyOne;
        } else if(conditionFlag == 6 ) {
            return qualifyOne && qualifyTwo;
        }
        return qualifyOne && qualifyTwo && qualifyThree;
    }
}
