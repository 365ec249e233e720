/*
 * Sets up the rain scene for a given weather. Init chooses a cloud count and the rain and drop
 * emitter settings from the strength, and it spawns clouds that drift back and forth across the
 * sky. The base timer calls Activate periodically, and only hard rain answers with a burst of
 * lightning flashes and thunder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeatherEffectRain : WeatherEffect
{
	public AudioClip thunderSound;
	public GameObject cloud;
	public GameObject thunder;
	public ParticleEmitter particleEmmiterRain;
	public ParticleEmitter rainDrop;
	private int[] y = new int[]
	{
		110,
		120,
		130,
		140,
		150
	};
	private int[] x = new int[]
	{
		-150,
		190,
		0,
		-220,
		250
	};
	private int[] speed = new int[]
	{
		20,
		40,
		30,
		60,
		35
	};
	private List<GameObject> clouds = new List<GameObject>();
	private int minFlashCount = 3;
	private int maxFlashCount = 6;
	private float minFlashTime = 0.04f;
	private float maxFlashTime = 0.09f;

	public override void Init(Model.Weather weather)
	{
		base.Init(weather);
		// The lightning overlay starts invisible; Flash fades it in and out.
		iTween.FadeTo(thunder, 0f, 0.001f);
		// Wind sign: LEFT pushes rain toward negative x; any other direction pushes it
		// toward positive x.
		int windSign = (weather.direction != Model.Weather.Direction.LEFT) ? 1 : -1;
		// With int arguments, Random.Range leaves out the upper bound, so LOW spawns 3 or 4
		// clouds, MEDIUM 5 or 6, and HARD 7 to 9. Float ranges include both ends. LOW rain falls
		// straight down, while MEDIUM and HARD push it 10 or 70 units sideways with the wind sign.
		switch (weather.strength)
		{
		case Model.Weather.Strength.LOW:
			Clouds(UnityEngine.Random.Range(3, 5));
			rainDrop.minEmission = (rainDrop.maxEmission = 45f);
			rainDrop.minEnergy = (rainDrop.maxEnergy = UnityEngine.Random.Range(0.2f, 0.9f));
			particleEmmiterRain.minEmission = (particleEmmiterRain.maxEmission = 30f);
			particleEmmiterRain.minEnergy = (particleEmmiterRain.maxEnergy = 3f);
			particleEmmiterRain.angularVelocity = 0f;
			particleEmmiterRain.localVelocity = new Vector3(0f, -180f, 0f);
			break;
		case Model.Weather.Strength.MEDIUM:
			rainDrop.minEmission = (rainDrop.maxEmission = 50f);
			rainDrop.minEnergy = (rainDrop.maxEnergy = UnityEngine.Random.Range(0.1f, 0.3f));
			Clouds(UnityEngine.Random.Range(5, 7));
			particleEmmiterRain.minEmission = (particleEmmiterRain.maxEmission = 50f);
			particleEmmiterRain.minEnergy = (particleEmmiterRain.maxEnergy = 3f);
			particleEmmiterRain.angularVelocity = 10f;
			particleEmmiterRain.localVelocity = new Vector3((float)(10 * windSign), -180f, 0f);
			break;
		case Model.Weather.Strength.HARD:
			rainDrop.minEmission = (rainDrop.maxEmission = 70f);
			rainDrop.minEnergy = (rainDrop.maxEnergy = UnityEngine.Random.Range(0.1f, 0.3f));
			Clouds(UnityEngine.Random.Range(7, 10));
			particleEmmiterRain.minEmission = (particleEmmiterRain.maxEmission = 100f);
			particleEmmiterRain.minEnergy = (particleEmmiterRain.maxEnergy = 1.8f);
			particleEmmiterRain.localVelocity = new Vector3((float)(70 * windSign), -200f, 0f);
			break;
		}
	}

	public override void Activate()
	{
		base.Activate();
		// Only hard rain flashes, once per timer period.
		if (weather.strength == Model.Weather.Strength.HARD)
		{
			StartCoroutine("Flash");
		}
	}

	protected IEnumerator Flash()
	{
		// Gives 3 to 5 flashes. Each flash takes twice its fade time plus 0.02 s, so a 0.05 s fade
		// gives 0.12 s per flash.
		int flashCount = UnityEngine.Random.Range(this.minFlashCount, this.maxFlashCount);
		for (int i = 0; i < flashCount; i++)
		{
			float flashTime = UnityEngine.Random.Range(this.minFlashTime, this.maxFlashTime);
			iTween.FadeTo(this.thunder, 1f, flashTime);
			AudioSourceWithFilts.PlayClipAtPointWithFilts(this.thunderSound, Vector3.zero, UnityEngine.Random.Range(0.5f, 1f));
			yield return new WaitForSeconds(flashTime + 0.02f);
			iTween.FadeTo(this.thunder, 0f, flashTime);
			yield return new WaitForSeconds(flashTime);
		}
		yield break;
	}

	private void Clouds(int countOfClouds)
	{
		for (int i = 0; i < countOfClouds; i++)
		{
			GameObject cloudObject = UnityEngine.Object.Instantiate(cloud) as GameObject;
			Utils.SetParent(cloudObject.transform, base.transform);
			// Alpha is 0.7, 0.8 or 0.9 and scale is 0.6, 0.7 or 0.8. Both are applied at once by
			// zero-time tweens.
			iTween.FadeTo(cloudObject, iTween.Hash(new object[]
			{
				"alpha",
				0.1f * UnityEngine.Random.Range(7, 10),
				"time",
				0
			}));
			float scale = 0.1f * UnityEngine.Random.Range(6, 9);
			iTween.ScaleTo(cloudObject, iTween.Hash(new object[]
			{
				"x",
				scale,
				"y",
				scale,
				"time",
				0
			}));
			// The start x lies from -400 to 399, y is 120, 130, 140 or 150, and z is 95.
			cloudObject.transform.position = new Vector3((float)UnityEngine.Random.Range(-400, 400), (float)(120 + 10 * UnityEngine.Random.Range(0, 4)), 95f);
			// The target is the opposite edge, 400 times the sign of the negated x. A cloud at
			// -250 heads to 400, and one at 0 also heads to 400 because Mathf.Sign(0) is 1.
			// pingPong then moves it back and forth at 10 to 40 units per second.
			iTween.MoveTo(cloudObject, iTween.Hash(new object[]
			{
				"x",
				400f * Mathf.Sign(-cloudObject.transform.position.x),
				"speed",
				10 + 10 * UnityEngine.Random.Range(0, 4),
				"loopType",
				"pingPong",
				"easeType",
				iTween.EaseType.linear
			}));
		}
	}

	public override void WeatherInfluence(Model.BattleKnight leftKnight, Model.BattleKnight rightKnight)
	{
		base.WeatherInfluence(leftKnight, rightKnight);
	}
}
