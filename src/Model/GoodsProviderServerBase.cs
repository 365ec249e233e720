/*
 * A coroutine for derived shop providers that posts an item's armor as UTF-8 JSON to the given URL
 * and waits for the reply. A transport error or invalid JSON is stored in _error and ends the
 * routine, and so does a reply that does not decode.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Text;

namespace Model
{
	public abstract class GoodsProviderServerBase : GoodsProvider
	{
		protected GoodsProviderServerBase()
		{
		}
		
		/// <summary>
		/// As an IEnumerator this runs only when iterated, for example through StartCoroutine;
		/// calling it directly sends nothing.
		/// </summary>
		protected IEnumerator ItemRoutine(string url, GoodsProvider.Item item)
		{
			string json = MiniJSON.JsonEncode(item.armor);
			byte[] data = Encoding.UTF8.GetBytes(json);
			WWW web = new WWW(url, data);
			yield return web;
			if (!String.IsNullOrEmpty(web.errorOrInvalidJson()))
			{
				_error = web.errorOrInvalidJson();
				Debug.LogError("[GoodsProviderServerShop] buy error " + web.error);
				yield break;
			}
			// A reply that decodes to null counts as a failure with a fixed message, even though
			// the request itself succeeded.
			ShopResponse result = MiniJSON.JsonDecode<ShopResponse>(new ShopResponse(), web.text);
			if (result == null)
			{
				_error = "Invalid response";
				Debug.LogError("[GoodsProviderServerShop] buy invalid response " + web.text);
				yield break;
			}
			
		}
		
		public class ShopResponse
		{
			public int gold;
			public int crystals;
		}
	}
}
