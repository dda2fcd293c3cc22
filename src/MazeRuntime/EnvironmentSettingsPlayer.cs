/*
 * Plays timelines one after another, picking each at random and weighting the pick by each
 * timeline's probability. Each Update keeps driving the active EnvironmentTimelinePlayer until it
 * reports IsDone, then rewinds a newly picked one. The timeline player returns true on frames
 * where it queued a theme, and this class counts those. The timeline players and their theme
 * records share the settings' Layer, and the records receive this player as their owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MazeRuntime
{
    /// <summary>
    /// Environment settings player that plays-back a serie of timelines.
    /// Timelines are played randomly w.r.t. the specified probability.
    /// </summary>
    public class EnvironmentSettingsPlayer
    {
        List<EnvironmentTimelinePlayer>             timelinePlayers = null;
        EnvironmentTimelinePlayer                   activeTimelinePlayer = null;

        EnvironmentSettings                         environmentSettings = null;
        /// <summary>
        /// The default of -1 is used when no override is passed.
        /// </summary>
        float                                       firstThemeFadeInOverrideTime = -1;          // in seconds
        int                                         numQueuedThemes = 0;

        /// <summary>
        /// Builds one timeline player per timeline in the settings; none is active until the first
        /// Update picks one.
        /// </summary>
        public EnvironmentSettingsPlayer(EnvironmentSettings environmentSettings, float firstThemeFadeInOverrideTime=-1)
        {
            this.environmentSettings = environmentSettings;
            this.firstThemeFadeInOverrideTime = firstThemeFadeInOverrideTime;

            timelinePlayers = new List<EnvironmentTimelinePlayer>();
            for (int i = 0; i < environmentSettings.Timelines.Length; i++)
            {
                AddTimelinePlayer(environmentSettings.Timelines[i]);
            }
        }

        public void AddTimelinePlayer(EnvironmentSettings.EnvironmentTimelineSettings timelineSettings)
        {
            timelinePlayers.Add(new EnvironmentTimelinePlayer(this, timelineSettings, Layer));
        }
   
        /// <summary>
        /// Also zeroes each timeline's play count, so timelines capped by MaxOccurrences can be
        /// picked again.
        /// </summary>
        public void Rewind()
        {
            activeTimelinePlayer = null;
            numQueuedThemes = 0;

            for (int i = 0; i < timelinePlayers.Count; i++)
            {
                EnvironmentTimelinePlayer timelinePlayer = timelinePlayers[i];
                timelinePlayer.Rewind();
                timelinePlayer.ResetNumTimesPlayed();
            }
        }

        /// <summary>
        /// Does nothing when no timeline has been picked yet.
        /// </summary>
        public void RequeueLastRecord(float overrideFadeInTime)
        {
            if (activeTimelinePlayer != null)
            {
                activeTimelinePlayer.RequeueLastRecord(overrideFadeInTime);
            }
        }

        public void Update(bool progressTime)
        {
            // Queue new themes, if required
            if (activeTimelinePlayer == null || activeTimelinePlayer.IsDone)
            {
                // Pick a new timeline
                activeTimelinePlayer = PickNewTimeline();
                if (activeTimelinePlayer != null)
                {
                    // Rewinding is what resets the theme records and computes the timeline's total
                    // duration, so a freshly picked timeline must be rewound before its first
                    // Update.
                    activeTimelinePlayer.Rewind();
                }
                else if( UnityEngine.Random.Range(0, 700) == 0 )
                {
                    // Random.Range(0, 700) hits 0 about once in 700 calls, so while nothing can
                    // play the warning appears roughly once per 700 frames rather than every
                    // frame.
                    Debug.LogWarning("Cannot playback a timeline.\n\tMax play times = 0 (-1 is infinite) OR total probability 0 while more than 1 timeline found.\n\tTotal probability must be positive.");
                }
            }

            // Udpate active timeline
            if (activeTimelinePlayer != null)
            {
                bool queued = activeTimelinePlayer.Update(progressTime);
                // Counts only the frames on which the active timeline reported a newly queued
                // theme.
                if (queued)
                    numQueuedThemes++;
            }
        }

        private EnvironmentTimelinePlayer PickNewTimeline()
        {
            if (timelinePlayers.Count == 0)
            {
                return null;
            }

            if (timelinePlayers.Count == 1)
            {
                // With a single timeline its Probability is ignored. Only the occurrence cap
                // decides, and a negative cap means unlimited.
                int maxOccurrences = timelinePlayers[0].TimelineSettings.MaxOccurrences;
                return (maxOccurrences < 0 || maxOccurrences > timelinePlayers[0].TimesPlayed) ? timelinePlayers[0] : null;
            }

            int totalProb = ComputeTotalProbability();
            // Example: playable probabilities 3 and 1 give a totalProb of 4. A rand of 1 to 3
            // falls in the first range [1,3], and a rand of 4 falls in the second range [4,4].
            // Unplayable timelines are left out of both the total and the loop, so the ranges stay
            // contiguous.
            int rand = UnityEngine.Random.Range(1, totalProb+1);
            int min = 1;
            int max = 0;

            for (int i = 0; i < timelinePlayers.Count; i++)
            {
                EnvironmentTimelinePlayer timelinePlayer = timelinePlayers[i];
                if (!timelinePlayer.CanPlay())
                    continue;

                int prob = timelinePlayer.TimelineSettings.Probability;

                max += prob;

                if (rand >= min && rand <= max)
                {
                    return timelinePlayer;
                }

                min += prob;
            }

            // Reached when no timeline can play, because then no range covers rand.
            return null;
        }

        private int ComputeTotalProbability()
        {
            int totalProb = 0;

            for (int i = 0; i < timelinePlayers.Count; i++)
            {
                if (timelinePlayers[i].CanPlay())
                {
                    // Adds only playable timelines, which matches the ranges the picking loop
                    // builds.
                    totalProb += timelinePlayers[i].TimelineSettings.Probability;
                }
            }

            return totalProb;
        }

        public int   NumQueuedThemes            { get { return numQueuedThemes; } }
        public float FirstThemeOverrideTime     { get { return firstThemeFadeInOverrideTime; } }
        public int   Layer                      { get { return environmentSettings.Layer; } }

        public EnvironmentSettings EnviSettings { get { return environmentSettings; } }
    }

}   // namespace
