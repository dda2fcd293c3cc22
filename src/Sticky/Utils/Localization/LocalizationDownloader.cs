/*
 * Downloads files from a base address into a folder, one after the other, as a coroutine. A file
 * that fails to download is logged and the folder keeps its earlier copy, if any.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace Sticky.Utils.Localization
{
	public class LocalizationDownloader
	{
		private static readonly HttpClient client = new HttpClient();

		public bool IsDone { get; private set; } = true;

		public IEnumerator Download(string baseUrl, List<string> files, string folder)
		{
			IsDone = false;
			foreach (string file in files)
			{
				Task<string> request = client.GetStringAsync(baseUrl + file);
				while (!request.IsCompleted)
				{
					yield return null;
				}
				if (request.Status != TaskStatus.RanToCompletion)
				{
					Debug.LogWarning("[Localization] Download of " + baseUrl + file + " failed: " + request.Exception.InnerException.Message);
					continue;
				}
				string path = Path.Combine(folder, file);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllText(path, request.Result);
			}
			IsDone = true;
		}
	}
}
