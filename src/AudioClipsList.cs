/*
 * Holds an inspector-assigned array of audio clips; Start and Update are empty.
 */
using UnityEngine;

public class AudioClipsList : MonoBehaviour
{
    public AudioClip[] clips;

	void Start () 
    {
	
	}
	
	void Update () 
    {
	
	}
}
