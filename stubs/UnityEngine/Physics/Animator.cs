// Stand-in for Unity's Animator: accepts triggers; runs no state machine.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public void SetTrigger(string name)
        {
        }
    }
}
