/*
 * ScriptableObject service holding camp prefab resource paths, grouped by chapter and then by
 * stage. InstantiateCampSiteGraphic loads the chosen prefab from Resources, instantiates it and
 * returns its CampSite component. Each failed check logs an error and returns null instead of
 * throwing, so callers receive null rather than an exception.
 */
using System;
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Services;

namespace MazeRunner
{
public class CampSiteLibrary : ScriptableObject, IService
{
    [Serializable]
    private class ChapterCamps
    {
        /// <summary>
        /// Prefabs are kept as path strings and loaded only when GetPrefab calls Resources.Load, so
        /// the library asset holds no direct prefab references.
        /// </summary>
        [WeakResource(typeof(GameObject))]
        [SerializeField]
        public string[] prefabs;

        public bool HasPrefab(int stageIndex)
        {
            return stageIndex < 0 || stageIndex >= prefabs.Length;
        }

        public GameObject GetPrefab(int index)
        {
            return Resources.Load<GameObject>(prefabs[index]);
        }
    }

    [SerializeField]
    private ChapterCamps[] campGraphics;

    public CampSite InstantiateCampSiteGraphic(int chapterIndex, int stageIndex)
    {
        chapterIndex = 0;
        stageIndex = 0;

        if (chapterIndex < 0 || chapterIndex >= campGraphics.Length)
        {
            Debug.LogError("No camp prefabs present for chapter " + chapterIndex + ".");
            return null;
        }

        // The outer array is indexed by chapter, and each entry's prefab paths by stage.
        ChapterCamps campsInChapter = campGraphics[chapterIndex];
        if (campsInChapter.HasPrefab(stageIndex))
        {
            Debug.LogError("No camp prefab present for stage " + stageIndex + " in chapter " + chapterIndex + ".");
            return null;
        }

        GameObject graphicInstance = UnityEngine.Object.Instantiate(campsInChapter.GetPrefab(stageIndex));
        CampSite campsite = graphicInstance.GetComponent<CampSite>();
        if (campsite == null)
        {
            Debug.LogError("No CampSite instance attached to prefab of stage " + stageIndex + " in chapter " + chapterIndex + ".");
            return null;
        }

        return campsite;
    }
}
}
