/*
 * A level built in checkpoint sequences rather than one hazard at a time. UpdateTree, also used
 * for the first fill, appends sequences until the shallowest leaf reaches twice the configured
 * segment depth. Each sequence is random hazards matching the current theme and difficulty range,
 * added until their average lengths reach distanceBetweenCheckpoints. A sequence ends with a camp
 * when CampSpawnService asks for one, or otherwise with a checkpoint of the theme. Every hazard
 * goes through AddHazard, which feeds its length to RegisterMove so that theme switches insert a
 * transition, and per-theme distance budgets can override the GameSettings values.
 */
using System;
using System.Collections.Generic;
using MazeEngine;
using MazeRunner;
using SLinq;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeEngine
{

public class StageLevel :
    EndlessBase
{
    /***********************************/
    #region Private Fields

    [SerializeField]
    private int distanceBetweenCheckpoints = 100;

    [SerializeField]
    private MazeRunner.WorldBendingAnimation worldBendingAnimation;

    [SerializeField]
    private MazeRunner.CutsceneSequence introCutscene;

    [SerializeField]
    private HazardPool[] pools = new HazardPool[0];

    [SerializeField]
    private DifficultyRange difficultyRange;

    [SerializeField]
    private HazardPool checkpoints;

    [SerializeField]
    private HazardHandle camp;

    [SerializeField]
    private ThemeMinMaxDistance[] themeMinMaxDistance = new ThemeMinMaxDistance[0];

    [SerializeField]
    private MazeRuntime.EnvironmentSettings startingEnviSettings;

    /// <summary>
    /// Running length of the sequence being built; after a build it holds the last sequence's
    /// total, which DistanceBetweenCheckpoints returns.
    /// </summary>
    private float currentSequenceLength;

    #endregion

    /***********************************/
    #region EndlessBase Members

    public override IEnumerable<HazardHandle> Hazards
    {
        // Concatenates every pool in order and is rebuilt on each read.
        get { return EnumeratePools(); }
    }

    protected override IEnumerable<HazardHandle> PreloadHazards
    {
        get
        {
            return Hazards;
        }
    }

    public override MazeRunner.WorldBendingAnimation WorldBendingAnimation
    {
        get { return worldBendingAnimation; }
    }

    public override MazeRunner.CutsceneSequence IntroCutscene
    {
        get { return introCutscene; }
    }

    public float DistanceBetweenCheckpoints
    {
        get { return currentSequenceLength; }
    }

    public MazeRuntime.EnvironmentSettings StartingEnviSettings
    {
        get { return startingEnviSettings; }
    }

    protected override float GetMinThemeDistance(MazeTheme theme)
    {
        ThemeMinMaxDistance tmMAx;
        // Uses the first entry for the theme; without one, the GameSettings value from the base
        // class applies.
        if (!themeMinMaxDistance.First(tm => tm.theme == theme, out tmMAx))
        {
            return base.GetMinThemeDistance(theme);
        }
        else
        {
            return tmMAx.minDistance;
        }
    }

    protected override float GetMaxThemeDistance(MazeTheme theme)
    {
        ThemeMinMaxDistance tmMAx;
        if (!themeMinMaxDistance.First(tm => tm.theme == theme, out tmMAx))
        {
            return base.GetMaxThemeDistance(theme);
        }
        else
        {
            return tmMAx.maxDistance;
        }
    }

    #endregion

    /***********************************/
    #region Private Properties

    private CampSpawnService campSpawnService
    {
        get
        {
            return ServiceLocator.Instance.Get<CampSpawnService>();
        }
    }

    #endregion

    /***********************************/
    #region EndlessBase Members

    private IEnumerable<HazardHandle> EnumeratePools()
    {
        foreach (var pool in pools)
        {
            foreach (var hazard in pool)
            {
                yield return hazard;
            }
        }
    }

    public override void Dispose()
    {
        base.Dispose();
        foreach (var h in Hazards)
        {
            if (h != null)
            {
                h.Dispose();
            }
        }
        currentSequenceLength = 0;
    }

    protected override void FillTree(MazeRuntime.RuntimeSegmentData treeRoot)
    {
        // The first fill uses the same sequence building as later moves.
        UpdateTree(treeRoot);
    }

    protected override void UpdateTree(MazeRuntime.RuntimeSegmentData newRootSegment)
    {
        // With a segmentDepth of 5, sequences are appended until every path reaches depth 10;
        // because a whole sequence is added each time, the tree can end up deeper.
        int depth = CalculateTreeDepth(newRootSegment);
        while (depth < mazeConfiguration.segmentDepth * 2)
        {
            if (pools.Length == 0)
            {
                throw new ArgumentOutOfRangeException(string.Format("[StageLevel - '{0}'] Has no hazards defined in the 'randomHazardsPool' this is required!", Identifier));
            }

            // Unlike the base class, no distance is registered for the new root here; distance is
            // counted per appended hazard in AddHazard.
            currentSequenceLength = 0;
            while (currentSequenceLength < distanceBetweenCheckpoints)
            {
                HazardHandle h;
                var hazards = GetHazards(currentTheme);
                // Both filters apply: the hazard must stay in currentTheme and either fit
                // difficultyRange or have a difficulty under 0.1.
                hazards = GetHazards(difficultyRange, hazards);
                h = hazards.Random(Rand);

                if (h == null)
                {
                    throw new InvalidOperationException(string.Format("[StageLevel - '{0}'] Hazard is null!", Identifier));
                }

                AddHazard(newRootSegment, h);
            }
            bool hasCamp = campSpawnService.ShouldSpawnCamp;

            if (hasCamp)
            {
                AppendCamp(newRootSegment);
            }
            else
            {
                // Checkpoints are filtered by the current theme only, not by the difficulty range.
                var checkpoint = GetHazards(currentTheme, checkpoints).Random(Rand);
                if (checkpoint == null)
                {
                    Debug.LogError("No checkpoint for theme: " + currentTheme);
                }
                else
                {   
                    AddHazard(newRootSegment, checkpoint);
                }
            }

            depth = CalculateTreeDepth(newRootSegment);
        }
    }

    protected void AddHazard(MazeRuntime.RuntimeSegmentData newRootSegment, HazardHandle h)
    {
        // Length is counted before RegisterMove, so a transition added below also lengthens the
        // current sequence.
        currentSequenceLength += h.AverageLength;
        AppendHazardToTree(newRootSegment, h.Hazard);

        MazeTheme currentT = currentTheme;

        // RegisterMove may change currentTheme; comparing it against the saved value detects the
        // switch.
        RegisterMove(h.AverageLength);

        if (currentTheme != currentT)
        {
            var transition = GetTransition(currentT, currentTheme);

            if (transition == null)
            {
                Debug.Log(string.Format("[StageLevel - '{0}'] There is no transition defined between: {1} and {2}.", Identifier, currentT, currentTheme));
            }
            else
            {
                // The transition goes through AddHazard too, so its length is registered and may
                // in turn trigger another switch.
                AddHazard(newRootSegment, transition);
            }
        }
    }

    private void AppendCamp(MazeRuntime.RuntimeSegmentData rootSegment)
    {
        // A camp must start in its own entry theme, so a transition is added first when needed.
        if (currentTheme != camp.entryTheme)
        {
            var transition = GetTransition(currentTheme, camp.entryTheme);
            if (transition == null)
            {
                Debug.Log(string.Format("[StageLevel - '{0}'] There is no transition defined between: {1} and {2}.", Identifier, currentTheme, camp.entryTheme));
            }
            else
            {
                currentSequenceLength += transition.AverageLength;
                AppendHazardToTree(rootSegment, transition.Hazard);
            }
            // currentTheme is set to the camp's theme even when no transition exists, and this
            // change is not counted by RegisterMove or themeOccuranceLookup.
            currentTheme = camp.entryTheme;
        }
        currentSequenceLength += camp.AverageLength;
        AppendHazardToTree(rootSegment, camp.Hazard);
    }

    protected override void Initialize()
    {
        // Called from InitializeRuntimeSegmentTree before the tree is built.
        currentSequenceLength = 0;
    }

    #endregion
}
}
