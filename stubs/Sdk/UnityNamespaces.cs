// Stand-in for two Unity namespaces that the game imports and takes nothing from.
namespace UnityEngine.Networking
{
}

namespace UnityEngine.SceneManagement
{
}
