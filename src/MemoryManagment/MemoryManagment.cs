/*
 * Two stack-backed pools for plain classes that have parameterless constructors. New pops a stored
 * object or constructs a new one. Store pushes with no callback and no duplicate check, so callers
 * must not store one object twice. The second pool also calls the object's own Reset when an
 * object is reused.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using Object = System.Object;

namespace MemoryManagment
{
    public class ObjectPool<T> where T : class, new()
    {
        Stack<T> m_objectStack;
        Action<T> m_resetAction,
                  m_onetimeInitAction;

        public ObjectPool(int initialBufferSize, Action<T> ResetAction = null, Action<T> OnetimeInitAction = null)
        {
            m_objectStack = new Stack<T>(initialBufferSize);
            m_resetAction = ResetAction;
            m_onetimeInitAction = OnetimeInitAction;
        }

        public T New()
        {
            if(m_objectStack.Count > 0) {
                T stackObject = m_objectStack.Pop();
                if (m_resetAction != null) {
                    m_resetAction(stackObject);
                }
                return stackObject;
            }
            // The one-time init action runs only for newly constructed objects, and the reset
            // action runs only for reused ones.
            T newObj = new T();

            if(m_onetimeInitAction != null) {
                m_onetimeInitAction(newObj);
            }
            return newObj;
        }

        public void Store(T obj)
        {
            m_objectStack.Push(obj);
        }
    }

    public class ObjectPoolWithReset<T> where T : class, IResetable, new()
    {
        Stack<T> m_objectStack;
        Action<T> m_resetAction,
                  m_onetimeInitAction;

        public ObjectPoolWithReset(int initialBufferSize, Action<T> ResetAction = null, Action<T> OnetimeInitAction = null)
        {
            m_objectStack = new Stack<T>(initialBufferSize);
            m_resetAction = ResetAction;
            m_onetimeInitAction = OnetimeInitAction;
        }

        public T New()
        {
            if(m_objectStack.Count > 0) {
                T stackObject = m_objectStack.Pop();
                // IResetable.Reset runs before the optional reset action, so the action sees an
                // object that is already reset.
                stackObject.Reset();
                if (m_resetAction != null) {
                    m_resetAction(stackObject);
                }
                return stackObject;
            }
            T newObj = new T();

            if(m_onetimeInitAction != null) {
                m_onetimeInitAction(newObj);
            }
            return newObj;
        }

        public void Store(T obj)
        {
            m_objectStack.Push(obj);
        }
    }
}
