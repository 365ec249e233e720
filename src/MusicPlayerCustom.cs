/*
 * Plays like MusicPlayer but starts the clip startTime seconds in.
 */
using UnityEngine;

public class MusicPlayerCustom : MusicPlayer
{
    public float startTime = 0f;
    
    void Start()
    {
        Music.Instance.Play(music, isLooped, startTime);
    }
}
