/*
 * Recycles instances of one prefab on a stack. New pops a stored instance, or instantiates the
 * prefab when the stack is empty. Store runs the store callback and pushes the instance back. The
 * callbacks are public fields, so they can be set after construction, as FFPoolUtils does.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary> Represents a Pool for Unity GameObjects
/// </summary>
public class GameObjectPool 
{
    public Action<GameObject> OnCreateAction;
    public Action<GameObject> OnResetAction;    
    public Action<GameObject> OnStoreAction;
        
    GameObject m_Prefab;
    Stack<GameObject> m_objectStack;

    public GameObjectPool(int initialBufferSize, GameObject prefab, Action<GameObject> ResetAction = null, Action<GameObject> CreateAction = null, Action<GameObject> StoreAction = null)
    {
        m_objectStack = new Stack<GameObject>(initialBufferSize);
        m_Prefab = prefab;
        OnResetAction = ResetAction;
        OnCreateAction = CreateAction;
        OnStoreAction = StoreAction;
    }

    public GameObject New()
    {
        if(m_objectStack.Count > 0) {
            GameObject stackObject = m_objectStack.Pop();
            if (OnResetAction != null) {
                OnResetAction(stackObject);
            }
            return stackObject;
        }
        
        // A fresh instance gets the create callback and then the reset callback, so reset logic
        // runs for new and reused objects alike.
        GameObject newObject = GameObject.Instantiate(m_Prefab);

        if(OnCreateAction != null) {
            OnCreateAction(newObject);
        }

        if(OnResetAction != null) {
            OnResetAction(newObject);
        }

        return newObject;

        
    }

    public void Store(GameObject gameObject)
    {
        if(OnStoreAction != null) {
            OnStoreAction(gameObject);
        }

        // The store callback still runs for an instance already stacked, but it is pushed only
        // once. Contains scans the whole stack.
        if (!m_objectStack.Contains(gameObject)) { 
            m_objectStack.Push(gameObject);
        }
    }
}
