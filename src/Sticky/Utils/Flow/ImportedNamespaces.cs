/*
 * Namespaces that flow files import and take nothing from.
 */
namespace Sticky.Utils.Accessibility
{
}

namespace Sticky.Utils.Miscellaneous
{
}
