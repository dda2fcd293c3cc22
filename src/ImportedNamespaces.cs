/*
 * Namespaces that files import and take nothing from.
 */
namespace SyviLia.Story
{
}

namespace MazeEngine.EditorStuff
{
}

namespace ToolBag
{
}

namespace UIElements
{
}

namespace TreeCollections
{
}

namespace History
{
}

namespace Leg
{
}

namespace UI
{
}

namespace MazeRunner.PartyMechanics
{
}

namespace MazeRunner.Interaction
{
}

namespace MazeRuntime.MazeExtensions
{
}
