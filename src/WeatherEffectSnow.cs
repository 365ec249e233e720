/*
 * Sets up the snow visuals and applies snow damage to both knights. Init tunes the particle
 * emitter for the weather's strength. For medium and hard strength it also animates one or two
 * blizzard sprites across the screen in looping tweens, mirrored by wind direction.
 * WeatherInfluence stores the knights before adding damage effects, because GetDamage reads the
 * stored left knight.
 */
using UnityEngine;

public class WeatherEffectSnow : WeatherEffect
{
	public SpriteAdvanced blizzard;
	public SpriteAdvanced blizzardSmall;

	private Model.BattleKnight leftKnight, rightKnight;

	public override void Init(Model.Weather weather)
	{
		base.Init(weather);

		ParticleAnimator animator = GetComponentInChildren<ParticleAnimator>();
		ParticleEmitter emitter  = GetComponentInChildren<ParticleEmitter>();

		float blizzardTime = 7f;
		// LEFT negates the horizontal tween positions and particle drift; any other direction
		// keeps them as written.
		int flip = weather.direction == Model.Weather.Direction.LEFT ? -1 : 1;

		switch (weather.strength)
		{
			// Low snow has no particle rotation and no blizzard sprite animation.
			case Model.Weather.Strength.LOW:
				emitter.maxEmission = emitter.minEmission = 20f;
				emitter.maxEnergy = emitter.minEnergy = 8f;
				animator.worldRotationAxis = Vector3.zero;
				emitter.localVelocity = new Vector3(0, -50, 0);
				break;
			case Model.Weather.Strength.MEDIUM:
				emitter.maxEmission = emitter.minEmission = 80f;
				emitter.maxEnergy = emitter.minEnergy = 5f;
				emitter.localVelocity = new Vector3(0, -80, 0);
				animator.worldRotationAxis = new Vector3(0, 0, -0.1f);

				blizzard.gameObject.transform.position = new Vector3(flip * 500, -140, 0);
				blizzard.gameObject.transform.localScale = new Vector3(0.5f, 0.5f, 1);
				// Medium uses only the large blizzard, over 10.5 seconds (7 × 1.5), and its fade
				// ping-pongs instead of restarting.
				iTween.MoveTo(blizzard.gameObject, iTween.Hash(
					"x", -500 * flip,
					"y", -80,
					"time", blizzardTime * 1.5f,
					"loopType", "loop",
					"easeType", iTween.EaseType.linear
				));
				iTween.ScaleTo(blizzard.gameObject, iTween.Hash(
					"x", 2,
					"y", 2,
					"time", blizzardTime * 1.5f,
					"loopType", "loop",
					"easeType", iTween.EaseType.linear
				));

				iTween.FadeTo(blizzard.gameObject, iTween.Hash(
					"alpha", 0.001f,
					"time", blizzardTime * 1.5f,
					"easeType", iTween.EaseType.linear,
					"loopType", "pingPong"
				));
				break;
			case Model.Weather.Strength.HARD:
				emitter.maxEmission = emitter.minEmission = 80f;
				emitter.maxEnergy = emitter.minEnergy = 2f;
				emitter.localVelocity = new Vector3(-30 * flip, -200, 0);
				animator.worldRotationAxis = new Vector3(0, 0, -0.2f);

				// Hard moves both blizzard sprites over 7 seconds; the small one starts further
				// out and ends lower.
				blizzard.gameObject.transform.position = new Vector3(450 * flip, -140, 0);
				blizzardSmall.gameObject.transform.position = new Vector3(590 * flip, -140, 0);

				iTween.MoveTo(blizzard.gameObject, iTween.Hash(
					"x", -590 * flip,
					"y", -80,
					"time", blizzardTime,
					"loopType", "loop",
					"easeType", iTween.EaseType.linear
				));
				iTween.ScaleTo(blizzard.gameObject, iTween.Hash(
					"x", 4,
					"y", 4,
					"time", blizzardTime,
					"loopType", "loop",
					"easeType", iTween.EaseType.linear
				));

				iTween.FadeTo(blizzard.gameObject, iTween.Hash(
					"alpha", 0.001f,
					"time", blizzardTime,
					"easeType", iTween.EaseType.linear,
					"loopType", "loop"
				));

				iTween.MoveTo(blizzardSmall.gameObject, iTween.Hash(
					"x", -450 * flip,
					"y", -110,
					"time", blizzardTime,
					"loopType", "loop",
					"easeType", iTween.EaseType.linear
				));
				iTween.ScaleTo(blizzardSmall.gameObject, iTween.Hash(
					"x", 2,
					"y", 3,
					"time", blizzardTime,
					"loopType", "loop",
					"easeType", iTween.EaseType.linear
				));

				iTween.FadeTo(blizzardSmall.gameObject, iTween.Hash(
					"alpha", 0.006f,
					"time", blizzardTime,
					"easeType", iTween.EaseType.linear,
					"loopType", "loop"
				));
				break;
		}

		switch (weather.direction)
		{
			case Model.Weather.Direction.LEFT:
				// Only LEFT turns the sprites, matching the negated positions set above.
				blizzard.transform.rotation = new Quaternion(0, 180, 0, 0);
				blizzardSmall.transform.rotation = new Quaternion(0, 180, 0, 0);
				break;
		}
	}

	public override void WeatherInfluence(Model.BattleKnight leftKnight, Model.BattleKnight rightKnight)
	{
		this.leftKnight = leftKnight;
		this.rightKnight = rightKnight;

		base.WeatherInfluence(leftKnight, rightKnight);

		float dmgPercentPerSimbol = 0;

		// Counts how many of the left knight's armor slots 2 and 3 are not from the Snow set,
		// giving 0 to 2 percentage units.
		if (leftKnight.knight.armors[2].armorSet != Model.Armor.ArmorSet.Snow)
		{
			dmgPercentPerSimbol++;
		}

		if (leftKnight.knight.armors[3].armorSet != Model.Armor.ArmorSet.Snow)
		{
			dmgPercentPerSimbol++;
		}

		// One percent per strength step: a strength value of 1 gives 0.02.
		float weatherStrenghPercent = ((int)weather.strength + 1.0f) / 100.0f;

		// At 0.02 with neither piece from the Snow set, for example, the left knight loses 0.04 of
		// its hit points; with both pieces it loses nothing.
		dmgPercentPerSimbol *= weatherStrenghPercent;

		if (FeatureUpdateManager.DamageByWeather)
		{
			// The right knight takes twice the strength percentage with no armor check, and
			// GetDamage bases both amounts on the left knight's hit points.
			rightKnight.AddEffect(new Model.Effects.KnightDamageAtStart(GetDamage(weatherStrenghPercent * 2f)));
			leftKnight.AddEffect(new Model.Effects.KnightDamageAtStart(GetDamage(dmgPercentPerSimbol)));
		}
	}

	float GetDamage (float healthPercent)
	{
		// Scales knight.GetHitPoints() by the percentage. If the result exceeds the BattleKnight's
		// own GetHitPoints(), it drops to that value minus 1; for example, 500 × 0.04 = 20 against
		// 15 becomes 14.
		float damageTaked = this.leftKnight.knight.GetHitPoints() * healthPercent;
		if (damageTaked > this.leftKnight.GetHitPoints())
		{
			damageTaked = this.leftKnight.GetHitPoints() - 1;
		}
		return damageTaked;
	}
}
