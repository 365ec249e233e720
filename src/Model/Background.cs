/*
 * Pairs a career name with a Weather, creating a default Weather when none is passed.
 */
namespace Model
{
	public class Background
	{
		public string career;
		public Weather weather;

		public Background ()
		{

		}

		public Background (string career, Weather weather = null)
		{
			this.career = career;
			if (weather == null) {
				weather = new Weather();
			}
			this.weather = weather;
		}
	}
}
