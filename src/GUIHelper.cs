/*
 * Hands out window IDs that count up from 1340, so the first call returns 1340 and the next
 * returns 1341.
 */
using UnityEngine;

public class GUIHelper
{
    static int m_WinIDCounter = 1340;
    public static int GetFreeWindowID()
    {
        return m_WinIDCounter++;
    }
}
