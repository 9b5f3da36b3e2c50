/*
 * A pickup that bobs its pivot up and down until something enters its trigger. The touch adds
 * scoring, makes obstacles fall and plays sound and vibration, and four seconds without a touch
 * also destroy it. Both paths end in Destruct, which cancels the other path.
 */
using UnityEngine;

using DG.Tweening;

public class Bomb : MonoBehaviour, IDestructable
{
    [SerializeField] ParticleSystem p_sys;
    [SerializeField] Animation anim_Blow;

    [SerializeField] private Transform pivot;



    void Start()
    {
        p_sys.Play();

        // Bobs 0.2 in local y every 0.4 s; a loop count of -1 repeats it until Destruct kills the
        // tween.
        pivot.DOLocalMoveY(0.2f, 0.4f).SetEase(Ease.OutCubic).SetLoops(-1, LoopType.Yoyo);

        Invoke("Destruct", 4f);
    }



    private void OnTriggerEnter(Collider coll)
    {
        Obstacle_Controller.instance.AddScoring(20f);

        Obstacle_Controller.instance.FallObstaclesInZone(20f, false);

        Audio_Manager.instance._Play(7, 10f);
        Vibro_Controller.instance.Vibrate_Medium();

        anim_Blow.Play();

        Destruct();
    }



    public void Destruct()
    {
        p_sys.Play();

        // Turning the collider off stops a second trigger, and hiding the model leaves only the
        // particles for the last second before the object is destroyed.
        GetComponent<Collider>().enabled = false;
        transform.GetChild(0).GetChild(0).gameObject.SetActive(false);

        pivot.DOKill();

        CancelInvoke("Destruct");

        Destroy(gameObject, 1f);
    }
}
