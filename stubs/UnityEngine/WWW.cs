// Stand-in for the engine's WWW download: nothing leaves the machine. http(s) URLs answer from Host.serverFolder
// (the URL's path under it), file:// URLs read the file; the answer is there after one frame. LoadFromCacheOrDownload
// answers from the engine's cache (Caching) when the version is there, and caches a downloaded bundle.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		readonly string requestUrl;
		bool done;
		string errorText;
		byte[] data = new byte[0];
		string cachedFile;

		public WWW(string url)
		{
			requestUrl = url;
			Loop.pendingDownloads.Add(this);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			WWW www = new WWW(url);
			www.cachedFile = Caching.CachedFile(url, version);
			return www;
		}

		public bool isDone
		{
			get { return done; }
		}

		public float progress
		{
			get { return done ? 1f : 0f; }
		}

		public string error
		{
			get { return errorText; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(data); }
		}

		// The downloaded picture; images are not decoded.
		public Texture2D texture
		{
			get { return done && errorText == null ? new Texture2D() : null; }
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (!done || errorText != null)
				{
					return null;
				}
				return AssetBundle.FromData(Path.GetFileNameWithoutExtension(new Uri(requestUrl).AbsolutePath), data);
			}
		}

		public void Dispose()
		{
			Loop.pendingDownloads.Remove(this);
		}

		internal void Complete()
		{
			done = true;
			if (cachedFile != null && File.Exists(cachedFile))
			{
				data = File.ReadAllBytes(cachedFile);
				return;
			}
			string file = null;
			Uri uri;
			if (!Uri.TryCreate(requestUrl, UriKind.Absolute, out uri))
			{
				errorText = "Malformed URL";
				return;
			}
			if (uri.Scheme == "file")
			{
				file = uri.LocalPath;
			}
			else if (uri.Scheme == "http" || uri.Scheme == "https")
			{
				if (Host.serverFolder == null)
				{
					errorText = "Cannot connect to destination host";
					return;
				}
				file = Path.Combine(Host.serverFolder, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));
			}
			else
			{
				errorText = "Unsupported URL";
				return;
			}
			if (!File.Exists(file))
			{
				errorText = "404";
				return;
			}
			data = File.ReadAllBytes(file);
			if (cachedFile != null && AssetBundle.FromData(string.Empty, data) != null)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(cachedFile));
				File.WriteAllBytes(cachedFile, data);
			}
		}
	}
}
