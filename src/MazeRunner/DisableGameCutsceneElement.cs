/*
 * Switches off one part of the game (the runner, its graphics, the maze or character switching) at
 * startTime. It switches that part back on at endTime, or in Dispose if the cutscene ends first.
 * Start resets the flags and fetches the player and game services from the global locator, so it
 * must run before Update. The triggered flag makes Disable happen once per run, and the disabled
 * flag limits Enable to calls that follow a Disable.
 */
using System;
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Services;

namespace MazeRunner
{
    [Serializable]
    public class DisableGameCutsceneElement : IDisposable, ICutsceneElement
    {
        public enum Type
        {
            DisableRunner = 000,
            DisableRunnerGraphics = 001,

            DisableMaze = 10,

            DisableCharacterSwitching = 20,
        }

        [SerializeField] 
        private float startTime;
        /// <summary>
        /// Zero or below means the element never re-enables on its own, so the effect lasts until
        /// Dispose.
        /// </summary>
        [SerializeField] 
        private float endTime = -1;
        [SerializeField] 
        private Type type;

        public float EndTime
        {
            get
            {
                // With no positive endTime the element is finished once it fires; for example,
                // startTime 2 and endTime -1 give an EndTime of 2.
                if (endTime <= 0)
                {
                    return startTime;
                }
                
                return endTime;
            }
        }

        private bool triggered;
        private bool disabled;

        private Player.PlayerService playerService;
        private GameService          gameService;
        
        public void Start()
        {
            triggered = false;
            disabled = false;
            
            playerService = ServiceLocator.Instance.Get<Player.PlayerService>();
            gameService = ServiceLocator.Instance.Get<GameService>();
        }

        public void Update(IEventDispatcher eventChannel, Transform cutsceneHolder, float time)
        {
            if(!triggered && time >= startTime)
            {
                Disable();
                triggered = true;
            }
            else if (disabled && endTime > 0 && time >= endTime)
            {
                Enable();
            }
        }

        public void Dispose()
        {
            // Restores whatever this element still has switched off when the cutscene is torn down
            // before endTime.
            if (disabled)
            {
                Enable();
            }
            
            triggered = false;
            disabled = false;
        }

        private void Disable()
        {
            disabled = true;
            
            switch (type)
            {
                case Type.DisableRunner:
                    // With no spawned player nothing is changed, but disabled is still set, so
                    // Enable will run later and perform the same check.
                    if (playerService.IsSpawned)
                    {
                        playerService.DisablePlayer();
                    }
                    break;
                case Type.DisableRunnerGraphics:
                    if (playerService.IsSpawned)
                    {
                        playerService.PlayerGraphics.DisableGraphics();
                    }
                    break;
                case Type.DisableMaze:
                    gameService.mazeCreator.DisableMaze();
                    break;
                case Type.DisableCharacterSwitching:
                    // The element passes itself as the key for the block, and Enable releases it
                    // with the same key.
                    playerService.BlockCharacterSwitching(this);
                    break;
            }
        }

        private void Enable()
        {
            disabled = false;
            
            switch (type)
            {
                case Type.DisableRunner:
                    if (playerService.IsSpawned)
                    {
                        playerService.EnablePlayer();
                    }
                    break;
                case Type.DisableRunnerGraphics:
                    if (playerService.IsSpawned)
                    {
                        playerService.PlayerGraphics.EnableGraphics();
                    }
                    break;
                case Type.DisableMaze:
                    gameService.mazeCreator.EnableMaze();
                    break;
                case Type.DisableCharacterSwitching:
                    playerService.ReleaseCharacterSwitchingBlock(this);
                    break;
            }
        }
    }
}
