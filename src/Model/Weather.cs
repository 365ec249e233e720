/*
 * Describes battle weather and rolls a random one for a career: a weather type, a strength and a
 * wind direction, plus a debuff record with default values.
 */
using System;

namespace Model
{
	public class Weather
	{
		public enum Direction
		{
			LEFT,
			RIGHT
		}

		public enum Strength
		{
			LOW,
			MEDIUM,
			HARD
		}

		public enum WeatherType
		{
			Snow,
			Rain,
			Wind,
			None
		}

		public class Debuff
		{
			public int crit;
			public int attack = 10;
			public int hp = 10;
			public int armor = 10;
		}

		public Strength strength;
		public Direction direction;
		protected BattleKnight knight;
		protected BattleKnight rival;
		public WeatherType weatherType = WeatherType.None;
		public Debuff debuff = new Debuff();

		/// <summary>
		/// Wraps the given knight, itself and not a copy, as the weather's battle knight.
		/// </summary>
		public void Init(Knight knight)
		{
			this.knight = new BattleKnight(knight);
			this.knight.knight = knight;
		}

		public static Weather GenerateWeather(string career)
		{
			WeatherType type = WeatherType.None;
			// Range(0, 3) with ints yields 0, 1 or 2, so special weather is considered one time in
			// three; otherwise, or for an unlisted career, the type stays None.
			if (UnityEngine.Random.Range(0, 3) == 0)
			{
				switch (career)
				{
					case "normal_player":
						// The int upper bound is exclusive, so None + 1 lets this pick Rain, Wind
						// or None.
						type = (WeatherType)UnityEngine.Random.Range((int)WeatherType.Rain, (int)WeatherType.None + 1);
						break;
					case "paropank":
						type = (WeatherType)UnityEngine.Random.Range((int)WeatherType.Rain, (int)WeatherType.None + 1);
						break;
					case "alchemist":
						// This career can only get Wind or None.
						type = (WeatherType)UnityEngine.Random.Range((int)WeatherType.Wind, (int)WeatherType.None + 1);
						break;
					case "warlock":
						type = WeatherType.Snow;
						break;
				}
			}

			Weather weather = new Weather();
			weather.weatherType = type;
			// All three strengths and both directions can be rolled, even when the type is None.
			weather.strength = (Strength)UnityEngine.Random.Range((int)Strength.LOW, (int)Strength.HARD + 1);
			weather.direction = (Direction)UnityEngine.Random.Range((int)Direction.LEFT, (int)Direction.RIGHT + 1);
			return weather;
		}
	}
}
