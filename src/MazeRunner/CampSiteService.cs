/*
 * Runnable service that spawns the camp prefab for the current chapter and stage when started and
 * destroys it when stopped. While running, it places characters again whenever the party changes
 * and forwards subscene changes to the camp's camera. The flow layer stack should be registered
 * before Start, because spawning hands it to every child component that implements the layer stack
 * interface.
 */
using System;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using UnityEngine;
using Object = UnityEngine.Object;

namespace MazeRunner
{
public class CampSiteService : BasicRunnableService, ILayerStackInteractor
{
    /// <summary>
    /// Backing field for CurrentCampSiteSubscene; writing it directly skips the camera move that
    /// the property performs.
    /// </summary>
    public CampSite.Subscene currentCampSiteSubscene;

    private PartyService party;
    private CampSiteLibrary graphics;
    private ChapterService chapters;
    private StageService stages;
    private FlowLayerStack flowLayerStack;

    public CampSiteService(CampSiteLibrary graphics, ChapterService chapters, StageService stages, PartyService party)
    {
        this.graphics = graphics;
        this.chapters = chapters;
        this.stages = stages;
        this.party = party;
    }

    public void RegisterFlowLayerStack(FlowLayerStack flowLayerStack)
    {
        this.flowLayerStack = flowLayerStack;
    }

    public CampSite CurrentCampSite { get; private set; }

    public CampSite.Subscene CurrentCampSiteSubscene
    { 
        get { return currentCampSiteSubscene; }
        
        // The subscene is remembered even when no camp exists, and SpawnCampSite focuses on it
        // once a camp is spawned.
        set {
            currentCampSiteSubscene = value;
            if (CurrentCampSite != null)
            {
                CurrentCampSite.FocusOnLocation(value);
            }
        }
    }

    public override void Start()
    {
        base.Start();

        party.PartyChangedEvent += OnPartyChangedEvent;
        SpawnCampSite();
    }

    public override void Stop()
    {
        base.Stop();

        party.PartyChangedEvent -= OnPartyChangedEvent;
        RemoveCampSite();
    }

    private void SpawnCampSite()
    {
        int chapterIndex = chapters.CurrentChapter.ChapterIndex;
        int stageIndex = stages.CurrentStage.StageIndex;

        CurrentCampSite = graphics.InstantiateCampSiteGraphic(chapterIndex,stageIndex);

        // This overload finds only active components, so inactive children are not given the layer
        // stack.
        foreach (var  mb in CurrentCampSite.GetComponentsInChildren<MonoBehaviour>())
        {
            if (mb is ILayerStackInteractor)
            {
                (mb as ILayerStackInteractor).RegisterFlowLayerStack(flowLayerStack);
            }
        }

        SpawnCharacters();

        CurrentCampSite.FocusOnLocation(CurrentCampSiteSubscene);
    }
    
    private void SpawnCharacters()
    {
        // The party service itself is enumerated as the sequence of characters to place.
        CurrentCampSite.PlaceCharacters(party);
    }

    private void RemoveCampSite()
    {
        if (CurrentCampSite != null)
        {
            UnityEngine.Object.Destroy(CurrentCampSite.gameObject);
            CurrentCampSite = null;
        }
    }

    private void OnPartyChangedEvent()
    {
        SpawnCharacters();
    }
}
}
