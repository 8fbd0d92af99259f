using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Zenmetor.AssetBundles
{
	// Downloads files over HTTP, at most ThreadCount at a time; results are handed back on the game's frame (Env.OnUpdate).
	public static class DownloadManager
	{
		public class DownloadInfo
		{
			public readonly string url;
			public float ReceivingProgress { get; internal set; }
			internal byte[] data;
			internal Exception error;
			internal Action<DownloadInfo> onDone;
			internal Task task;

			internal DownloadInfo(string url)
			{
				this.url = url;
			}
		}

		public static int ThreadCount = 1;

		private static readonly HttpClient _client = new HttpClient();
		private static readonly List<DownloadInfo> _queue = new List<DownloadInfo>();
		private static readonly List<DownloadInfo> _running = new List<DownloadInfo>();

		public static DownloadInfo Download(string url, Action<DownloadInfo> onDone)
		{
			DownloadInfo info = new DownloadInfo(url);
			info.onDone = onDone;
			if (_queue.Count == 0 && _running.Count == 0)
				Env.OnUpdate += Poll;
			_queue.Add(info);
			return info;
		}

		private static void Poll()
		{
			while (_running.Count < Math.Max(1, ThreadCount) && _queue.Count > 0)
			{
				DownloadInfo next = _queue[0];
				_queue.RemoveAt(0);
				next.task = Fetch(next);
				_running.Add(next);
			}
			foreach (DownloadInfo info in _running.ToArray())
			{
				if (!info.task.IsCompleted)
					continue;
				_running.Remove(info);
				info.onDone(info);
			}
			if (_queue.Count == 0 && _running.Count == 0)
				Env.OnUpdate -= Poll;
		}

		private static async Task Fetch(DownloadInfo info)
		{
			try
			{
				Uri uri;
				if (!Uri.TryCreate(info.url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
					throw new InvalidOperationException("Not a download url: " + info.url);
				using (CancellationTokenSource timeout = new CancellationTokenSource(TimeSpan.FromSeconds(30)))
					info.data = await _client.GetByteArrayAsync(uri, timeout.Token).ConfigureAwait(false);
				info.ReceivingProgress = 1f;
			}
			catch (Exception e)
			{
				info.error = e;
			}
		}
	}
}
