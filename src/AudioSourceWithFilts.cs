/*
 * Plays one-shot clips at a world position by creating a temporary GameObject with an AudioSource
 * and destroying it when the clip's length has passed. The filtered variant scales the requested
 * volume by the global Music.volume and varies pitch slightly; the plain variant plays at
 * Music.volume unchanged. A null clip creates nothing and returns null.
 */
using System;


using UnityEngine;

public class AudioSourceWithFilts : MonoBehaviour
{
    void Start()
    {
    }

    
    public static AudioSource PlayClipAtPointWithFilts(AudioClip clip, Vector3 position, float volume = 1f)
    {
        if (clip == null)
        {
            return null;
        }


        GameObject go = new GameObject("One shot audio with filts");
        go.transform.position = position;
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;
        // Requested volume times the music factor: 1 gives 0.75 unmuted and 0 when muted.
        source.volume = volume * Music.volume;
        // Pitch varies by up to 2 percent either way on each play.
        source.pitch = UnityEngine.Random.Range(0.98f, 1.02f);
        source.PlayDelayed((float)(Mathf.RoundToInt(UnityEngine.Random.Range(0.0f, 0.03f))));
        float fRandomstartSound = UnityEngine.Random.Range(0, source.clip.frequency * 0.03f);
        float fRandomstartChiptune = UnityEngine.Random.Range(0, 0.03f);

        // The returned source is valid only until this destroy runs after clip.length seconds.
        UnityEngine.Object.Destroy(go, clip.length);
        return source;
    }

    public static AudioSource PlayClipAtPoint(AudioClip clip, Vector3 position)
    {
        if (clip == null)
            return null;

        GameObject go = new GameObject("One shot audio clean play");
        go.transform.position = position;
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = Music.volume;
        source.Play();
        UnityEngine.Object.Destroy(go, clip.length);
        return source;
    }

    void Update()
    {
    }
}
