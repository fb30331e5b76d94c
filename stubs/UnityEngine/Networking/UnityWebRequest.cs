// Stand-in for the Unity engine: UnityEngine.Networking, web requests handed to the file system (file://) and HttpClient (http/https).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		public enum Result
		{
			InProgress = 0,
			Success = 1,
			ConnectionError = 2,
			ProtocolError = 3,
			DataProcessingError = 4
		}

		public const string kHttpVerbGET = "GET";
		public const string kHttpVerbPOST = "POST";

		private static readonly HttpClient client_ = new HttpClient();
		private volatile bool finished_;
		private int startFrame_;

		public UnityWebRequest() { }

		public UnityWebRequest(string url) { this.url = url; }

		public UnityWebRequest(string url, string method)
		{
			this.url = url;
			this.method = method;
		}

		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
		{
			this.url = url;
			this.method = method;
			this.downloadHandler = downloadHandler;
			this.uploadHandler = uploadHandler;
		}

		public string url { get; set; }
		public string method { get; set; } = kHttpVerbGET;
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }
		public int timeout { get; set; }
		public bool disposeDownloadHandlerOnDispose { get; set; } = true;
		public bool disposeUploadHandlerOnDispose { get; set; } = true;
		public long responseCode { get; private set; }
		public string error { get; private set; }
		public Result result { get; private set; } = Result.InProgress;
		public bool isNetworkError => result == Result.ConnectionError;
		public bool isHttpError => result == Result.ProtocolError;
		public bool isDone => finished_ && Time.frameCount > startFrame_;

		public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);

		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			// The body is always sent as urlencoded, whereas Unity takes the content type from the
			// form's headers, which are multipart for a form with binary fields.
			UploadHandlerRaw upload = new UploadHandlerRaw(formData.data) { contentType = "application/x-www-form-urlencoded" };
			return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
		}

		public static UnityWebRequest Post(string uri, string postData)
		{
			// The string is sent as UTF-8 without escaping, unlike Unity, which URL-escapes it
			// first.
			UploadHandlerRaw upload = new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? "")) { contentType = "application/x-www-form-urlencoded" };
			return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
		}

		// Reads a file at once and runs a web request on a worker; a coroutine that yields the operation
		// resumes once it is done, at the earliest in the next frame.
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			startFrame_ = Time.frameCount;
			if (downloadHandler == null)
			{
				downloadHandler = new DownloadHandlerBuffer();
			}
			UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation(this);
			if (IsFile)
			{
				Run();
				return op;
			}
			Task.Run(Run);
			return op;
		}

		private bool IsFile => url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase);

		private void Run()
		{
			try
			{
				Perform();
			}
			catch (Exception e)
			{
				Fail(Result.ConnectionError, e.Message);
			}
			finally
			{
				finished_ = true;
			}
		}

		public void Abort()
		{
			Fail(Result.ConnectionError, "Request aborted");
			finished_ = true;
		}

		/// <summary>
		/// Does nothing, so the two dispose flags have no effect; Unity frees the request here and,
		/// as those flags say, its handlers.
		/// </summary>
		public void Dispose() { }

		private void Perform()
		{
			if (IsFile)
			{
				string path = Uri.UnescapeDataString(url.Substring("file://".Length));
				if (!File.Exists(path))
				{
					Fail(Result.ConnectionError, "Cannot connect to destination host");
					return;
				}
				responseCode = 200;
				downloadHandler.Receive(File.ReadAllBytes(path));
				result = Result.Success;
				return;
			}
			if (url == null || !(url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
			{
				Fail(Result.ConnectionError, "Cannot resolve destination host");
				return;
			}
			using (HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url))
			{
				if (uploadHandler != null)
				{
					message.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
					if (uploadHandler.contentType != null)
					{
						message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
					}
				}
				using (CancellationTokenSource cts = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource())
				using (HttpResponseMessage response = client_.Send(message, cts.Token))
				{
					responseCode = (long)response.StatusCode;
					using (MemoryStream body = new MemoryStream())
					{
						response.Content.ReadAsStream(cts.Token).CopyTo(body);
						downloadHandler.Receive(body.ToArray());
					}
					if (responseCode >= 400)
					{
						error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
						result = Result.ProtocolError;
					}
					else
					{
						result = Result.Success;
					}
				}
			}
		}

		private void Fail(Result failure, string message)
		{
			result = failure;
			error = message;
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }

		public UnityWebRequest webRequest { get; }
		public override bool isDone => webRequest.isDone;
	}

	public abstract class DownloadHandler : IDisposable
	{
		private byte[] data_ = new byte[0];

		public byte[] data => data_;
		public string text => Encoding.UTF8.GetString(data_);
		public bool isDone { get; private set; }

		internal void Receive(byte[] bytes)
		{
			data_ = bytes ?? new byte[0];
			ReceiveContent(data_);
			isDone = true;
		}

		protected virtual void ReceiveContent(byte[] bytes) { }

		public void Dispose() { }
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler { }

	// The texture holds the downloaded bytes; a PNG's header gives its size.
	public sealed class DownloadHandlerTexture : DownloadHandler
	{
		private Texture2D texture_;

		public DownloadHandlerTexture() { }
		/// <summary>
		/// The readable flag is ignored; Unity uses it to decide whether the texture's pixels stay
		/// readable from scripts.
		/// </summary>
		public DownloadHandlerTexture(bool readable) { }

		public Texture2D texture => texture_;

		protected override void ReceiveContent(byte[] bytes)
		{
			int width = 1, height = 1;
			if (bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
			{
				width = (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19];
				height = (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23];
			}
			Texture2D t = new Texture2D(width, height);
			t.LoadImage(bytes);
			texture_ = t;
		}
	}

	// Nothing is decoded: the clip is a blank of no length.
	public sealed class DownloadHandlerAudioClip : DownloadHandler
	{
		private AudioClip clip_;

		/// <summary>
		/// The URL and audio type are ignored, unlike Unity, which uses the type to decode the
		/// clip.
		/// </summary>
		public DownloadHandlerAudioClip(string url, AudioType audioType) { }
		public DownloadHandlerAudioClip(Uri uri, AudioType audioType) { }

		public AudioClip audioClip => clip_;

		protected override void ReceiveContent(byte[] bytes)
		{
			clip_ = new AudioClip();
		}
	}

	public abstract class UploadHandler : IDisposable
	{
		public byte[] data { get; protected set; }
		public string contentType { get; set; }
		public void Dispose() { }
	}

	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { this.data = data; }
	}
}
