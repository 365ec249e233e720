/*
 * Flashes a button by fading its material alpha in and back out with iTween, either once through
 * Flash or repeatedly while blinking. Flash stores its timing in fields that StartUpdate reads.
 * While a flash runs, isFlashing makes new requests return without restarting it, until StopUpdate
 * clears the flag when the fade-out ends.
 */
using UnityEngine;
using System.Collections;

public class UIButtonFlasher : MonoBehaviour {
	public float minPeriod = 0.5f;
	public float maxPeriod = 0.8f;
	public float minLength = 0.8f;
	public float maxLength = 1.2f;
	public float len, assym, delay;
	protected UIButton button;
	protected Sprite sprite;

	
	private bool isFlashing = false;
	private bool blink = false;


	// Simple proc to activate OVER state
	private void setOVER() {
		button.SetControlState(UIButton.CONTROL_STATE.OVER);
	}
	
	// Simple proc to activate NORMAL state
	private void setNORMAL() { 
		if(button.controlState == UIButton.CONTROL_STATE.OVER) { // Check this, we don't want to scream for NORMAL every frame
			button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		}
	}
	
	/// <summary>
	/// With delay 0, len 1 and assym 0.5, the button fades in over 0.5 s and then fades out over
	/// 0.5 s starting at 0.5 s, since the second delay is the first delay plus its duration.
	/// </summary>
	private bool StartUpdate()
	{
		if(isFlashing) return isFlashing;
		
		isFlashing = true;
		float running = delay;
		float fadeTime = len*assym;
		
		Color color = button.renderer.material.color;
		color.a = 0f;
		button.renderer.material.color = color;
		setOVER();
		
		iTween.FadeTo(button.gameObject, iTween.Hash(
			"alpha", 1f,
			"time", fadeTime,
			"delay", running,
			"easetype", iTween.EaseType.easeInOutSine));
		
		running += fadeTime;
		fadeTime = len*(1-assym);
		iTween.FadeTo(button.gameObject, iTween.Hash(
			"alpha", 0f,
			"oncomplete", "StopUpdate",
			"time", fadeTime,
			"delay", running,
			"easetype", iTween.EaseType.easeInOutSine));
		
		return isFlashing;
	}
	
	private bool StopUpdate()
	{
		isFlashing = false;
		setNORMAL();
		// Brings the button back to full alpha, since the fade-out left it invisible.
		iTween.FadeTo(button.gameObject, 1f, 0.2f);
		return isFlashing;
	}

	// Use this for initialization
	void Awake () 
	{
		button = GetComponent<UIButton>();
	}
		
	// Update is called once per frame
	void Update () 
	{
	}


	
	IEnumerator Blink()
	{
		// Clearing blink ends the loop only after the current wait has finished.
		while (blink) {
			Flash(0, Random.Range( minLength, maxLength));
			yield return new WaitForSeconds(Random.Range( minPeriod, maxPeriod));
		}

	}

	public void StartBlinking()
	{
		blink = true;
		StartCoroutine(Blink());
	}

	public void StopBlinking()
	{
		blink = false;
	}

	public bool Flash(float delay, float len)
	{
		return Flash(delay, len, 0.5f);
	}

	public bool Flash(float delay, float len, float assym)
	{
		this.delay = delay;
		this.len = len;
		this.assym = assym;
		return StartUpdate();
	}
}
