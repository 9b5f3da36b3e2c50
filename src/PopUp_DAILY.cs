/*
 * Holds the root object of a daily popup, exposed as main_gb for assignment in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUp_DAILY : MonoBehaviour
{
    [Space(10f)]
    public GameObject main_gb;

    //===============================
    private void Start()
    {

    }

    public void _Reset()
    {

    }

    private void Close()
    {

    }
}
