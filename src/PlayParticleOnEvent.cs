/*
 * Plays every particle system whose key matches the given key, ignoring case under the current
 * culture. Duplicate keys all play, and an unknown key plays nothing.
 */
using UnityEngine;

public class PlayParticleOnEvent : MonoBehaviour {

    [System.Serializable]
    public class ParticleInfo {
        public string key;
        public ParticleSystem particle;
    }

    [SerializeField]
    ParticleInfo[] particles;

    public void PlayParticle(string key) {
        foreach(var particleInfo in particles) {
            if(string.Equals(key, particleInfo.key, System.StringComparison.CurrentCultureIgnoreCase)) {
                particleInfo.particle.Play();
            }
        }
    }
}
