// Stand-in for the engine's WWW: fetches the URL for real (http through HttpClient, file:// from
// disk) in the background; a coroutine that yields it resumes once it is done.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static HttpClient client = new HttpClient();
		Task fetch;

		public byte[] bytes;
		public string error;

		public WWW(string url)
		{
			fetch = Task.Run(async () =>
			{
				try
				{
					if (url.StartsWith("file://"))
					{
						bytes = File.ReadAllBytes(new Uri(url).LocalPath);
						return;
					}
					HttpResponseMessage response = await client.GetAsync(url);
					if (response.IsSuccessStatusCode)
						bytes = await response.Content.ReadAsByteArrayAsync();
					else
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				catch (Exception e)
				{
					error = e.Message;
				}
			});
		}

		public bool isDone { get { return fetch.IsCompleted; } }

		public string text { get { return bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes); } }
	}
}
