/*
 * Base for states held by FSM<T>, which gives each state its owner and machine when it is added
 * and calls its lifecycle hooks. OnEnter runs OnInit only on the first entry after each OnAdd, and
 * OnRemove resets that flag, so a state that is removed and added again initializes again.
 */
using UnityEngine;

namespace SyveNia
{
    public abstract class AbstractState<T>
    {
        protected FSM<T> _fsm;
        protected T _owner;
        private bool _inited;

        /// <summary>
        /// 添加到某个状态机时候的事件
        /// </summary>
        public virtual void OnAdd(T owner, FSM<T> fsm)
        {
            _owner = owner;
            _fsm = fsm;
            _inited = false;
        }

        /// <summary>
        /// 仅第一次进入该状态时调用
        /// </summary>
        public virtual void OnInit()
        {
        }

        /// <summary>
        /// 当进入某个具体的状态时候
        /// </summary>
        public virtual void OnEnter(GIGArgs args)
        {
            // Overrides of OnEnter must call base for OnInit to run.
            if (!_inited)
            {
                OnInit();
                _inited = true;
            }
        }

        /// <summary>
        /// 相同状态切换的时候，会触发OnRefresh，而不是Enter
        /// Tips: OnRefresh方法内部不会触发Exit/Enter
        /// </summary>
        public virtual void OnRefresh(GIGArgs args)
        {
        }

        public virtual void OnUpdate(float deltaTime)
        {
        }

        public virtual void OnExit()
        {
        }

        public virtual void OnRemove()
        {
            _owner = default(T);
            _fsm = null;
            _inited = false;
        }
    }
}
