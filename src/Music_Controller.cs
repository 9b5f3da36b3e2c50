/*
 * Plays the clips array through two AudioSources, crossfading from one to the other as each clip
 * nears its end. Play_Music restarts the Loop coroutine and Stop_Music fades both sources out. The
 * remaining methods apply mute, the low-pass filters or a mixer group to both sources alike.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using DG.Tweening;

public class Music_Controller : MonoBehaviour
{
    public AudioSource a_source;
    public AudioSource b_source;
    //---
    public AudioLowPassFilter filter_a;
    public AudioLowPassFilter filter_b;
    //---
    public AudioClip[] clips;
    /// <summary>
    /// The volume of the audible source; the silent source sits at 0.
    /// </summary>
    const float maxVolume = .7f;

    public static Music_Controller instance;
    IEnumerator loop_enumerator;

    AudioSource current_source;

    void Start()
    {
        // Assigned in Start, so other scripts' Awake methods see instance unassigned.
        instance = this;
    }

    public void Play_Music(float fade_lenght, bool loop = true)
    {
        // Stops any earlier Loop so that two coroutines never drive the sources at once.
        if (loop_enumerator != null)
        {
            StopCoroutine(loop_enumerator);
        }
        a_source.enabled = true;
        b_source.enabled = true;
        // A fade left by Stop_Music would silence and stop the new music.
        a_source.DOKill();
        b_source.DOKill();
        //---
        loop_enumerator = Loop(clips, fade_lenght, loop);
        StartCoroutine(loop_enumerator);
    }

    IEnumerator Loop(AudioClip[] _clips, float fade_lenght, bool loop = true)
    {
        // Every run restarts on a_source with clip 0 at full volume and b_source silent. With loop
        // false, only clip 0 plays and the coroutine ends.
        current_source = a_source;
        current_source.clip = _clips[0];
        current_source.Play ();
        a_source.volume = maxVolume;
        b_source.volume = 0;
        //----
        while (loop)
        {
            // Clip 0 only plays on the first pass; every later pass runs clips 1 to the end. A
            // single clip is run again from 0, so the while loop always reaches a yield.
            for (int i = _clips.Length > 1 ? 1 : 0; i < _clips.Length; i++)
            {   
                // The next clip starts fade_lenght seconds before the current one ends; for
                // example, a 120 s clip with a fade of 5 switches at 115 s. The crossfade itself
                // always lasts 5 s, not fade_lenght.
                float waitTime = current_source.clip.length - fade_lenght;
                yield return new WaitForSeconds(waitTime);

                if (current_source == a_source)
                {
                    current_source = b_source;
                    current_source.clip = _clips[i];
                    current_source.Play();
                    a_source.DOFade(0, 5f);
                    b_source.DOFade(maxVolume, 5f);
                }
                else
                {
                    current_source = a_source;
                    current_source.clip = _clips[i];
                    current_source.Play();
                    a_source.DOFade(maxVolume, 5f);
                    b_source.DOFade(0, 5f);
                }
            }
        }
    }

    public void Mute(bool b)
    {
        // Muted sources keep playing, so is_Music_Playing still returns true.
        a_source.mute = b;
        b_source.mute = b;
    }
    
    public void Stop_Music()
    {
        StopCoroutine (loop_enumerator);
        // Each source stops only after its 1 s fade finishes. DOKill in Play_Music cancels these
        // fades if it is called before then.
        a_source.DOFade(0, 1f).OnComplete(() =>{ a_source.Stop (); });
        b_source.DOFade(0, 1f).OnComplete(() =>{ b_source.Stop (); });
    }

    public void Set_Audio_Filter (bool b)
    {
        filter_a.enabled = b;
        filter_b.enabled = b;
    }

    public void Set_Audio_Mixer(AudioMixerGroup mixer)
    {
        a_source.outputAudioMixerGroup = mixer;
        b_source.outputAudioMixerGroup = mixer;
    }

    public bool is_Music_Playing()
    {
        // Also true during a crossfade or a Stop_Music fade, since either source playing counts.
        if (a_source.isPlaying || b_source.isPlaying)
        {return true;}
        else
        {return false;}
    }
}
