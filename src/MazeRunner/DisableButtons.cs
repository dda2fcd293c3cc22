/*
 * Makes a set of buttons non-interactive when one of the listed cutscenes starts. If onDeath is
 * set, it also does this when the runner dies and makes them interactive again when the runner
 * spawns. Subscriptions are made in Awake and removed in OnDestroy, so they last for the
 * component's whole lifetime whatever its enabled state.
 */
using MazeMovement;
using Sticky.Utils;
using Sticky.Utils.Services;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MazeRunner
{
  public class DisableButtons : MonoBehaviour
  {
    [SerializeField]
    private bool onDeath;
    [SerializeField]
    private CutsceneSequence[] cutscenes;
    [SerializeField]
    private StickyButton[] buttonElements;

    private List<StickyButton> buttons;

    protected void Awake() 
    {
      // Null entries from the inspector array are dropped here; SetButtonInteraction still checks
      // each entry, because a button can be destroyed later.
      buttons = new System.Collections.Generic.List<StickyButton>();
      foreach( StickyButton stickyButton in buttonElements )
      {
        if( stickyButton != null )
        {
          buttons.Add( stickyButton );
        }
      }

      if( onDeath ) 
      {
        ServiceLocator.Instance.Get<GlobalEvents>().Subscribe<RunnerSpawnedEvent>( OnRunnerSpawned, false );
        ServiceLocator.Instance.Get<GlobalEvents>().Subscribe<RunnerDiedEvent>( OnRunnerDied, false );
      }

      ServiceLocator.Instance.Get<GlobalEvents>().Subscribe<CutsceneEvent>( OnCutsceneEvent, false );
    }

    protected void OnDestroy()
    {
      // Matches the conditional subscription made in Awake.
      if( onDeath )
      {
        ServiceLocator.Instance.Get<GlobalEvents>().Unsubscribe<RunnerSpawnedEvent>( OnRunnerSpawned );
        ServiceLocator.Instance.Get<GlobalEvents>().Unsubscribe<RunnerDiedEvent>( OnRunnerDied );
      }

      ServiceLocator.Instance.Get<GlobalEvents>().Unsubscribe<CutsceneEvent>( OnCutsceneEvent );
    }

    private void OnRunnerSpawned( RunnerSpawnedEvent evt ) 
    {
      SetButtonInteraction( true );
    }

    private void OnRunnerDied( RunnerDiedEvent evt ) 
    {
      SetButtonInteraction( false );
    }

    private void OnCutsceneEvent( CutsceneEvent evt ) 
    {
      // Only start events count; a cutscene ending does not turn the buttons back on.
      if( evt.IsStarted && cutscenes.Contains( evt.Cutscene ) ) 
      {
        SetButtonInteraction( false );
      }
    }

    private void SetButtonInteraction( bool interactive ) 
    {
      for( int i = 0; i < buttons.Count; i++ ) 
      {
        if( buttons[ i ] != null ) 
        {
          buttons[ i ].SetInteractive( interactive );
        }
      }
    }
  }
} // namespace MazeRunner
