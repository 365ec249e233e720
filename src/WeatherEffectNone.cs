/// <summary>
/// A weather effect that adds nothing to the base timer and empty hooks.
/// </summary>
public class WeatherEffectNone : WeatherEffect
{
}
