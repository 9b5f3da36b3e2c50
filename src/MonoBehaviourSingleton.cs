/*
 * A lazy singleton base for components. The first access finds an existing instance in the scene
 * or creates a new GameObject named after the type, then keeps that object alive across scene
 * loads.
 */
using UnityEngine;

public class MonoBehaviourSingleton<TSelfType> : MonoBehaviour
    where TSelfType : MonoBehaviour
{
    private static TSelfType m_Instance;
    public static TSelfType Instance
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed instance as null, which
            // triggers a new lookup.
            if (m_Instance == null)
            {
                m_Instance = (TSelfType)FindObjectOfType(typeof(TSelfType));
                if (m_Instance == null)
                {
                    GameObject obj = new GameObject(typeof(TSelfType).Name);
                    m_Instance = obj.AddComponent<TSelfType>();
                }
                DontDestroyOnLoad(m_Instance.gameObject);
            }
            return m_Instance;
        }
    }
}
