/*
 * Plays the assigned audio asset once at this object's position when Start runs.
 */
using UnityEngine;

public class PlayAudioOnStart : MonoBehaviour
{
  [SerializeField]
  private AudioAsset SFX;

  void Start()
  {
    AudioPlayer.Blast(SFX, transform.position);
  }
}
