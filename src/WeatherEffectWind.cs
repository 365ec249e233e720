/*
 * Sets up the wind particle visuals by strength and slows one knight's horse. Init configures the
 * main emitter and the three debris emitters, drawing some values at random. WeatherInfluence
 * picks the right knight when the wind direction is LEFT and the left knight otherwise, then sets
 * that knight's horse speed from the strength and its Wind armor.
 */
using UnityEngine;

public class WeatherEffectWind : WeatherEffect
{
	public ParticleAnimator particleAnimator;
	public ParticleEmitter particleEmmiter;
	/// <summary>
	/// Init indexes all three entries, so each one must be assigned.
	/// </summary>
	public ParticleEmitter[] garbageEmmiter = new ParticleEmitter[3];

	/// <summary>
	/// Loop counter shared by the three loops in Init.
	/// </summary>
	int i;
	public override void Init(Model.Weather weather)
	{
		int flip = weather.direction == Model.Weather.Direction.LEFT ? -1 : 1;

		base.Init(weather);

		switch (weather.strength)
		{
			case Model.Weather.Strength.LOW:
				particleEmmiter.maxEmission = particleEmmiter.minEmission = 30;
				particleEmmiter.maxEnergy = particleEmmiter.minEnergy = 4f;
				particleEmmiter.angularVelocity = 0;
				particleEmmiter.localVelocity = new Vector3(-100, 0, 0);

				for (i = 0; i < 3; i++)
				{
					// The integer Random.Range excludes its maximum, so emission here is 1 or 2
					// and size is 5 to 7.
					garbageEmmiter[i].maxEmission = garbageEmmiter[i].minEmission = Random.Range(1, 3);
					garbageEmmiter[i].maxEnergy = garbageEmmiter[i].minEnergy = 3;
					garbageEmmiter[i].angularVelocity = 0;
					garbageEmmiter[i].maxSize = garbageEmmiter[i].minSize = Random.Range(5, 8);
					garbageEmmiter[i].localVelocity = new Vector3(-100, 0, 0);
					garbageEmmiter[i].emitterVelocityScale = 0.9f;
				}
				break;
			case Model.Weather.Strength.MEDIUM:
				particleEmmiter.maxEmission = particleEmmiter.minEmission = 40;
				particleEmmiter.maxEnergy = particleEmmiter.minEnergy = 2;
				particleEmmiter.angularVelocity = 10;
				particleEmmiter.localVelocity = new Vector3(-200, 0, 0);

				for (i = 0; i < 3; i++)
				{
					// Medium sets worldVelocity rather than localVelocity on the debris emitters.
					garbageEmmiter[i].maxEmission = garbageEmmiter[i].minEmission = Random.Range(5, 8);
					garbageEmmiter[i].maxEnergy = garbageEmmiter[i].minEnergy = 2;
					garbageEmmiter[i].angularVelocity = Random.Range(30, 70);
					garbageEmmiter[i].minSize = Random.Range(4, 5);
					garbageEmmiter[i].maxSize = Random.Range(7, 9);
					garbageEmmiter[i].worldVelocity = new Vector3(-200, -10, 0);
				}
				break;
			case Model.Weather.Strength.HARD:
				// Hard leaves the debris energy and the main emitter's angular velocity at their
				// previous values.
				particleEmmiter.maxEmission = particleEmmiter.minEmission = 50;
				particleEmmiter.maxEnergy = particleEmmiter.minEnergy = 1;
				particleEmmiter.localVelocity = new Vector3(-450, -5, 0);

				for (i = 0; i < 3; i++)
				{
					garbageEmmiter[i].maxEmission = garbageEmmiter[i].minEmission = Random.Range(3, 10);
					garbageEmmiter[i].angularVelocity = Random.Range(50, 90);
					garbageEmmiter[i].minSize = Random.Range(3, 5);
					garbageEmmiter[i].maxSize = Random.Range(8, 14);
					garbageEmmiter[i].localVelocity = new Vector3(-450, -5, 0);
				}
				break;
		}
		switch (weather.direction)
		{
			case Model.Weather.Direction.LEFT:
				// The whole effect object is turned for LEFT wind; other directions keep its
				// rotation.
				gameObject.transform.rotation = new Quaternion(0, 180, 0, 0);
				break;
		}
	}

	public override void WeatherInfluence(Model.BattleKnight leftKnight, Model.BattleKnight rightKnight)
	{
		base.WeatherInfluence(leftKnight, rightKnight);

		float concentration = 1;
		Model.BattleKnight knight = weather.direction == Model.Weather.Direction.LEFT ? rightKnight : leftKnight;

		// Each Wind-set piece in slots 6 or 1 removes 0.5 from the concentration, so both pieces
		// together cancel the slowdown.
		if (knight.knight.armors[6].armorSet == Model.Armor.ArmorSet.Wind)
		{
			concentration -= 0.5f;
		}

		if (knight.knight.armors[1].armorSet == Model.Armor.ArmorSet.Wind)
		{
			concentration -= 0.5f;
		}

		// horseSpeed is overwritten, not added to: a strength value of 2 gives -0.3, or -0.15 with
		// one Wind piece.
		knight.horseSpeed = 0 - ((int)weather.strength + 1.0f) / 10 * concentration;
	}
}
