/*
 * Keeps a list of Run objects and calls each one's onGUIaction in every OnGUI pass until the run
 * is aborted, done or has no action. Finished runs are only flagged during OnGUI and are removed
 * later in Update.
 */
using System.Collections.Generic;
using UnityEngine;


public class CoroutineHelper : MonoBehaviourSingleton<CoroutineHelper>
{
    public int ScheduledOnGUIItems { get { return m_OnGUIObjects.Count; } }
    List<Run> m_OnGUIObjects = new List<Run>();

    public Run Add(Run aRun)
    {
        // A null run is ignored but still returned, so callers get back whatever they passed in.
        if (aRun != null)
            m_OnGUIObjects.Add(aRun);

        return aRun;
    }

    void OnGUI()
    {
        for (int i = 0; i < m_OnGUIObjects.Count; ++i)
        {
            var run = m_OnGUIObjects[i];
            if (!run.abort && !run.isDone && run.onGUIaction != null)
                run.onGUIaction();
            else
                run.isDone = true;
        }
    }

    void Update()
    {
        // Walks backwards so that RemoveAt does not shift entries that have not been checked yet.
        for (int i = m_OnGUIObjects.Count - 1; i >= 0; --i)
        {
            if (m_OnGUIObjects[i].isDone)
                m_OnGUIObjects.RemoveAt(i);
        }
    }
}
