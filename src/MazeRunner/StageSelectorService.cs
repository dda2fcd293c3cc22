/*
 * Chooses the level for a play-through and attaches its per-level save data. An override level,
 * when set, is used once and then cleared. Otherwise the database supplies the level for the
 * current chapter and stage indexes. Each level's saved data lives in the packet under the level's
 * identifier and is created empty on first use.
 */
using System;
using UnityEngine;
using Sticky.Utils.Data;
using Sticky.Utils;
using Sticky.Utils.Services;
using MazeEngine;

namespace MazeRunner
{
    /// <summary>
    ///  A service to determine the stage and difficulty
    /// for a play through.
    /// </summary>
    public class StageSelectorService : IService
    {
        private ChapterDatabase database;
        private ChapterService chapterService;
        private StageService stageService;

        private DataPacket data;

        public StageSelectorService(ChapterDatabase database, DataPacket data,
            ChapterService chapterService, StageService stageService)
        {
            if (database == null)
                throw new ArgumentNullException("database");

            this.chapterService = chapterService;
            this.stageService = stageService;

            this.database = database;
            this.data = data;
        }

        public ILevel OverrideLevel { get; set; }

        public ILevel GetSelectedLevel()
        {
            ILevel level = OverrideLevel == null ?
                database.GetLevel (chapterService.CurrentChapter.ChapterIndex, stageService.CurrentStage.StageIndex) : OverrideLevel;
            // Cleared before the save data is loaded, so a one-off override never carries into
            // later calls, even if loading throws.
            OverrideLevel = null;
            IDataContainer instanceData = data.GetDataContainer(level.Identifier);
            if (instanceData == null)
            {
                instanceData = new DataContainer();
                data.Set(level.Identifier, instanceData as DataContainer);
            }
            level.LoadSaveData(instanceData);
            return level;
        }
    }
}
