using System;
using System.Collections.Generic;

namespace Zenmetor.DynamicContentPipeline
{
	// The extra files a content update fetches: plain ones (a list of mirror urls) and A/B tested ones
	// (the url is the value of their key in the A/B test resolution).
	public static class CustomConfigs
	{
		public class File
		{
			public readonly string[] urls;
			public readonly string abTestingKey;
			public readonly string localPath;

			public File(string[] urls, string abTestingKey, string localPath)
			{
				this.urls = urls;
				this.abTestingKey = abTestingKey;
				this.localPath = localPath;
			}
		}

		public class Resolver
		{
			public readonly File file;
			public readonly Exception error;

			public Resolver(File file, Exception error)
			{
				this.file = file;
				this.error = error;
			}
		}

		private static readonly List<File> _files = new List<File>();

		public static Action<Resolver> OnDownloadingFailed;

		public static List<File> files
		{
			get { return _files; }
		}

		public static void UnregisterAll()
		{
			_files.Clear();
			OnDownloadingFailed = null;
		}

		public static void RegisterDownloadableFile(string[] urls, string localPath)
		{
			_files.Add(new File(urls, null, localPath));
		}

		public static void RegisterABTestedDownloadableFile(string key, string localPath)
		{
			_files.Add(new File(null, key, localPath));
		}
	}
}
