/*
 * Holds an obstacle's size, colour and sector data, and destroys its own GameObject 15 seconds
 * after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;

public class Obstacle : MonoBehaviour
{
    public Color _color;

    public int width;
    public int lenght;

    public bool half_mode;

    public int sector_count;
    



    private void Start()
    {
        StartCoroutine(AutoDestroy());
    }



    /// <summary>
    /// Returns sector_count exactly as it was set; nothing here computes it.
    /// </summary>
    public int Get_SectorCount() {
        return sector_count;
    }



    IEnumerator AutoDestroy()
    {
        yield return new WaitForSeconds(15f);

        Destroy(gameObject);
    }
}
