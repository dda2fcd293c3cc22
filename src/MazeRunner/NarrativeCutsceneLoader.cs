/*
 * Reads the narrative cutscenes (the story shown per chapter and stage) from the text asset
 * NarrativeCutscenes under Resources. The debug menu can pick one to play in place of the stage's
 * own through DebugOverrideCutscene; -1 picks none.
 */
using UnityEngine;
using JSON = Sticky.Utils.JSON;

namespace MazeRunner
{
	public class NarrativeCutsceneLoader
	{
		private const string CONFIGURATION_PATH = "NarrativeCutscenes";

		private readonly NarrativeCutsceneConfiguration configuration;

		public NarrativeCutsceneLoader()
		{
			var asset = Resources.Load<TextAsset>(CONFIGURATION_PATH);
			configuration = asset == null ? new NarrativeCutsceneConfiguration { Cutscenes = new NarrativeCutsceneConfiguration.NarrativeCutscene[0] } : JSON.ToObject<NarrativeCutsceneConfiguration>(asset.text);
		}

		public static int DebugOverrideCutscene { get; set; } = -1;

		public int CutsceneCount
		{
			get { return configuration.Cutscenes.Length; }
		}
	}
}
