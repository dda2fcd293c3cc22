/*
 * Plays the serialized audio asset on the assigned player whenever the object is enabled, and
 * stops that player when it is disabled.
 */
using UnityEngine;

public class PlayAudioOnEnable : MonoBehaviour
{
    [SerializeField] private AudioPlayer audioPlayer;
    [SerializeField] private AudioAsset audioAsset;

    private void OnEnable()
    {
        audioPlayer.PlayAsset(audioAsset);
    }

    private void OnDisable()
    {
        audioPlayer.Stop();
    }
}
