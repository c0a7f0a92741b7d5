/*
 * Wraps an object array as positional arguments with bounds-checked typed getters. A null array
 * gives count -1, so HasGenericArgs is false and every index is invalid, as in a default instance
 * like Empty; reference getters then return null, while value getters throw.
 */
using System;
using UnityEngine;
using KBN;

namespace SyveNia
{
    /// <summary>
    /// These objects are created by array instantiation. It's not allowed to instantiate by yourself.
    /// </summary>
    public class GIGArgs
    {
        public static readonly GIGArgs Empty = new GIGArgs();
        public static readonly object[] SharedArgs = new object[ 3 ];

        private object[] _args;
        private int _argCount = -1;

        public bool HasGenericArgs
        {
            get { return _args != null && _argCount >= 0; }
        }

        /// <summary>
        /// Checks only the last needed index: length 2 asks whether index 1 exists, and zero or
        /// less always passes.
        /// </summary>
        public bool HasEnoughArgs( int length )
        {
            if ( length > 0 )
            {
                return IsValidIndex( length - 1 );
            }
            return true;
        }

        public bool IsValidIndex( int index )
        {
            return HasGenericArgs && index >= 0 && index < _argCount;
        }

        public T GetField<T>( int index ) where T : class
        {
            if ( IsValidIndex( index ) )
            {
                return _args[index] as T;
            }
            return default( T );
        }

        public T GetValueField<T>( int index ) where T : struct
        {
            if ( IsValidIndex( index ) )
            {
                // Unboxing needs the exact type: an int read as a float throws
                // InvalidCastException, and a null element throws NullReferenceException.
                return (T)(_args[index]);
            }
            throw new Exception( "Invalid GetField call from GIGArgs." );
        }
        
        public int GetInt( int index )
        {
            return GetValueField<int>( index );
        }

        public float GetFloat( int index )
        {
            return GetValueField<float>( index );
        }

        public string GetString( int index )
        {
            return GetField<string>( index );
        }

        public static GIGArgs Create( params object[] list )
        {
            GIGArgs args = new GIGArgs();
            // Stores the given array itself; Create() with no arguments yields count 0, not -1.
            args._args = list;
            args._argCount = ( list == null ) ? -1 : list.Length;
            return args;
        }
    }
}
