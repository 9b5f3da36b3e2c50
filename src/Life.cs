/*
 * A collectible that adds a life when its trigger is entered, or removes itself after four
 * seconds. Its pivot turns to match the camera angle, and Destruct cancels the timer before
 * destroying the object.
 */
using UnityEngine;

using DG.Tweening;

public class Life : MonoBehaviour,IDestructable
{
    [SerializeField] ParticleSystem p_sys;
    [SerializeField] Transform pivot;



    private void Start()
    {
        p_sys.Play();



        // Angle index 0 yaws the pivot to 40 degrees, and any other index yaws it to -40, each
        // with a 31-degree tilt.
        if (Camera_Controller.instance.Get_AngleIndex() == 0)
            pivot.localEulerAngles = new Vector3(31f, 40f, 0f);
        else
            pivot.localEulerAngles = new Vector3(31f, -40f, 0f);

        Invoke("Destruct", 4f);
    }



    private void OnTriggerEnter(Collider coll)
    {
        Game_Manager.instance.Increment_Life();

        Destruct();
    }



    public void Destruct()
    {
        p_sys.Play();
        Audio_Manager.instance._Play(11, 0f);

        GetComponent<Collider>().enabled = false;
        transform.GetChild(0).GetChild(0).gameObject.SetActive(false);

        CancelInvoke("Destruct");

        Destroy(gameObject, 1f);
    }
}
