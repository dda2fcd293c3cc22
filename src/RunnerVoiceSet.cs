/*
 * Plays a random jump voice clip through an AudioPlayer added in Awake, at a per-runner pitch that
 * the inspector keeps between 0.8 and 1.2.
 */
using MazeRunner;
using Sticky.Utils;
using UnityEngine;

public class RunnerVoiceSet : MonoBehaviour
{
    [SerializeField] private CharacterAudioSet jumpUpSounds;
    [SerializeField] private CharacterAudioSet deathSounds;

    private AudioPlayer audioPlayer;

    [SerializeField] [Range(0.8f, 1.2f)] private float voicePitch = 1f;

    private void Awake()
    {
        audioPlayer = gameObject.AddComponent<AudioPlayer>();
    }

    public void JumpUp()
    {
        PlayVoice(jumpUpSounds.PickRandom());
    }

    public void JumpLand()
    {
    }

    private void PlayVoice(AudioAsset asset)
    {
        audioPlayer.PlayAsset(asset, voicePitch);
    }
}
