/*
 * Shows the turn button on start; OnConsole toggles the in-game console's visibility.
 */
using UnityEngine;

public class Console : MonoBehaviour 
{
    public IngameConsole console;
    public GameObject turnButton;
    
	void Start () 
    {
        turnButton.SetActive(true);
	}
    
    void OnConsole()
    {
        console.show = !console.show;
    }
}
