/*
 * Declares an empty post-effect class that adds nothing to PostEffectsBase.
 */
using UnityEngine;
public class AlphaBlend : PostEffectsBase
{
}
