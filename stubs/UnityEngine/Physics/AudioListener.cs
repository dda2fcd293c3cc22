// Stand-in for Unity's AudioListener: marks the hearing point; no audio is mixed.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
