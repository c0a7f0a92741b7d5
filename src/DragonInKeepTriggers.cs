/*
 * Name tables for the dragon animator: trigger names, state names hashed into the state-to-sound
 * lookup, and a map giving mirrored left and right states one sound name.
 */
using System.Collections.Generic;

//命名规范：动作_到达状态后的状态
public class DragonInKeepTriggers
{
    /// <summary>
    /// Every name here is reset on the animator when state hashes are bound.
    /// </summary>
    public static string[] AllTriggers = new string[]{"poke_eye_l", "poke_eye_r", "turn_right", "wag_tail", "fire_burp", "casual_2", "turn_left", "bite", "breathe_fire", "roar", "flap_wings", "excited", "head_pat", "shake_hands_l", "shake_hands_r", "casual_1", "eat", "happy_1"};
    /// <summary>
    /// Hashed with the Base. prefix; a repeated name would throw when added.
    /// </summary>
    public static string[] AllStates = new string[]{"turn_right", "turn_left", "flap_wings", "casual_2", "fire_burp", "wag_tail", "poke_eye_l", "poke_eye_r", "casual_1", "shake_hands_l", "shake_hands_r", "head_pat", "excited", "breathe_fire", "bite", "happy_1", "roar", 
													"miracle","idle", "walk", "eat"};

    //"shake_hands_r":"shake_hands_l" => 混用
    //"poke_eye_r", "poke_eye_l" => "poke_eye"
    public static Dictionary<string, string> SoundSwith = new Dictionary<string, string>()
    {
        {"poke_eye_r", "poke_eye"},
        {"poke_eye_l", "poke_eye"},
        {"shake_hands_r" , "shake_hands"},
        {"shake_hands_l" , "shake_hands"}
    };
}
