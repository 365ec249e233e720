// Stand-in for the Unity engine's WWW: an HTTP GET or POST through HttpClient, awaited by a coroutine through isDone.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		volatile bool done;
		byte[] data = new byte[0];
		string failure;

		public WWW(string url)
		{
			Run(new HttpRequestMessage(HttpMethod.Get, url));
		}

		public WWW(string url, byte[] postData)
		{
			var content = new ByteArrayContent(postData);
			content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
			Run(new HttpRequestMessage(HttpMethod.Post, url) { Content = content });
		}

		async void Run(HttpRequestMessage request)
		{
			try
			{
				HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false);
				data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode)
					failure = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				failure = e.InnerException?.Message ?? e.Message;
			}
			done = true;
		}

		public bool isDone { get { return done; } }
		public string error { get { return done ? failure : null; } }
		public string text { get { return done ? Encoding.UTF8.GetString(data) : ""; } }
		// No image decoding here: a downloaded texture is a blank placeholder.
		public Texture2D texture { get { return new Texture2D(); } }
	}
}
