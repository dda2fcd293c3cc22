/*
 * Tracks whether the service is running. Start sets the flag, Stop clears it and IsRunning reports
 * it; neither call does anything else.
 */
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.UI;

namespace MazeRunner
{
    public class CharacterSelectService : IRunnableService
    {
        private bool running = false;

        private GameObject characterSelectDisplayPrefab;
        private GameObject characterSelectDisplayInstance;

        public CharacterSelectService(GameObject characterSelectDisplayPrefab) 
        {
        }

        public CharacterSelectDisplay CharacterSelectDisplay { get; private set; }

        public bool IsRunning { get { return this.running; } }

        public void Start() 
        {
            this.running = true;
        }

        public void Stop() 
        {
            this.running = false;
        }
    }
}
