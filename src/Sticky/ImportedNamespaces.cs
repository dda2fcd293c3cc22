/*
 * Namespaces of the Sticky framework that files import and take nothing from.
 */
namespace Sticky.Utils.Rx
{
}

namespace Sticky.Utils.LifeCycle
{
}

namespace Sticky.Utils.Dictionaries
{
}

namespace Sticky.Utils.Events
{
}

namespace Sticky.Utils.Tutorial
{
}

namespace Sticky.Utils.LPSystem
{
}

namespace Sticky.Utils.Sound
{
}

namespace Sticky.UI
{
}

namespace Sticky.FP
{
}

namespace Sticky.Game.GameEvents
{
}

namespace Sticky.Game.Trackings.EventArgs
{
}

namespace Libs.Analytics
{
}
