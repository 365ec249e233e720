/*
 * On start, asks the shared Music instance to play its clip, looped by default.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
    public AudioClip music;
    public bool isLooped = true;
    
    void Start()
    {
        Music.Instance.Play(music, isLooped);
    }
}
