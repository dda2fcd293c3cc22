/*
 * Keeps a lightweight summary of a hazard (name, length, themes, difficulty, exit count and exit
 * IDs) so its stats can be read without loading it. UpdateHazardHandleStats fills the summary from
 * a loaded hazard. The Hazard property loads the full asset from Resources by name on first access
 * and caches it until Dispose clears the cache.
 */
using System;
using System.Collections.Generic;
using MazeEngine.EditorStuff;
using Sticky.Utils;
using UnityEngine;

namespace MazeEngine
{
    public class HazardHandle : ScriptableObject, IDisposable
    {
        /// <summary>
        /// LoadHazard passes HazardName straight to Resources.Load, so a hazard is found only when
        /// its asset name is also its path inside a Resources folder, as for files placed directly
        /// in this one.
        /// </summary>
        public const string HAZARD_BASEPATH = "Assets/Data/Level/Hazards/Resources/";
        public const string HAZARD_HANDLE_BASEPATH = "Assets/Data/Level/HazardHandles/";

        private Hazard _hazard;

        public string HazardName;

        [SerializeField]
        private int _exitCount;

        [SerializeField]
        private float _averageLength;

        [SerializeField]
        private float _difficulty;

        [SerializeField]
        private MazeTheme _entryTheme;

        [SerializeField]
        private MazeTheme _exitTheme;

        [SerializeField]
        private MazeThemeLabel _themeLabel;

        [SerializeField]
        private List<string> _exitIds;

        /// <summary>
        /// Makes JSON export write a handle as its HazardName string.
        /// </summary>
        static HazardHandle()
        {
            JSON.RegisterExporter<string, HazardHandle>(hh => hh.HazardName);
        }

        public Hazard Hazard
        {
            // A failed load leaves _hazard null, so every later access tries loading again and
            // logs again.
            get
            {
                if (_hazard == null)
                {
                    _hazard = LoadHazard();
                }

                return _hazard;
            }
        }

        public float difficulty
        {
            get { return _difficulty; }
            protected set { _difficulty = value; }
        }

        public float AverageLength
        {
            get { return _averageLength; }
            protected set { _averageLength = value; }
        }

        public MazeTheme entryTheme
        {
            get { return _entryTheme; }
            protected set { _entryTheme = value; }
        }

        public MazeTheme exitTheme
        {
            get { return _exitTheme; }
            protected set { _exitTheme = value; }
        }

        public MazeThemeLabel themeLabel
        {
            get { return _themeLabel; }
            protected set { _themeLabel = value; }
        }

        public int exitCount
        {
            get { return _exitCount; }
            protected set { _exitCount = value; }
        }

        public IEnumerable<string> GetExitIDs()
        {
            return _exitIds;
        }

        public Hazard LoadHazard()
        {
            var result = Resources.Load(HazardName, typeof(Hazard)) as Hazard;

            if (result == null)
            {
                Debug.LogError("Couldnt load hazard " + HazardName);
            }

            return result;
        }

        public void Dispose()
        {
            _hazard = null;
        }

        /// <summary>
        /// Exit IDs are copied into a new list, so later edits to the hazard don't reach the handle
        /// until this runs again.
        /// </summary>
        public void UpdateHazardHandleStats(Hazard h)
        {
            HazardName = h.name;
            AverageLength = h.AverageHazardLength();
            entryTheme = h.EntryTheme;
            exitTheme = h.ExitTheme;
            themeLabel = h.ThemeLabel;
            exitCount = h.ExitCount();
            difficulty = h.Difficulty;
            _exitIds = new List<string>(h.GetExitIDs());
        }
    }
}
