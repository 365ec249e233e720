using UnityEngine;

namespace Model
{
	public static class WWWExtension
	{
		/// <summary>
		/// The transport error if any, else "Invalid JSON" when the body does not parse, else empty.
		/// </summary>
		public static string errorOrInvalidJson(this WWW web)
		{
			if (!string.IsNullOrEmpty(web.error))
			{
				return web.error;
			}
			if (MiniJSON.JsonDecode(web.text) == null)
			{
				return "Invalid JSON";
			}
			return string.Empty;
		}
	}
}
