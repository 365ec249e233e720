/// <summary>
/// Addresses of the large pictures that are not shipped with the game but kept on the content
/// server: the cut scenes, intros and outro.
/// </summary>
public static class CDNLoader
{
	public static string CDN_URL = "http://cdn.example/dist/dalrolia/";

	public static string GetCut0ImageUrl()
	{
		return GetImageUrl("cut0");
	}

	public static string GetCut1ImageUrl()
	{
		return GetImageUrl("cut1");
	}

	public static string GetCut2ImageUrl()
	{
		return GetImageUrl("cut2");
	}

	public static string GetCut3ImageUrl()
	{
		return GetImageUrl("cut3");
	}

	public static string GetCut4ImageUrl()
	{
		return GetImageUrl("cut4");
	}

	public static string GetCut5ImageUrl()
	{
		return GetImageUrl("cut5");
	}

	public static string GetCut6ImageUrl()
	{
		return GetImageUrl("cut6");
	}

	public static string GetIntroImageUrl()
	{
		return GetImageUrl("intro");
	}

	public static string GetIntroPvpImageUrl()
	{
		return GetImageUrl("intro_pvp");
	}

	public static string GetOutroImageUrl()
	{
		return GetImageUrl("outro");
	}

	static string GetImageUrl(string name)
	{
		return CDN_URL + "cutscenes/" + name + ".jpg";
	}
}
