/*
 * An endless level that draws hazards at random from one serialized pool. The base class fills the
 * tree through GetHazard. GetHazard prefers a transition when the segment being extended is in a
 * different theme from currentTheme. Otherwise it picks a hazard that stays in currentTheme,
 * falling back to the whole pool when that theme has none, and Create builds an instance in code
 * from a list of hazard handles.
 */
using System;
using System.Collections.Generic;
using SLinq;
using Sticky.Utils;
using UnityEngine;

namespace MazeEngine
{

public class EndlessLevel :
    EndlessBase
{
    /***********************************/
    #region Private Fields

    [SerializeField]
    private MazeRunner.WorldBendingAnimation worldBendingAnimation;

    [SerializeField]
    private MazeRunner.CutsceneSequence introCutscene;

    [ValidateNotNull]
    [SerializeField]
    [Tooltip("Required: The endless level will keep adding random hazards from this pool to the end of the tree.")]
    private HazardHandle[] randomHazardsPool = new HazardHandle[0];

    #endregion

    /// <summary>
    /// Instances come from CreateInstance, as in Create.
    /// </summary>
    private EndlessLevel()
    {
    }

    /***********************************/
    #region EndlessBase Members

    public override IEnumerable<HazardHandle> Hazards
    {
        get
        {
            return randomHazardsPool;
        }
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
        get
        {
            return worldBendingAnimation;
        }
    }

    public override MazeRunner.CutsceneSequence IntroCutscene
    {
        get
        {
            return introCutscene;
        }
    }

    #endregion

    /***********************************/
    #region Static

    public static EndlessLevel Create(params HazardHandle[] hazards)
    {
        var instance = ScriptableObject.CreateInstance<EndlessLevel>();
        // A new GUID name gives each created level a distinct Identifier.
        instance.name = Guid.NewGuid().ToString();
        instance.randomHazardsPool = hazards;

        if (hazards.Length > 0)
        {
            // The first hazard's entry theme becomes the starting theme; with no hazards, the
            // starting theme stays unset.
            instance.startingTheme = hazards[0].entryTheme;
        }

        return instance;
    }

    #endregion

    /***********************************/
    #region EndlessBase Members

    protected override Hazard GetHazard(MazeRuntime.RuntimeSegmentData currentSeg)
    {
        if (randomHazardsPool.Length == 0)
        {
            throw new ArgumentOutOfRangeException(string.Format("[EndlessLevel - '{0}'] Has no hazards defined in the 'randomHazardsPool' this is required!", Identifier));
        }

        // A null currentSeg, as when building the root, skips the transition check.
        if (currentSeg != null && currentSeg.Theme != currentTheme)
        {
            var transition = GetTransition(currentSeg.Theme, currentTheme);

            if (transition == null)
            {
                Debug.Log(string.Format("[EndlessLevel - '{0}'] There is no transition defined between: {1} and {2}.", Identifier, currentSeg.Theme, currentTheme));
            }
            else
            {
                return transition.Hazard;
            }
        }

        var hazards = GetHazards(currentTheme);
        if (!hazards.Any())
        {
            Debug.Log(string.Format("[EndlessLevel - '{0}'] Has no hazards defined for theme: {1}", Identifier, currentTheme));
            // Falling back to the whole pool may pick a hazard whose themes differ from
            // currentTheme.
            hazards = randomHazardsPool;
        }

        // Rand is seeded, so the same seed repeats the same picks.
        return hazards.Random(Rand).Hazard;
    }

    #endregion
}
}
