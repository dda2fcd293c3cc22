/*
 * Loads one leaderboard page and shows it in a score table. Load clears the table, stores the id,
 * shows the loading display and calls the overridable LoadLeaderboard. By default that creates a
 * Leaderboard of up to three entries and subscribes to its loaded and error events. On success the
 * listeners are dropped, the current page is rendered and LeaderboardLoadedEvent fires. On error
 * only LeaderboardErrorEvent fires, leaving the loading state shown.
 */
using System;
using UnityEngine;
using Sticky.Utils.Services;
using Sticky.GameServices;
using Sticky.Utils.Users;

namespace MazeRunner
{
    public class LeaderboardDisplay : MonoBehaviour
    {
        protected const int MAX_TABLE_LENGTH = 3;

        public string LeaderboardId { get; private set; }
        public Leaderboard LeaderboardData
        {
            get;
            private set;
        }

        public bool Loaded
        {
            get;
            protected set;
        }

        [SerializeField] protected GameObject loadingDisplay;
        [SerializeField] protected GameObject contentDisplay;

        [SerializeField] protected UIElement scoreTable;

        /// <summary>
        /// Starting from empty lambdas lets the handlers raise these events without a null check.
        /// </summary>
        public event Action<LeaderboardDisplay> LeaderboardLoadedEvent = a => { };
        public event Action<LeaderboardDisplay> LeaderboardErrorEvent = a => { };  

        public void Load(string leaderboardId)
        {
            Clear();

            LeaderboardId = leaderboardId;

            SetLoadingState(true);

            LoadLeaderboard();
        }

        public void Render()
        {
            Clear();

            // With no data the table stays cleared, but loading still ends below.
            if (LeaderboardData != null) {
                scoreTable.Get<UIElementLeaderboardTableSettings>().SetData(LeaderboardData.CurrentPage);
            }

            SetLoadingState(false);
        }

        protected void OnDestroy()
        {
            RemoveLoadingListeners();
        }

        protected virtual void LoadLeaderboard()
        {
            LoadScores();
        }

        protected void LoadScores(int? forcedOffset = null)
        {
            // Unsubscribes from the previous Leaderboard before replacing it, so a late result
            // from an earlier request cannot reach this display.
            RemoveLoadingListeners();

            LeaderboardData = new Leaderboard(Configuration.ApiAppId, LeaderboardId, MAX_TABLE_LENGTH, forcedOffset);

            AddLoadingListeners();
        }

        protected void Clear()
        {
            UIElementLeaderboardTableSettings leaderboard = 
                scoreTable.Get<UIElementLeaderboardTableSettings>();

            if (leaderboard != null) {
                leaderboard.Clear();
            }
        }

        protected void OnLeaderboardLoadedEvent()
        {
            // Unity's overloaded equality is true once the component is destroyed; returning here
            // keeps a late callback from touching destroyed UI.
            if (this == null) {
                return;
            }
            RemoveLoadingListeners();
            Render();
            LeaderboardLoadedEvent(this);
        }

        protected void OnLeaderboardErrorEvent()
        {
            RemoveLoadingListeners();
            LeaderboardErrorEvent(this);
        }

        protected void SetLoadingState(bool loading)
        {
            // Loaded is true exactly when the content display, not the loading display, is shown;
            // either display may be unassigned.
            Loaded = !loading;
            if (loadingDisplay != null) {
                loadingDisplay.SetActive(loading);
            }

            if (contentDisplay != null) {
                contentDisplay.SetActive(!loading);
            }

        }

        private void AddLoadingListeners()
        {
            LeaderboardData.LoadedEvent += OnLeaderboardLoadedEvent;
            LeaderboardData.ErrorEvent += OnLeaderboardErrorEvent;
        }

        private void RemoveLoadingListeners()
        {
            if (LeaderboardData != null) {
                LeaderboardData.LoadedEvent -= OnLeaderboardLoadedEvent;
                LeaderboardData.ErrorEvent -= OnLeaderboardErrorEvent;
            }
        }
    }
}
