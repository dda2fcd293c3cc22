/*
 * Plays every sound whose key matches the given key at this object's position. Matching ignores
 * case under the current culture, duplicate keys all play, and an unknown key plays nothing.
 */
using UnityEngine;

public class PlayAudioOnEvent : MonoBehaviour
{
  [System.Serializable]
  public class SoundInfo
  {
    public string key;
    public AudioAsset clip;
  }

  [SerializeField]
  private SoundInfo[] sounds;

  public void PlaySound(string key)
  {
    foreach (var info in sounds)
    {
      if (string.Equals(key, info.key, System.StringComparison.CurrentCultureIgnoreCase))
      {
        AudioPlayer.Blast(info.clip, transform.position);
      }
    }
  }
}
