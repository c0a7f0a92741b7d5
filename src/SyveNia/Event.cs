/*
 * Combines a type-keyed event bus with a per-frame tick loop on one MonoBehaviour singleton. Each
 * EventType maps to one lazily created EventDefine holding a multicast handler, which AddListener,
 * GetEvent and SendEvent create or reuse; sending wraps the arguments in an Event and invokes the
 * handlers at once. Update walks a linked list of tickers, and EndTick may remove the ticker being
 * ticked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SyveNia
{
    public class Event
    {
        public EventDefine Define
        {
            get;
            set;
        }

        public IEventDispatcher Sender
        {
            get;
            set;
        }

        public GIGArgs Args
        {
            get;
            set;
        }
    }

    public class EventDefine
    {
        public event EventHandler Handler;

        public EventType Type
        {
            get;
            set;
        }

        public void Invoke( IEventDispatcher sender, Event e )
        {
            if ( Handler != null )
            {
                Handler( sender, e );
            }
        }
    }

    public class EventManager : MonoBehaviour
    {
        public LinkedList<ITicker> _tickList = new LinkedList<ITicker>();
        private LinkedListNode<ITicker> _current;
        private LinkedListNode<ITicker> _next;

        private Dictionary<EventType, EventDefine> _eventDefines = new Dictionary<EventType, EventDefine>();

        #region Intialized by singleton implementation
        private static EventManager _instance = null;
        /// <summary>
        /// Reuses an instance already in the scene, else creates one on a hidden GameObject that
        /// survives scene loads.
        /// </summary>
        public static EventManager Get()
        {
            if ( _instance == null )
            {
                _instance = (EventManager)FindObjectOfType( typeof( EventManager ) );
                if ( _instance == null )
                {
                    GameObject gameObject = new GameObject();
                    DontDestroyOnLoad( gameObject );
                    gameObject.name = "_" + typeof( EventManager ).Name;
                    gameObject.hideFlags = HideFlags.HideAndDontSave;
                    _instance = gameObject.AddComponent<EventManager>();
                }
            }
            return _instance;
        } 
        #endregion

        /// <summary>
        /// Add ticker into list for ticking.
        /// </summary>
        /// <param name="ticker"></param>
        public void BeginTick( ITicker ticker )
        {
            if ( ticker == null )
                return;

            // Added at the head, so the newest tickers run first; a ticker added mid-tick sits
            // before the current node and waits a frame. Adding the same ticker twice makes it
            // tick twice.
            _tickList.AddFirst( ticker );
        }

        /// <summary>
        /// Remove ticker from the list
        /// </summary>
        /// <param name="ticker"></param>
        public void EndTick( ITicker ticker )
        {
            if ( ticker == null )
                return;

            //edge case: possibly removing object during a tick operation
            if ( _current != null && _current.Value == ticker )
            {
                // Saves the successor before Remove unlinks the node, because an unlinked node's
                // Next is null and Tick would stop there.
                _next = _current.Next;
            }

            _tickList.Remove( ticker );
        }

        /// <summary>
        /// _next is reset for each ticker, so it overrides _current.Next only when that ticker was
        /// removed during its own Tick.
        /// </summary>
        private void Tick( float deltaTime )
        {
            _current = _tickList.First;
            _next = null;

            while ( _current != null )
            {
                _next = null;
                _current.Value.Tick( deltaTime );

                _current = ( _next == null ) ? _current.Next : _next;
            }
        }

        void Update()
        {
            Tick( Time.deltaTime );
        }

        /// <summary>
        /// Creates a define for an unseen type so the returned Event always has one; Sender is left
        /// unset.
        /// </summary>
        public Event GetEvent( EventType type, GIGArgs args )
        {
            EventDefine define = null;
            if ( !_eventDefines.TryGetValue( type, out define ) )
            {
                define = new EventDefine();
                define.Type = type;
                _eventDefines.Add( type, define );
            }

            Event e = new Event();
            e.Define = define;
            e.Args = args;
            return e;
        }

        public void PutEvent( Event e )
        {

        }

        public void SendEvent( IEventDispatcher sender, EventType type, params object[] args )
        {
            SendEvent( sender, type, GIGArgs.Create( args ) );
        }

        public void SendEvent( IEventDispatcher sender, EventType type, GIGArgs args )
        {
            // GetEvent has just ensured a define exists, so this lookup always succeeds; the
            // sender goes to the handlers but is not stored in the Event.
            Event e = GetEvent( type, args );
            EventDefine define = null;
            if ( _eventDefines.TryGetValue( e.Define.Type, out define ) )
            {
                define.Invoke( sender, e );
            }
            PutEvent( e );
        }

        /// <summary>
        /// For a prebuilt Event: null is ignored, e.Define must be set, and handlers run only if
        /// that type already has a define.
        /// </summary>
        public void SendEvent( IEventDispatcher sender, Event e )
        {
            if ( e == null )
                return;

            EventDefine define = null;
            if ( _eventDefines.TryGetValue( e.Define.Type, out define ) )
            {
                define.Invoke( sender, e );
            }
            PutEvent( e );
        }

        /// <summary>
        /// Creates the define on the first listen; subscribing one handler twice makes it run twice
        /// per send.
        /// </summary>
        public void AddListener( EventType type, EventHandler handler )
        {
            EventDefine define = null;
            if ( !_eventDefines.TryGetValue( type, out define ) )
            {
                define = new EventDefine();
                define.Type = type;
                _eventDefines.Add( type, define );
            }
            define.Handler += handler;
        }

        /// <summary>
        /// Unknown types are ignored, and a define stays in the map after its last handler is
        /// removed.
        /// </summary>
        public void RemoveListener( EventType type, EventHandler handler )
        {
            EventDefine define = null;
            if ( _eventDefines.TryGetValue( type, out define ) )
            {
                define.Handler -= handler;
            }
        }
    }
}
