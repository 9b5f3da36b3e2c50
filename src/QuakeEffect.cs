/*
 * When a collider on the "platform" layer enters, the effect lifts that collider's parent's first
 * child 0.5 units and eases it to local y -1.
 */
using UnityEngine;

using DG.Tweening;

public class QuakeEffect : MonoBehaviour
{
    private void OnTriggerEnter(Collider coll)
    {
        if (coll.gameObject.layer != LayerMask.NameToLayer("platform"))
            return;

        Transform _t = coll.transform.parent.GetChild(0);
        _t.localPosition += new Vector3(0, 0.5f, 0);

        _t.DOLocalMoveY(-1f, 0.5f).SetEase(Ease.OutCubic);
    }

}
