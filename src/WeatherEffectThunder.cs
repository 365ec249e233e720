/*
 * Plays a lightning flash effect: Init hides the sprite, and Activate starts a coroutine that
 * flashes it a random number of times.
 */
using UnityEngine;
using System.Collections;

public class WeatherEffectThunder : WeatherEffect
{
	public int minFlashCount = 3;
	public int maxFlashCount = 6;
	
	public float minFlashTime = 0.04f;
	public float maxFlashTime = 0.09f;
	
	private SpriteAdvanced sprite;

	public override void Init(Model.Weather weather)
	{
		base.Init(weather);

		sprite = GetComponentInChildren<SpriteAdvanced>();
		iTween.FadeTo(sprite.gameObject, 0f, 0.001f);
	}

	public override void Activate()
	{
		StartCoroutine("Flash");
	}

	protected IEnumerator Flash()
	{
		// The integer overload excludes the upper bound, so the default settings give 3 to 5
		// flashes.
		int flashCount = Random.Range(minFlashCount, maxFlashCount);
		for (int i = 0; i < flashCount; i++)
		{
			float flashTime = Random.Range(minFlashTime, maxFlashTime);
			iTween.FadeTo(sprite.gameObject, 1f, flashTime);
			// Waits 0.02 s longer than the fade, so full brightness is held briefly before the
			// fade-out starts.
			yield return new WaitForSeconds(flashTime + 0.02f);
			iTween.FadeTo(sprite.gameObject, 0f, flashTime);
			yield return new WaitForSeconds(flashTime);
		}
	}
}
