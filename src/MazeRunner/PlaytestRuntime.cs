/*
 * Runs an in-game playtest of a single hazard in one of three modes. Awake fetches the game and
 * player services, spawns the HUD, activates the wall-run, double-jump and sprint boosts, and can
 * start looping play at once. OnGUI shows a start menu until the game runs, and after that shows
 * mode, speed and stop controls. StartGame wraps the hazard in a fresh handle, builds an ending or
 * endless level, and sets it as the stage selector's override. Each frame, Update respawns a
 * missing player and then, depending on the mode, ends the test or moves to the next spawn point.
 */
using UnityEngine;
using MazeEngine;
using Libs.Analytics;
using Player;
using Sticky.Utils.Services;
using Boosts;
using Sticky.Utils;
using SLinq;
using MazeRunner;
using System;
using MazeRuntime;

namespace MazeRunner {
    public class PlaytestRuntime : MonoBehaviour {

        private enum PlaytestType {
            Single,
            Looping,
            Validate
        }

        [SerializeField]
        private bool quickPlay;
        [SerializeField]
        private MazeEngine.Hazard hazard;

        private GameService game;
        private ILevel currentLevel;
        private PlayerService player;
        private PlaytestType playtestType;
        /// <summary>
        /// Holds the speed chosen in the playing GUI. Update writes it back after each respawn, so
        /// the chosen speed survives respawning.
        /// </summary>
        private float? overrideSpeed;
        /// <summary>
        /// In Validate mode, these are the hazard segment's children, each tested as a spawn point
        /// in turn, with currentSpawnPoint as the index into them.
        /// </summary>
        private SerializedSegmentData[] spawnPointsToCheck;
        private int currentSpawnPoint;

        /// <summary>
        /// The end counts as reached when there is no current path, or when the current path has no
        /// connected segment and its time is past 0.95. Without a maze view it counts as not
        /// reached. For example, a time of 0.96 on a path with no connected segment returns true.
        /// </summary>
        private bool EndReached {
            get {
                if (player.PlayerMazeView == null) {
                    return false;
                }

                if (player.PlayerMazeView.CurrentPath == null) {
                    return true;
                }
                return player.PlayerMazeView.CurrentPath.connectedSegment == null && player.PlayerMazeView.CurrentPathTime > 0.95f;
            }
        }

        protected void Awake() {
            ServiceLocator.Instance.Get<AssignDefaultWalletContentService>();
            game = ServiceLocator.Instance.Get<GameService>();
            player = ServiceLocator.Instance.Get<PlayerService>();

            Instantiate(Resources.Load<GameObject>("HUD"));

            ServiceLocator.Instance.Get<BoostControllerService>().ActivateBoost<WallRunBoost>();
            ServiceLocator.Instance.Get<BoostControllerService>().ActivateBoost<DoubleJumpBoost>();

            ServiceLocator.Instance.Get<SprintAbility>().ForceValid = true;
            ServiceLocator.Instance.Get<SprintAbility>().OverrideRechargeSpeed = 0.2f;
            ServiceLocator.Instance.Get<BoostControllerService>().ActivateBoost<SprintAbility>();

            ServiceLocator.Instance.Get<SwipeManager>().Start();

            if (quickPlay) {
                StartGame(PlaytestType.Looping);
            }
        }

        /// <summary>
        /// Nothing happens while the game is stopped or loading.
        /// </summary>
        protected void Update() {
            if (!game.IsRunning || game.IsLoading) {
                return;
            }

            if (!player.IsSpawned) {
                game.Respawn(allowCharacterSwitch: true);
                // Respawning can give a new configuration, so the stored override is applied again
                // here.
                player.PlayerConfiguration.OverrideSpeed = overrideSpeed;
            }

            // Looping mode has no case, so it keeps running until Stop is pressed.
            switch (playtestType) {
                case PlaytestType.Single:
                    if (EndReached) {
                        EndTesting();
                    }
                    break;
                case PlaytestType.Validate:
                    if (EndReached) {
                        game.Stop();
                        // With 3 spawn points, the index goes 1, then 2, then 3. At 3 it equals
                        // the length, so validation finishes.
                        ++currentSpawnPoint;

                        if (currentSpawnPoint < spawnPointsToCheck.Length) {
                            ServiceLocator.Instance.Get<StageSelectorService>().OverrideLevel = currentLevel;

                            //As we always respawn the player on every stage being selected (as it is TestingMode), we need to shuffle the points here.
                            game.GetOverrideSpawnSegment -= GetSpawnSegment;
                            // Removing the handler before adding it keeps exactly one subscription
                            // across repeated restarts. The handler reads currentSpawnPoint when
                            // the spawn happens, so it resolves the point just moved to.
                            game.GetOverrideSpawnSegment += GetSpawnSegment;

                            game.Start();
                            game.EnableInteraction();
                        } else {
                            MarkValid();
                            EndTesting();
                        }
                    }
                    break;
            }
        }

