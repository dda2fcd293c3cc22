/*
 * Serves the game's config files by name: the copy fetched from the backend (Configuration.ServerUrl
 * + "config/" + name) when the sync got it, else the copy shipped in Resources/Config. The sync
 * starts when the manager is made and asks for every file once; a file the backend does not give is
 * logged and keeps its shipped copy. IsSyncing holds until then, and ServerSyncCompletedEvent tells
 * whether every file came.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils.Config
{
	public class ConfigDataManager : IService
	{
		private static readonly string[] fileNames =
		{
			"GameSettings.json", "Chapters.json", "PickupSettings.json", "BoostSettings.json", "Profanity.json",
			"DailyTimingSettingsTEMPLATE.json.json", "BandTourSettingsTEMPLATE.json"
		};

		private static readonly HttpClient client = new HttpClient();

		private readonly Dictionary<string, string> synced = new Dictionary<string, string>();

		public event Action<bool> ServerSyncCompletedEvent = delegate { };

		public bool IsSyncing { get; private set; }

		public ConfigDataManager()
		{
			IsSyncing = true;
			ServiceLocator.Instance.Get<CoroutineService>().StartCoroutine(Sync(), this);
		}

		public string GetJSONStringForFileName(string fileName)
		{
			string json;
			return synced.TryGetValue(fileName, out json) ? json : Resources.Load<TextAsset>("Config/" + Path.GetFileNameWithoutExtension(fileName)).text;
		}

		public Hashtable GetHashtableForFileName(string fileName)
		{
			return (Hashtable)JSON.JsonDecode(GetJSONStringForFileName(fileName));
		}

		private IEnumerator Sync()
		{
			bool success = true;
			foreach (string fileName in fileNames)
			{
				Task<string> request = client.GetStringAsync(Configuration.ServerUrl + "config/" + fileName);
				while (!request.IsCompleted)
				{
					yield return null;
				}
				if (request.Status == TaskStatus.RanToCompletion)
				{
					synced[fileName] = request.Result;
				}
				else
				{
					Debug.LogWarning("[ConfigDataManager] Sync of " + fileName + " failed, the shipped copy stays: " + (request.IsFaulted ? request.Exception.InnerException.Message : request.Status.ToString()));
					success = false;
				}
			}
			IsSyncing = false;
			ServerSyncCompletedEvent(success);
		}
	}
}
