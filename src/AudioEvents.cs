/*
 * Plays one entry of the clips array, chosen by index, at this object's position through the
 * filtered one-shot helper; all three handlers do the same.
 */
using UnityEngine;

public class AudioEvents : MonoBehaviour
{
    public AudioClip[] clips;
    public AudioClipsList[] clipsList;

    public void Start()
    {    
 
    }
    
    public void OnAudioEvents(int clip)
    {
        // An index outside clips throws IndexOutOfRangeException; a null entry plays nothing.
        AudioSourceWithFilts.PlayClipAtPointWithFilts(clips[clip], transform.position, 1f);
    }

    public void OnAudioEventPlayRandomFromList(int clip)
    {
        Debug.Log("here!");
        
       AudioSourceWithFilts.PlayClipAtPointWithFilts(clips[clip], transform.position, 1f);
    }

    public void OnAudioEventPlayListSerially(int clip)
    {
        
        Debug.Log("here!");
        
      AudioSourceWithFilts.PlayClipAtPointWithFilts(clips[clip], transform.position, 1f);
    }
}
