/*
 * Brings every owned character back to life whenever a game starts or stops, by walking the
 * character collection and calling Resurrect on each. The constructor subscribes to both game
 * events and also runs the stop handler once with a null result, so all characters start alive.
 */
using Sticky.Utils.Services;
using UnityEngine;
using Sticky.Utils.Data;
using Store;
using Sticky.Utils;

namespace MazeRunner
{
    public class CharacterHealthInstantService : BasicService
    {
        private CharacterCollection collection;
        
        public CharacterHealthInstantService(CharacterCollection collection, GameService game)
        {
            this.collection = collection;
            game.GameStarted += this.OnGameStarted;
            game.GameStopped += this.OnGameStopped;
            this.OnGameStopped(null);
        }
        
        private void RestoreHealth()
        {
            foreach (Character character in this.collection)
            {
                character.Resurrect();
            }
        }
        
        private void OnGameStarted()
        {
            this.RestoreHealth();
        }

        private void OnGameStopped(RunnerEndEvent.Result? result)
        {
            this.RestoreHealth();
        }
    }
}