        protected void OnGUI() {
            if (game == null || !game.IsRunning) {
                DrawStartGameGUI();
            } else {
                DrawPlayingGUI();
            }
        }

        public void Initialize(Hazard hazard, bool quickPlay) {
            this.quickPlay = quickPlay;
            this.hazard = hazard;
        }

        /// <summary>
        /// Maps the current serialized spawn point to the live segment found in the maze.
        /// </summary>
        private Segment GetSpawnSegment() {
            return game.mazeCreator.FindSegment(spawnPointsToCheck[currentSpawnPoint]);
        }

        private void DrawPlayingGUI() {
            GUILayout.Label("Playtesting: " + playtestType.ToString());

            if (playtestType == PlaytestType.Validate) {
                // The index is shown counting from 1, so the first point reads "1 / n".
                GUILayout.Label(string.Format("Spawnpoint {0} / {1}", currentSpawnPoint + 1, spawnPointsToCheck.Length));
            }

            if (GUILayout.Button("Stop")) {
                EndTesting();
            }

            if (player.IsSpawned) {
                DebugMenuRunnerGUIAction.DrawSpeedControls(player.PlayerConfiguration, GUI.skin.label, GUI.skin.button, 200f, 25f);
                // Copies back whatever the speed controls set, so Update can reapply it after a
                // respawn.
                overrideSpeed = player.PlayerConfiguration.OverrideSpeed;
            }
        }

        private void DrawStartGameGUI() {
            // Draws a 250 by 250 box centred on the screen.
            var rect = new Rect(0, 0, 250, 250).SetCenter(new Vector2(Screen.width * 0.5f, Screen.height * 0.5f));
            GUILayout.BeginArea(rect, GUI.skin.box);

            GUILayout.Label("Testing");
            if (GUILayout.Button("Playtest single")) {
                StartGame(PlaytestType.Single);
            }
            if (GUILayout.Button("Playtest looping")) {
                StartGame(PlaytestType.Looping);
            }

            GUILayout.Label("Validating");
            if (GUILayout.Button("Validate hazard")) {
                StartGame(PlaytestType.Validate);
            }

            GUILayout.EndArea();
        }

        /// <summary>
        /// Single and Validate each build an ending level from the hazard, while Looping, the
        /// default, builds an endless level. Only Validate collects spawn points and resets the
        /// index to 0.
        /// </summary>
        private void StartGame(PlaytestType type) {
            ILevel level = null;
            switch (type) {
                case PlaytestType.Single:
                    level = EndingLevel.Create(EndingLevel.LevelType.NORMAL, CreateHandle(hazard));
                    break;
                case PlaytestType.Validate:
                    spawnPointsToCheck = HazardUtils.GetChildren(hazard.SerializedSegment).ToArray();
                    currentSpawnPoint = 0;

                    level = EndingLevel.Create(EndingLevel.LevelType.NORMAL, CreateHandle(hazard));
                    break;
                default:
                    level = EndlessLevel.Create(CreateHandle(hazard));
                    break;
            }
            playtestType = type;
            StartGame(level);
        }

        private void StartGame(ILevel level) {
            // The level is kept so Validate mode can give the same level to the stage selector for
            // every later spawn point.
            currentLevel = level;

            ServiceLocator.Instance.Get<StageSelectorService>().OverrideLevel = level;

            game.Start();
            game.EnableInteraction();
        }

        private void MarkValid() {

        }

        private void EndTesting() {

        }

        private HazardHandle CreateHandle(Hazard hazard) {
            // Each call creates a new HazardHandle instance and fills it from the hazard's stats.
            HazardHandle handle = ScriptableObject.CreateInstance<HazardHandle>();
            handle.UpdateHazardHandleStats(hazard);
            return handle;
        }

    }
}
