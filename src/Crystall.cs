/*
 * A collectible that grants crystals when its trigger is entered, or destroys itself after four
 * seconds. Destruct cancels the timer, hides the model and keeps the object one more second so the
 * particles and sound can play.
 */
using UnityEngine;

public class Crystall : MonoBehaviour, IDestructable
{
    [SerializeField] Animation aura_anim;
    [SerializeField] ParticleSystem p_sys;



    private void Start()
    {
        aura_anim.Play();
        p_sys.Play();

        Invoke("Destruct", 4f);
    }



    private void OnTriggerEnter(Collider coll)
    {
        // Grants five per coiner_x multiplier; a multiplier of 2 gives 10.
        int _count = 5 * Monetization_System.instance.coiner_x;
        Game_Manager.instance.Increment_Crystall(_count);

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
