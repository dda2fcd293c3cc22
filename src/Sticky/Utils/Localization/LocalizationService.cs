/*
 * Holds the localization sheets of one locale. The index (Resources Localization/index) lists the
 * locales and the sheet names; each sheet is a flat JSON object of key to text, read from the copy
 * last downloaded into the data folder, else from Resources Localization/<locale>/<sheet>. The locale
 * chosen with ChangeLanguage is remembered in PlayerPrefs; without one, the environment locale is
 * the index's locale for the system language, else its first. ForceWebReload downloads every sheet
 * of every locale from the server's localization/ path, then loads the current locale again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using Sticky.GameLocalizer;
using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils.Localization
{
	public class LocalizationService : IService
	{
		private const string LANGUAGE_PREF = "localization_locale";

		[Serializable]
		public class Locale
		{
			public Language language;
			public Country country;

			public string Name
			{
				get { return language + "_" + country; }
			}
		}

		[Serializable]
		public class Index
		{
			public List<Locale> locales;
			public List<string> sheets;
			[NonSerialized]
			public Locale environmentLocale;
		}

		public class LocalizedBool
		{
			private readonly string sheet;
			private readonly string key;
			private readonly bool defaultValue;

			public LocalizedBool(string sheet, string key, bool defaultValue)
			{
				this.sheet = sheet;
				this.key = key;
				this.defaultValue = defaultValue;
			}

			public bool Value
			{
				get
				{
					bool value;
					return bool.TryParse(ServiceLocator.Instance.Get<LocalizationService>().GetString(sheet, key), out value) ? value : defaultValue;
				}
			}
		}

		private readonly LocalizationDownloader downloader = new LocalizationDownloader();
		private Dictionary<string, Dictionary<string, string>> sheets = new Dictionary<string, Dictionary<string, string>>();
		private Locale currentLocale;

		public event Action OnLocalizationLoaded;

		public LocalizationService()
		{
			CurrentIndex = JsonUtility.FromJson<Index>(Resources.Load<TextAsset>("Localization/index").text);
			string system = CultureInfo.CurrentUICulture.EnglishName;
			CurrentIndex.environmentLocale = CurrentIndex.locales.FirstOrDefault(l => system.StartsWith(l.language.ToString())) ?? CurrentIndex.locales[0];
			string saved = PlayerPrefs.GetString(LANGUAGE_PREF, string.Empty);
			Load(CurrentIndex.locales.FirstOrDefault(l => l.Name == saved) ?? CurrentIndex.environmentLocale);
		}

		public Index CurrentIndex { get; private set; }

		public bool LoadingFinished { get; private set; }

		public bool IsFinished { get; private set; }

		public bool DownloadFinished
		{
			get { return downloader.IsDone; }
		}

		private static string CacheFolder
		{
			get { return Path.Combine(Application.persistentDataPath, "Localization"); }
		}

		public string GetString(string sheet, string key)
		{
			Dictionary<string, string> texts;
			string text;
			return sheets.TryGetValue(sheet, out texts) && texts.TryGetValue(key, out text) ? text : null;
		}

		public void ChangeLanguage(Locale locale)
		{
			PlayerPrefs.SetString(LANGUAGE_PREF, locale.Name);
			PlayerPrefs.Save();
			Load(locale);
		}

		public void ForceWebReload()
		{
			var files = CurrentIndex.locales.SelectMany(l => CurrentIndex.sheets.Select(s => l.Name + "/" + s + ".json")).ToList();
			ServiceLocator.Instance.Get<CoroutineService>().StartCoroutine(WebReload(files), this);
		}

		private IEnumerator WebReload(List<string> files)
		{
			yield return downloader.Download(Configuration.ServerUrl + "localization/", files, CacheFolder);
			Load(currentLocale);
		}

		private void Load(Locale locale)
		{
			LoadingFinished = false;
			IsFinished = false;
			currentLocale = locale;
			sheets = new Dictionary<string, Dictionary<string, string>>();
			foreach (string sheet in CurrentIndex.sheets)
			{
				string cached = Path.Combine(CacheFolder, locale.Name, sheet + ".json");
				TextAsset shipped = Resources.Load<TextAsset>("Localization/" + locale.Name + "/" + sheet);
				string json = File.Exists(cached) ? File.ReadAllText(cached) : shipped != null ? shipped.text : null;
				if (json == null)
				{
					Debug.LogError("[Localization] Missing sheet " + sheet + " for " + locale.Name);
					continue;
				}
				sheets[sheet] = JsonSerializer.Deserialize<Dictionary<string, string>>(json);
			}
			IsFinished = sheets.Count == CurrentIndex.sheets.Count;
			LoadingFinished = true;
			if (OnLocalizationLoaded != null)
			{
				OnLocalizationLoaded();
			}
		}
	}
}
