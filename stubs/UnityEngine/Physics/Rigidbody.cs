// Stand-in for Unity's Rigidbody and CharacterJoint: data holders; no simulation runs.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
    }

    public class CharacterJoint : Component
    {
    }
}
