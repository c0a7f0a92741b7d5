/*
 * Declares the contract for objects the tick loop drives and the id handle they carry. ObjectId
 * pairs an instance with a numeric id and a type index, treating id 0 as empty; Clear drops the
 * instance and id and sets the index to COUNT.
 */
using UnityEngine;
using System;

namespace SyveNia
{
    public class ObjectId
    {
        public enum IndexType
         {
             Object = 0,
             Component,
             TimeEvent,
             Character,
             Count,
         };

        private eObjectTypeIndex index;
        private System.Object instance;
        private uint id;

        /// <summary>
        /// Starts empty: id 0 and no instance, with only the type index set.
        /// </summary>
        public ObjectId(eObjectTypeIndex emTypeID)
        {
            this.id = 0;
            this.index = emTypeID;
        }

        /// <summary>
        /// An id of 0 leaves IsEmpty true even with an instance stored.
        /// </summary>
        public void Set(System.Object instance, uint id)
        {
            this.instance = instance;
            this.id = id;
        }

        public bool IsEmpty()
         {
             return this.id == 0;
         }
        public uint GetID()
        {
            return this.id;
        }
        public System.Object GetInstance()
        {
            return instance;
        }
        public void SetIndex(eObjectTypeIndex index)
        {
            this.index = index;
        }
        public eObjectTypeIndex GetIndex()
        {
            return index;
        }
        public void Clear()
        {
            this.id = 0;
            this.instance = null;
            this.index = eObjectTypeIndex.COUNT;
        }
    }
    /// <summary>
    /// tick system object
    /// </summary>
    public interface ITicker
    {
        void Tick(float deltaTime);

        ObjectId GetTimerId();

        void SetTimerId(ObjectId id);
    }
}
