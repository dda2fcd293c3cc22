/*
 * Namespaces that the chapter and objective files import and take nothing from.
 */
namespace Sticky.Models
{
}

namespace Sticky.Utils.Club
{
}

namespace Sticky.Utils.Interaction
{
}

namespace Sticky.Utils.Affected
{
}
