/*
 * A namespace that the game-mode selector imports and takes nothing from.
 */
namespace Sticky.Utils.Developer
{
}
