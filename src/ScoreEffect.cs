/*
 * A reusable floating text. Process places it, shows the given string and starts a coroutine that
 * raises the text while fading it out. Is_Ready is false from the start of that coroutine until
 * the text is hidden one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;

public class ScoreEffect : MonoBehaviour
{
    [SerializeField] TextMesh tmesh;
    [SerializeField] Color color;

    [SerializeField] string txt;

    private bool ready = false;



    private void Start()
    {
        ready = true;

        tmesh.gameObject.SetActive(false);
    }



    public void Process(Vector3 v, string str) {
        // A reused effect stops the rest of its last rise, which would move it from v.
        transform.DOKill();
        transform.position = v;

        tmesh.gameObject.SetActive(true);
        tmesh.color = color;

        tmesh.text = str;

        StartCoroutine(IE_Process());
    }

    IEnumerator IE_Process() {
        ready = false;

        // The rise is random, between 2 and 4 units over 2 s, so the text is hidden after 1 s,
        // about halfway up.
        Vector3 v = new Vector3(0f, Random.Range(2f, 4f), 0f);
            transform.DOBlendableMoveBy(v, 2f).SetEase(Ease.Linear);

        // The fade target keeps the configured RGB and sets alpha to 0, so the text disappears
        // without changing hue.
        Color _color = new Color(color.r, color.g, color.b, 0f);
        DOTween.To(() => tmesh.color, x => tmesh.color = x, _color, 1f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(1f);

        tmesh.gameObject.SetActive(false);

        ready = true;
    }

    public bool Is_Ready() { return ready; }
}
