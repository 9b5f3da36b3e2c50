/*
 * A multicast action wrapper whose delegate starts as an empty no-op, so Run never meets null even
 * when no handler was added or all were removed.
 */
using UnityEngine;

using System;

public class SimpleEvent
{
    private Action m_Delegate = delegate () { };

    public void Add(Action aDelegate)
    {
        m_Delegate += aDelegate;
    }

    public void Remove(Action aDelegate)
    {
        m_Delegate -= aDelegate;
    }

    public void Run()
    {
        m_Delegate();
    }
}
