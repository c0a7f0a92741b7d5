/*
 * Holds an orthographic size paired with a target height. Explicit takes both values as given, and
 * ForTk2dCamera uses 0.5 and 1.0.
 */
using UnityEngine;

namespace tk2dRuntime
{
    public class SpriteCollectionSize
    {
        /// <summary>
        /// Being protected, the constructor is reached only through the two factories or a
        /// subclass.
        /// </summary>
        protected SpriteCollectionSize(float orthoSize, float targetHeight)
        {
            this.orthoSize = orthoSize;
            this.targetHeight = targetHeight;
        }

        public static SpriteCollectionSize Explicit(float orthoSize, float targetHeight)
        {
            return new SpriteCollectionSize(orthoSize, targetHeight);
        }

        public static SpriteCollectionSize ForTk2dCamera()
        {
            return new SpriteCollectionSize(0.5f, 1.0f);
        }

        public float orthoSize;
        public float targetHeight;
    }
}
