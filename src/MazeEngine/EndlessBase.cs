/*
 * Shared base for procedurally generated levels that keep a tree of runtime segments filled ahead
 * of the player. InitializeRuntimeSegmentTree builds the root from the starting hazards and calls
 * FillTree. Each later MoveInTree passes the new root to UpdateTree, which counts the distance
 * travelled, may switch theme, and tops the tree back up with hazards from GetHazard. A seeded
 * System.Random drives the random choices, so a fixed seed repeats the same level. Theme distances
 * and occurrence counts are state shared between these calls, and subclasses supply the hazard
 * pools plus either GetHazard or their own tree filling.
 */
#region using directives

using SLinq;
using Sticky.Utils;
using Sticky.Utils.Config;
using Sticky.Utils.Data;
using Sticky.Utils.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#endregion

namespace MazeEngine
{
public abstract class EndlessBase :
    ScriptableObject,
    IDisposable,
    ILevel
{
    [Serializable]
    public class DifficultyRange
    {
        /***********************************/
        #region Private Fields

        [Range(0, 10f)]
        [SerializeField]
        private float minDifficulty;

        [SerializeField]
        [Range(0, 10f)]
        private float maxDifficulty = 10;

        #endregion

        /***********************************/
        #region Properties

        public float Min
        {
            get
            {
                return minDifficulty;
            }
        }

        public float Max
        {
            get
            {
                return maxDifficulty;
            }
        }

        #endregion
    }

    /***********************************/
    #region Private Fields

    [SerializeField]
    [Tooltip("Optional: If you set this the randomisation will allways be the same, if left 0 a random seed will be used.")]
    protected int overrideSeed;

    /// <summary>
    /// A value of zero or below means no seed has been chosen yet; Seed then picks one on its first
    /// read.
    /// </summary>
    protected int seed = -1;

    [ValidateNotNull]
    [Tooltip("Optional: If you add hazards to the 'startingHazards' array this level will start with those hazard before starting its randomisation.")]
    [SerializeField]
    protected HazardHandle[] startingHazards = new HazardHandle[0];

    [Tooltip("The starting theme of the EndlessLevel, If you add multiple themes: one will be picked at random")]
    [SerializeField]
    protected MazeTheme startingTheme;

    protected System.Random rand;

    protected Hashtable settings;

    protected MazeConfiguration mazeConfiguration;

    protected MazeTheme currentTheme;

    /// <summary>
    /// Distance travelled in the current theme; RegisterMove compares it with maxDistInCurrentTheme
    /// to decide when to switch.
    /// </summary>
    protected float distInCurrentTheme;

    protected float maxDistInCurrentTheme;

    /// <summary>
    /// Counts how often RegisterMove has switched to each theme, without counting the starting
    /// theme; the counts weight the next choice towards less used themes.
    /// </summary>
    private Dictionary<MazeTheme, int> themeOccuranceLookup = new Dictionary<MazeTheme, int>();

    protected CoroutineService coroutineService;

    private bool switching;

    #endregion

    /***********************************/
    #region Abstract

    public abstract MazeRunner.WorldBendingAnimation WorldBendingAnimation { get; }

    public abstract MazeRunner.CutsceneSequence IntroCutscene { get; }

    public abstract IEnumerable<HazardHandle> Hazards { get; }

    protected abstract IEnumerable<HazardHandle> PreloadHazards { get; }

    #endregion

    /***********************************/
    #region Properties

    public string Identifier
    {
        get { return name; }
    }

    public int Seed
    {
        get
        {
            // An overrideSeed of 42 gives seed 42 and the same random sequence on every run; an
            // overrideSeed of 0 draws a value from UnityEngine.Random instead.
            if (seed <= 0)
            {
                if (overrideSeed > 0)
                {
                    seed = overrideSeed;
                }
                else
                {
                    seed = Mathf.FloorToInt(UnityEngine.Random.value * 2147483647f);
                }
            }
            return seed;
        }
        set
        {
            seed = value;
            // Clearing rand makes Rand rebuild its generator from the new seed on next use;
            // setting 0 also forces a fresh seed to be drawn.
            rand = null;
        }
    }

    protected System.Random Rand
    {
        get
        {
            if (rand == null)
            {
                rand = new System.Random(Seed);
            }
            return rand;
        }
    }

    #endregion

    /***********************************/
    #region IDispose

    public virtual void Dispose()
    {
        mazeConfiguration = null;
        themeOccuranceLookup.Clear();
        Seed = 0;

        if (coroutineService != null)
            coroutineService.StopContext(this);
    }

    #endregion

    /***********************************/
    #region IAsyncPreload

    public YieldInstruction PreLoadAsync()
    {
        if (coroutineService == null)
            coroutineService = ServiceLocator.Instance.Get<CoroutineService>();

        // Passing this as the context lets Dispose stop the routine through StopContext.
        return coroutineService.StartCoroutine(PreLoadAsyncRoutine(), this);
    }

    private IEnumerator PreLoadAsyncRoutine()
    {
        var startTime = Time.realtimeSinceStartup;
        foreach (var h in PreloadHazards)
        {
            var hazard = h.LoadHazard();
            foreach (SerializedSegmentData ssd in hazard)
            {
                ssd.PreLoad();
                // Yields a frame whenever more than 0.2 s of real time has passed since the last
                // yield, which spreads the preload over several frames.
                if (Time.realtimeSinceStartup - startTime > .2f)
                {
                    yield return null;
                    startTime = Time.realtimeSinceStartup;
                }
            }
        }
    }

    #endregion

    /***********************************/
    #region ILevel

    public MazeRuntime.RuntimeSegmentData InitializeRuntimeSegmentTree(MazeConfiguration mazeConfiguration)
    {
        Initialize();

        settings = ServiceLocator.Instance.Get<ConfigDataManager>().GetHashtableForFileName("GameSettings.json");
        this.mazeConfiguration = mazeConfiguration;

        currentTheme = startingTheme;
        distInCurrentTheme = 0;
        maxDistInCurrentTheme = GetRandomThemeDistance(startingTheme);

        MazeRuntime.RuntimeSegmentData result = null;

        //Set the current level's starting hazards first before generating the rest:
        foreach (var startingHazardHandle in startingHazards)
        {
            // The first starting hazard becomes the root; each later one is attached to every open
            // exit of the tree built so far.
            if (result == null)
            {
                result = startingHazardHandle.Hazard.Convert();
            }
            else
            {
                AppendHazardToTree(result, startingHazardHandle.Hazard);
            }
        }

        if (result == null)
        {
            // Without starting hazards, the root comes from GetHazard with no current segment.
            result = GetHazard(null).Convert();
        }

        FillTree(result);

        return result;
    }

    public void MoveInTree(MazeRuntime.RuntimeSegmentData newRootSegment)
    {
        UpdateTree(newRootSegment);
    }

    #endregion

    /***********************************/
    #region IDataSerializable Members

    public void LoadSaveData(IDataContainer dataContainer)
    {
        Seed = 0;
    }

    public IDataContainer GetSaveData()
    {
        IDataContainer result = new DataContainer();
        return result;
    }

    #endregion

    /***********************************/
    #region Virtual

    protected virtual Hazard GetHazard(MazeRuntime.RuntimeSegmentData currentSeg)
    {
        // Subclasses that rely on the default FillTree and UpdateTree must override this.
        throw new NotSupportedException();
    }

    protected virtual void Initialize()
    {
    }

    protected virtual float GetMinThemeDistance(MazeTheme theme)
    {
        return settings.GetFloat("minThemeDistance", 250);
    }

    protected virtual float GetMaxThemeDistance(MazeTheme theme)
    {
        return settings.GetFloat("maxThemeDistance", 500);
    }

    private float GetRandomThemeDistance(MazeTheme theme)
    {
        float min = GetMinThemeDistance(theme);
        float max = GetMaxThemeDistance(theme);
        // The defaults of 250 and 500 with a NextFloat of 0.4 give 250 + 0.4 × 250 = 350.
        return min + (Rand.NextFloat() * (max - min));
    }

    protected virtual void FillTree(MazeRuntime.RuntimeSegmentData treeRoot)
    {
        EnforceTreeDepth(treeRoot, mazeConfiguration.segmentDepth, GetHazard);
    }

    protected virtual void UpdateTree(MazeRuntime.RuntimeSegmentData newRootSegment)
    {
        // The new root's length counts as distance travelled, which may switch currentTheme before
        // the tree is extended.
        RegisterMove(newRootSegment.serializedData.GetLength());

        //Reset theme switch helper vars
        if (switching && newRootSegment.Theme == currentTheme)
        {
            switching = false;
            distInCurrentTheme = 0;
            maxDistInCurrentTheme = GetRandomThemeDistance(currentTheme);
        }

        EnforceTreeDepth(newRootSegment, mazeConfiguration.segmentDepth, GetHazard);
    }

    #endregion

    /***********************************/
    protected void RegisterMove(float dist)
    {
        distInCurrentTheme += dist;

        //Do we need to switch themes?
        if (distInCurrentTheme >= maxDistInCurrentTheme)
        {
            var themes = GetConnectedThemes(currentTheme).Distinct();
            if (themes.Any())
            {
                // mostChosen is the count that Best picks from themeOccuranceLookup, or 0 before
                // any switch has happened.
                int mostChosen = themeOccuranceLookup.Count > 0 ? themeOccuranceLookup.Best((x, y) => y.Value.CompareTo(x.Value)).Value : 0;

                // The weights favour rarely used themes: with mostChosen 3, a theme chosen 3 times
                // weighs 1, one chosen once weighs 3, and an unseen theme weighs 4.
                currentTheme = themes.WeightedRandom((mt) => !themeOccuranceLookup.ContainsKey(mt) ? mostChosen + 1 : mostChosen - themeOccuranceLookup[mt] + 1, Rand);
                if (!themeOccuranceLookup.ContainsKey(currentTheme))
                    themeOccuranceLookup.Add(currentTheme, 0);

                themeOccuranceLookup[currentTheme] = themeOccuranceLookup[currentTheme] + 1;

                distInCurrentTheme = 0;
                maxDistInCurrentTheme = GetRandomThemeDistance(currentTheme);
            }
            else
            {
                Debug.LogError("No alternate themes available!");
            }
        }
    }

    /// <summary>
    /// Yields the exit theme of every hazard that enters this theme and leaves to a different one;
    /// duplicates are possible, hence the Distinct call in RegisterMove.
    /// </summary>
    protected IEnumerable<MazeTheme> GetConnectedThemes(MazeTheme theme)
    {
        foreach (var hazard in Hazards)
        {
            if (hazard.entryTheme == theme && hazard.exitTheme != theme)
            {
                yield return hazard.exitTheme;
            }
        }
    }

    protected HazardHandle GetTransition(MazeTheme from, MazeTheme to)
    {
        // A transition is a hazard that enters in the from theme and exits in the to theme; null
        // is returned when none exists.
        var hazards = Hazards.Where(hazard => hazard.entryTheme == from && hazard.exitTheme == to);
        if (hazards.Count() == 0)
        {
            Debug.Log(string.Format("[EndlessBase] No transition found for: {0}->{1}", from.ToString(), to.ToString()));
            return null;
        }
        else
        {
            return hazards.Random<HazardHandle>(null);
        }
    }

    protected IEnumerable<HazardHandle> GetHazards(MazeTheme theme, IEnumerable<HazardHandle> hazards = null)
    {
        if (hazards == null)
        {
            hazards = Hazards;
        }
        // Only hazards that both start and end in the theme pass, so chaining them never changes
        // the theme.
        return hazards.Where(hh => (hh.entryTheme == theme) && (hh.exitTheme == theme));
    }

    protected IEnumerable<HazardHandle> GetHazards(DifficultyRange range, IEnumerable<HazardHandle> hazards = null)
    {
        if (hazards == null)
        {
            hazards = Hazards;
        }
        // A difficulty below 0.1 passes every range, and others must fall inside it, inclusive:
        // with a range of 2–5, difficulties 0.05, 2 and 5 pass while 6 does not.
        return hazards.Where(hh => hh.difficulty < 0.1f || (hh.difficulty >= range.Min && hh.difficulty <= range.Max));
    }

    protected static void AppendHazardToTree(MazeRuntime.RuntimeSegmentData current, Hazard hazard)
    {
        // Children are handled before this node's exits are filled, so segments attached here are
        // not visited again and each open exit receives exactly one new segment.
        foreach (var child in current)
        {
            AppendHazardToTree(child.Value, hazard);
        }

        // ToArray takes the ids before any connection is made, and each exit gets its own
        // Convert() result.
        foreach (var id in current.GetUnconnectedUIDs().ToArray())
        {
            current.ConnectSegmentToExit(id, hazard.Convert());
        }
    }

    protected static void EnforceTreeDepth(MazeRuntime.RuntimeSegmentData treeRoot, int minimumDepth, Func<MazeRuntime.RuntimeSegmentData, Hazard> getHazard)
    {
        bool success;
        // Passes repeat until one completes without adding a segment, so every open exit above
        // minimumDepth has been connected.
        do
        {
            success = EnforceTreeDepthRecursive(treeRoot, 0, minimumDepth, getHazard);
        }
        while (!success);
    }

    protected static bool EnforceTreeDepthRecursive(MazeRuntime.RuntimeSegmentData current, int currentDepth, int minimumDepth, Func<MazeRuntime.RuntimeSegmentData, Hazard> getHazard)
    {
        bool valid = true;
        // Nodes at minimumDepth and below are left open: with a minimumDepth of 3, only depths 0
        // through 2 get their exits filled.
        if (currentDepth >= minimumDepth)
        {
            return valid;
        }

        foreach (var id in current.GetUnconnectedUIDs().ToArray())
        {
            // Exits are filled before the children loop runs, so the new segments are descended
            // into in this same pass; valid turning false requests another pass.
            current.ConnectSegmentToExit(id, getHazard(current).Convert());
            valid = false;
        }

        foreach (var child in current)
        {
            valid &= EnforceTreeDepthRecursive(child.Value, currentDepth + 1, minimumDepth, getHazard);
        }
        return valid;
    }

    protected static int CalculateTreeDepth(MazeRuntime.RuntimeSegmentData current, int currentDepth = 0)
    {
        bool hasChilds = false;
        // Returns the shallowest leaf depth, not the deepest: a root with one childless child and
        // one deeper branch gives 1.
        int childDepth = int.MaxValue;
        foreach (var child in current)
        {
            childDepth = Mathf.Min(childDepth, CalculateTreeDepth(child.Value, currentDepth + 1));
            hasChilds = true;
        }
        return hasChilds ? childDepth : currentDepth;
    }
}
}
