/*
 * Base for battle weather effects. Init stores the weather and starts a timer, driven from Update,
 * that calls Activate every activePeriod seconds (6 by default), so Init must run before Update.
 * Subclasses override Activate and WeatherInfluence.
 */
using UnityEngine;

public abstract class WeatherEffect : MonoBehaviour
{
	protected Model.Weather weather;
	private RepeatingTimer timer;
	public float activePeriod = 6f;

	public virtual void Init(Model.Weather weather)
	{
		this.weather = weather;
		timer = new RepeatingTimer(activePeriod);
		timer.onTimer += Activate;
		timer.enabled = true;
	}

	public virtual void Activate()
	{
	}

	public Model.Weather Weather
	{
		get
		{
			return weather;
		}
	}

	private void OnDisable()
	{
		timer.onTimer -= Activate;
	}

	private void Update()
	{
		timer.Update();
	}

	public virtual void WeatherInfluence(Model.BattleKnight leftKnight, Model.BattleKnight rightKnight)
	{
	}
}
