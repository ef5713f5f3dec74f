// Stand-in for the Unity engine (UnityEngine): WWW, a real HTTP GET through HttpClient (so the standard
// http_proxy setting applies), and TextAsset (text given by the host).
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine {
	public class TextAsset : Object {
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
	}

	public class WWW : CustomYieldInstruction, IDisposable {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly Task request;
		volatile bool done;
		string m_Text = "", m_Error;

		readonly string url;
		public string text => done ? m_Text : "";
		public string error => done ? m_Error : null;

		// The request starts at once; a reply that is not 2xx, a failure or 10 s without a reply sets error.
		public WWW(string url) {
			this.url = url;
			request = Get();
		}

		async Task Get() {
			try {
				using (HttpResponseMessage r = await client.GetAsync(url, cancel.Token)) {
					m_Text = await r.Content.ReadAsStringAsync(cancel.Token);
					if (!r.IsSuccessStatusCode) m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			} catch (Exception e) {
				m_Error = e is OperationCanceledException ? "Request timeout" : e.Message;
			}
			done = true;
		}

		// The simulated clock does not follow real time, so a coroutine waiting on the request holds its
		// frame until the reply (or the timeout) is in: the result is there on the next check.
		public override bool keepWaiting {
			get { request.Wait(); return !done; }
		}

		public void Dispose() => cancel.Cancel();
	}
}
