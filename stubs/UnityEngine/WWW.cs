// Stand-in for Unity's WWW: a real HTTP request (GET, or POST when there is a body) made in the background
// with one shared HttpClient; it is done by the next frame, and a coroutine that yields it resumes then.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_client = new HttpClient();

		readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
		byte[] m_bytes = new byte[0];
		string m_error;
		volatile bool m_isDone;

		public WWW(string url) : this(url, null, null)
		{
		}

		/// <summary>Starts the request: a POST of postData when it is given, else a GET; the headers go with it
		/// (Content-Type among them sets the body's type, else it is application/x-www-form-urlencoded as in Unity).</summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
			if (postData != null)
			{
				request.Content = new ByteArrayContent(postData);
				request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			if (headers != null)
			{
				foreach (KeyValuePair<string, string> header in headers)
				{
					if (request.Content != null && header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
					{
						request.Content.Headers.Remove(header.Key);
						request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
					else
					{
						request.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
				}
			}
			// the next frame waits for the request, so its result shows on that frame however long it takes
			Player.TrackBackgroundWork(Task.Run(() => Send(request)));
		}

		async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await s_client.SendAsync(request, m_cancel.Token))
				{
					byte[] body = await response.Content.ReadAsByteArrayAsync(m_cancel.Token);
					m_bytes = body;
					if (!response.IsSuccessStatusCode)
					{
						m_error = string.Format("{0} {1}", (int)response.StatusCode, response.ReasonPhrase);
					}
				}
			}
			catch (OperationCanceledException) when (m_cancel.IsCancellationRequested)
			{
				m_error = "Request aborted";
			}
			catch (Exception e)
			{
				m_error = e.Message;
			}
			finally
			{
				request.Dispose();
				m_isDone = true;
			}
		}

		/// <summary>True once the request has finished, with a response or an error.</summary>
		public bool isDone
		{
			get { return m_isDone; }
		}

		public override bool keepWaiting
		{
			get { return !m_isDone; }
		}

		/// <summary>Null when the request succeeded (2xx); else the status as "404 Not Found", or why it failed.
		/// Null while it runs.</summary>
		public string error
		{
			get { return m_isDone ? m_error : null; }
		}

		/// <summary>The response body; empty until the request has finished.</summary>
		public byte[] bytes
		{
			get { return m_isDone ? m_bytes : new byte[0]; }
		}

		/// <summary>The response body read as UTF-8.</summary>
		public string text
		{
			get
			{
				byte[] data = bytes;
				int start = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, start, data.Length - start);
			}
		}

		/// <summary>Aborts the request if it is still running.</summary>
		public void Dispose()
		{
			if (!m_isDone)
			{
				m_cancel.Cancel();
			}
		}
	}
}
