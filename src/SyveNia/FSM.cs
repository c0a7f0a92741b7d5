/*
 * State machine that keeps states registered under int ids and drives two slots: a current state
 * changed by ChangeState and a global state set by SetGlobalState. Both slots go through one
 * transition routine that exits the old state and enters the new one, or refreshes a state that is
 * chosen again. OnUpdate forwards the frame time to the global state first and then to the current
 * one, and each state receives the owner when it is added.
 */
using System.Collections.Generic;

namespace SyveNia
{
    public class FSM<T>
    {
        private AbstractState<T> _current = null;
        private AbstractState<T> _global = null;
        private Dictionary<int, AbstractState<T>> _statesMap = new Dictionary<int, AbstractState<T>>();

        private T _owner;

        public FSM(T owner)
        {
            _owner = owner;
        }

        public AbstractState<T> GetGlobalState()
        {
            return _global;
        }

        public AbstractState<T> GetCurrentState()
        {
            return _current;
        }

        public void SetGlobalState(AbstractState<T> state)
        {
            // The global slot never receives args, so its OnEnter and OnRefresh get null.
            ChangeStateInternal(ref _global, state);
        }

        public bool AddState(int id, AbstractState<T> state)
        {
            // A null state or an id already in use is rejected with false and the existing entry
            // is kept; OnAdd runs before the state is stored.
            if (state == null || _statesMap.ContainsKey(id))
            {
                return false;
            }

            state.OnAdd(_owner, this);
            _statesMap.Add(id, state);
            return true;
        }

        public bool RemoveState(int id)
        {
            if(_statesMap.ContainsKey(id))
            {
                AbstractState<T> state = _statesMap[id];
                if (state != null)
                {
                    state.OnRemove();
                }
                _statesMap.Remove(id);
                return true;
            }
            return false;
        }

        public void RemoveAllStates()
        {
        }

        public AbstractState<T> GetState(int id)
        {
            AbstractState<T> state = null;
            _statesMap.TryGetValue(id, out state);

            return state;
        }

        public void ChangeState(int id, params object[] args)
        {
            // An unknown id resolves to null, which exits the current state and leaves no current
            // state.
            ChangeState(GetState(id), args);
        }

        public void ChangeState(AbstractState<T> state, params object[] args)
        {
            ChangeState(state, GIGArgs.Create(args));
        }

        public void ChangeState(AbstractState<T> state, GIGArgs args = null)
        {
            ChangeStateInternal(ref _current, state, args);
        }

        public void OnUpdate(float deltaTime)
        {
            if (_global != null)
                _global.OnUpdate(deltaTime);

            if (_current != null)
                _current.OnUpdate(deltaTime);
        }

        /// <summary>
        /// Example: with A current, changing to B calls A.OnExit, stores B, then B.OnEnter(args);
        /// changing to B again calls only B.OnRefresh(args). Changing a null slot to null does
        /// nothing.
        /// </summary>
        private void ChangeStateInternal(ref AbstractState<T> originState, AbstractState<T> newState, GIGArgs args = null)
        {
            if (originState == newState)
            {
                if (originState != null)
                {
                    originState.OnRefresh(args);
                }
            }
            else
            {
                if (originState != null)
                {
                    originState.OnExit();
                }

                originState = newState;

                if (originState != null)
                {
                    originState.OnEnter(args);
                }
            }
        }
    }
}
