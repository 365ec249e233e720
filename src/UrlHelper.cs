/*
 * Hands a URL unchanged to Unity, which opens it with the system's default handler.
 */
using UnityEngine;

public static class UrlHelper
{
	public static void OpenURL(string url)
	{
		Application.OpenURL(url);
	}
}
