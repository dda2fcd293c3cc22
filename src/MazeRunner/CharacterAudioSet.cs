/*
 * Stores a list of audio assets from which one can be picked at random.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MazeRunner
{
    public class CharacterAudioSet : ScriptableObject
    {
        [SerializeField]
        private List<AudioAsset> audioAssets;

        public IEnumerable<AudioAsset> AudioAssets { get { return audioAssets; } }

        public AudioAsset PickRandom()
        {
            // An empty list returns null instead of asking the random picker for an item.
            if (audioAssets.Count == 0)
            {
                return null;
            }

            return Collections.PickRandom(audioAssets);
        }
    }
}
