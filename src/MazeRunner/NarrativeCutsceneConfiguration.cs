/*
 * JSON-mapped data for narrative cutscenes: each cutscene is keyed by stage and chapter and holds
 * narratives that pair a character string with that character's lines. The JsonName attributes map
 * the fields to lowercase keys.
 */
using System;
using JSON = Sticky.Utils.JSON;

namespace MazeRunner
{
    [System.Serializable]
    public class NarrativeCutsceneConfiguration
    {
        [JSON.JsonName("cutscenes")]
        public NarrativeCutscene[] Cutscenes;

        [System.Serializable]
        public class NarrativeCutscene
        {
            [JSON.JsonName("stage")]
            public int Stage;
            [JSON.JsonName("chapter")]
            public int Chapter;
            [JSON.JsonName("narratives")]
            public Narrative[] Narratives;
        }

        [System.Serializable]
        public class Narrative
        {
            [JSON.JsonName("character")]
            public string Character;
            [JSON.JsonName("lines")]
            public string[] Lines;
        }
    }
}
