using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A delayed action run on CoroutineHelper. isDone is set once it has run; abort stops it before.
/// onGUIaction is called on every OnGUI pass while the run is held by CoroutineHelper.Add.
/// </summary>
public class Run
{
    public bool isDone;
    public bool abort;
    public Action onGUIaction;

    public static Run After(float delay, Action action)
    {
        Run run = new Run();
        CoroutineHelper.Instance.StartCoroutine(run.IE_After(delay, action));
        return run;
    }

    IEnumerator IE_After(float delay, Action action)
    {
        yield return new WaitForSeconds(delay);

        if (!abort && action != null)
            action();

        isDone = true;
    }
}
