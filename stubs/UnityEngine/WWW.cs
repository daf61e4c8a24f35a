// Stand-in for the Unity engine: WWW and WWWForm (form posts over HttpClient; a coroutine resumes once the answer is in).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value)); }
		public void AddField(string name, int value) { AddField(name, value.ToString()); }
	}

	public sealed class WWW
	{
		/// <summary>
		/// Requests give up after 30 s, while Unity's WWW sets no timeout of its own.
		/// </summary>
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		string _error, _data;

		public WWW(string url, WWWForm form)
		{
			FormUrlEncodedContent body = new FormUrlEncodedContent(form.fields);
			task = Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage r = await client.PostAsync(url, body).ConfigureAwait(false))
					{
						_data = await r.Content.ReadAsStringAsync().ConfigureAwait(false);
						if (!r.IsSuccessStatusCode) _error = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
				}
				catch (HttpRequestException e) when (e.HttpRequestError == HttpRequestError.ConnectionError) { _error = "couldn't connect to host"; }
				catch (Exception e) { _error = e.Message; }
			});
		}

		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return _error; } }
		public string data { get { return _data ?? ""; } }

		// Blocks until the answer is in (at most 30 s); always true afterwards.
		internal bool Wait()
		{
			if (!task.Wait(TimeSpan.FromSeconds(30)) && _error == null) _error = "timed out";
			return true;
		}

		public static string EscapeURL(string s) { return HttpUtility.UrlEncode(s, Encoding.UTF8); }
	}
}
