/*
 * Loads a leaderboard's scores from the game's web service one page at a time and tracks the
 * paging state. The constructor starts the first download at once. DownloadPage builds the offset
 * and count from the page number and issues an asynchronous GET, whose result arrives in
 * ReceivedData. Page moves made while a request is in flight only mark the board dirty, and
 * ReceivedData then starts one fresh download for the latest page instead of raising LoadedEvent.
 * Both events start with empty handlers, so they can be invoked without null checks.
 */
using P31RestKit;
using Sticky;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sticky.GameServices
{
    public class Leaderboard
    {
        public event Action LoadedEvent = () => { };
        public event Action ErrorEvent = () => { };

        public string AppId { get; private set; }
        public string Id { get; private set; }
        public Status CurrentStatus { get; private set; }
        public Web.ResponseCode ResponseCode { get; private set; }
        /// <summary>
        /// Public and mutable. A change takes effect on the next download.
        /// </summary>
        public int EntriesPerPage;

        public LeaderboardPage CurrentPage { get; private set; }
        public int CurrentPageNumber { get; private set; }
        public int TotalEntries { get; private set; }
        public int TotalPages { get; private set; }
        /// <summary>
        /// Page numbers are 1-based and are compared with TotalPages from the last successful
        /// response.
        /// </summary>
        public bool HasNextPage { get { return CurrentPageNumber < TotalPages; } }
        public bool HasPrevPage { get { return CurrentPageNumber > 1; } }

        private Dictionary<string, object> loadParameters = new Dictionary<string, object>();
        /// <summary>
        /// Set when a page change arrives while a download is in progress.
        /// </summary>
        private bool dirty = false;
        /// <summary>
        /// When set, this is used as the request offset for every page in place of the computed
        /// one.
        /// </summary>
        private int? forcedOffset;

        public Leaderboard(string appId, string leaderboardId, int entriesPerPage, int? forcedOffset = null)
        {
            AppId = appId;
            Id = leaderboardId;
            EntriesPerPage = entriesPerPage;
            CurrentPageNumber = 1;
            this.forcedOffset = forcedOffset;

            DownloadPage();
        }

        public void DownloadPage()
        {
            CurrentStatus = Status.Loading;
            // The previous page is dropped here, so CurrentPage stays null until a successful
            // response arrives and remains null after an error.
            CurrentPage = null;
            GC.Collect();

            // Example: page 3 with 10 entries per page gives offset (3 - 1) * 10 = 20.
            int pageOffset = forcedOffset.HasValue ? forcedOffset.Value : (CurrentPageNumber - 1) * EntriesPerPage;

            loadParameters["offset"] = pageOffset.ToString();
            loadParameters["count"] = EntriesPerPage.ToString();

            Web.Invoke<LeaderboardData>(
                "apps/" + AppId + "/leaderboards/" + Id + "/scores", 
                loadParameters, 
                ReceivedData, 
                Web.RequestMethod.GET,
                null);
        }

        private void ReceivedData(Web.ResponseCode responseCode, LeaderboardData data)
        {
            if (responseCode == Web.ResponseCode.OK)
            {
                CurrentPage = new LeaderboardPage(data.Scores);
                TotalEntries = data.CollectionInfo == null ? 0 : data.CollectionInfo.Total;
                // Example: 25 entries at 10 per page gives ceil(2.5) = 3 pages. With no collection
                // info the board reports 0 entries and 1 page.
                TotalPages = data.CollectionInfo == null ? 1 : Mathf.CeilToInt((float)TotalEntries / (float)EntriesPerPage);
                CurrentStatus = Leaderboard.Status.Ready;
            }
            else
            {
                SetError(responseCode);
            }

            // A stale result still updates the fields and, on failure, raises ErrorEvent.
            // LoadedEvent fires only for the response to the newest request.
            if (dirty)
            {
                dirty = false;
                DownloadPage();
            }
            else
            {
                LoadedEvent.Invoke();
            }
        }

        public void ResetPageNumber()
        {
            CurrentPageNumber = 1;
            TryDownload();
        }

        /// <summary>
        /// On the last page the number stays the same, but the current page is still requested
        /// again.
        /// </summary>
        public void NextPage()
        {
            if (HasNextPage)
            {
                CurrentPageNumber++;
            }

            TryDownload();
        }

        public void PreviousPage()
        {
            if (HasPrevPage)
            {
                CurrentPageNumber--;
            }

            TryDownload();
        }

        /// <summary>
        /// Only one request is outstanding at a time, so repeated moves during loading collapse
        /// into a single later download.
        /// </summary>
        private void TryDownload()
        {
            if (CurrentStatus != Status.Loading)
            {
                DownloadPage();
            }
            else
            {
                dirty = true;
            }
        }

        private void SetError(Web.ResponseCode response)
        {
            CurrentStatus = Status.Error;
            ResponseCode = response;
            ErrorEvent();
        }

        public enum Status
        {
            Loading,
            Ready,
            Error,
        }
    }
}
