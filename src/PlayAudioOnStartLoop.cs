/*
 * When Start runs, passes the assigned audio asset to the referenced AudioPlayer instance.
 */
using UnityEngine;

public class PlayAudioOnStartLoop : MonoBehaviour
{
  [SerializeField]
  private AudioAsset SFX;
  [SerializeField]
  private AudioPlayer player;

  void Start()
  {
    player.PlayAsset(SFX);
  }
}
