// Stand-in for Unity's Standard Assets (Image Effects), which ship as scripts beside the engine:
// PostEffectsBase, the base of a camera image effect. Nothing is drawn; the effect is a behaviour
// that is switched on and off (enabled).
using UnityEngine;

public class PostEffectsBase : MonoBehaviour
{
}
