/*
 * Lets each entry of the serialized array preview an environment from the Inspector. Each entry
 * gets its own EnvironmentSettingsPlayer, which is rebuilt when the assigned settings change or
 * restart is ticked, and is then updated every frame.
 */
using UnityEngine;
using MazeRuntime;

public class DebugStartEnvironmentSystem : MonoBehaviour
{
    [System.Serializable]
    public class EnvironmentSettingsDebugPlay
    {
        public EnvironmentSettings                  environmentSettings;
        public bool                                 pause;
        public bool                                 restart;
        internal EnvironmentSettingsService         enviSettingsService = null;
        internal EnvironmentSettings                prevEnvironmentSettings = null;
        internal EnvironmentSettingsPlayer          enviPlayer = null;
        internal bool                               prevEnable = false;
    }

    [SerializeField]
    EnvironmentSettingsDebugPlay[]                  playArray = null;


    /// _____________________________________________________________________
    /// Standard Unity methods:
    /// _____________________________________________________________________
    protected void Update()
    {
        if (playArray == null)
            return;

        for (int i=0; i<playArray.Length; i++)
        {
            EnvironmentSettingsDebugPlay debugPlay = playArray[i];
            if (debugPlay == null)
                continue;
            
            // Comparing against the settings seen on the last frame means swapping the asset in
            // the Inspector rebuilds the player. Ticking restart forces a rebuild with the same
            // asset.
            if (debugPlay.prevEnvironmentSettings != debugPlay.environmentSettings || debugPlay.restart == true)
            {
                if (debugPlay.environmentSettings != null)
                {
                    // Passes 0 as the first theme's fade-in override; the constructor's default
                    // for that parameter is -1.
                    debugPlay.enviPlayer = new EnvironmentSettingsPlayer(debugPlay.environmentSettings, 0f);
                }
                else
                {
                    debugPlay.enviPlayer = null;
                }
                // Clearing restart makes the Inspector toggle a one-shot trigger. If it stayed
                // set, the player would be rebuilt on every frame.
                debugPlay.restart = false;

                debugPlay.prevEnvironmentSettings = debugPlay.environmentSettings;
            }

            if (debugPlay.enviPlayer != null)
            {
                // While paused, the player still updates, but its active timeline's elapsed time
                // stops advancing.
                debugPlay.enviPlayer.Update(!debugPlay.pause);
            }
        }
    }
}
