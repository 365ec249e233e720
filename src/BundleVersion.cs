/// <summary>
/// Version of the application bundle.
/// </summary>
public static class BundleVersion
{
	public const string Version = "1.0";
}
