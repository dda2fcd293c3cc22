/*
 * Runs one timeline by advancing an elapsed time and finding the theme record whose span contains
 * it. The records are laid end to end in list order, each span as long as the record's Duration.
 * The first frame a record's span is reached, that record is queued, and Update reports this to
 * the owning EnvironmentSettingsPlayer. Rewind must run before playing, because it resets the
 * records and computes the total duration that decides when the timeline is done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MazeRuntime
{
    /// <summary>
    /// Represents a timeline runs itself over time.
    /// The timeline has a set of theme records, which represent when a theme fades-in.
    /// When it is time to fade-in a theme, the timeline player ask to environement settings player to queue a new theme,
    /// and pass the fade-in transition time.
    /// </summary>
    public class EnvironmentTimelinePlayer
    {
        private bool                                            done = false;
        private int                                             timesPlayed = 0;
        private float                                           totalTime = 0;
        /// <summary>
        /// Seconds since the last Rewind, advanced only when Update is told to progress time.
        /// </summary>
        private float                                           elapsedTime = 0;
        private int                                             layer = 0;
        private bool                                            nextThemeIsFirst = false;

        List<EnvironmentThemeRecord>                            themeRecords = null;
        EnvironmentSettings.EnvironmentTimelineSettings         timelineSettings = null;
        EnvironmentSettingsPlayer                               enviSettingsPlayer = null;

        public EnvironmentTimelinePlayer(EnvironmentSettingsPlayer enviSettingsPlayer, EnvironmentSettings.EnvironmentTimelineSettings timelineSettings, int layer)
        {
            this.enviSettingsPlayer = enviSettingsPlayer;
            this.timelineSettings   = timelineSettings;
            this.layer              = layer;

            themeRecords = new List<EnvironmentThemeRecord>();
            for (int i = 0; i < timelineSettings.Timeline.Themes.Length; i++)
            {
                AddEnvironmentThemeRecord(timelineSettings.Timeline.Themes[i]);
            }
        }

        public void AddEnvironmentThemeRecord(EnvironmentTimeline.ThemeSettings themeSettings)
        {
            themeRecords.Add(new EnvironmentThemeRecord(enviSettingsPlayer, themeSettings, layer));
        }

        /// <summary>
        /// Rewind leaves the play count alone and only this method clears it, so MaxOccurrences
        /// limits plays across rewinds.
        /// </summary>
        public void ResetNumTimesPlayed()
        {
            timesPlayed = 0;
        }

        public void Rewind()
        {
            done        = false;
            elapsedTime = 0;
            totalTime   = 0;

            for (int i = 0; i < themeRecords.Count; i++)
            {
                EnvironmentThemeRecord record = themeRecords[i];
                record.Reset();

                // The total is the sum of all record durations, and Update marks the timeline done
                // once elapsed time reaches it.
                totalTime += record.Duration;
            }
        }

        /// <summary>
        /// Queues again the record that covers the current elapsed time, whether or not it was
        /// queued before, and passes it the caller's fade-in time.
        /// </summary>
        public void RequeueLastRecord(float overrideFadeInTime)
        {
            EnvironmentThemeRecord record = GetRecordToQueue(elapsedTime);
            record.Queue(overrideFadeInTime);
        }

        public bool Update(bool progressTime)
        {
            if (progressTime)
            {
                elapsedTime += Time.deltaTime;
            }

            bool queuedTheme = ProceedTimeline(elapsedTime);

            // The done flag makes timesPlayed rise once per playthrough, even though Update keeps
            // being called after the end.
            if (elapsedTime >= totalTime && !done)
            {
                done = true;
                timesPlayed ++;
            }

            // A theme queued on the same frame the timeline finishes is not reported to the
            // caller.
            if (done)
                return false;

            return queuedTheme;
        }

        private bool ProceedTimeline(float atTime)
        {
            EnvironmentThemeRecord record = GetRecordToQueue(atTime);

            if (!record.IsQueuedOnce)
            {
                // Passes -1 as the fade-in time, whereas RequeueLastRecord passes its caller's
                // value.
                record.Queue(-1);
                return true;
            }

            return false;
        }

        
        // Return last theme to be played when atTime exceeded or equals its theme start.
        private EnvironmentThemeRecord GetRecordToQueue(float atTime)
        {
            float minRange = 0.0f;
            float maxRange = 0.0f;
            for (int i = 0; i < themeRecords.Count; i++)
            {
                EnvironmentThemeRecord themeRecord = themeRecords[i];
                maxRange += themeRecord.Duration;
                // Example: durations 2 and 3 give spans [0,2) and [2,5), so an atTime of 2.5
                // returns the second record.
                if (atTime >= minRange && atTime < maxRange)
                {
                    return themeRecord;
                }

                minRange = maxRange;
            }

            // At or past the total duration the last record is returned. The list must hold at
            // least one record.
            return themeRecords[themeRecords.Count-1];
        }



        public bool CanPlay()
        {
            // Example: a MaxOccurrences of 2 allows play while timesPlayed is 0 or 1. A negative
            // cap never blocks play, and a probability of zero or less always does.
            return (timelineSettings.Probability > 0 && (timelineSettings.MaxOccurrences < 0 || timelineSettings.MaxOccurrences > timesPlayed));
        }


        public bool  IsDone                                         { get { return done; } }
        public float ElapsedTime                                    { get { return elapsedTime; } }
        public int   TimesPlayed                                    { get { return timesPlayed; } }
        public EnvironmentSettings.EnvironmentTimelineSettings TimelineSettings { get { return timelineSettings; } }
        public int   Layer                                          { get { return layer; } }
    }
}   // namespace
