/*
 * Base view component for actors, with static helpers that spawn a view from a GameObject asset
 * and destroy it again. CreateView instantiates the asset and returns its T component, adding one
 * when it is absent, so any GameObject can back a view; DestoryView destroys the whole
 * instantiated GameObject, not just the component.
 */
using UnityEngine;

namespace SyveNia
{
    public class AbstractActorView : MonoBehaviour
    {
        public Camera SceneCamera { get; set; }

        public static T CreateView<T>(GameObject asset) where T : AbstractActorView
        {
            if(asset == null)
            {
                return null;
            }

            GameObject go = Instantiate(asset) as GameObject;
            if(go == null)
            {
                return null;
            }

            T view = go.GetComponent<T>();
            if(view == null)
            {
                view = go.AddComponent<T>();
            }

            return view;
        }

        public static void DestoryView<T>(T view) where T : AbstractActorView
        {
            if(view == null)
            {
                return;
            }

            Destroy(view.gameObject);
        }

        /// <summary>
        /// Lets a view be passed where a GameObject is expected; the operand must be non-null.
        /// </summary>
        public static implicit operator GameObject(AbstractActorView operand)
        {
            return operand.gameObject;
        }
    }
}
