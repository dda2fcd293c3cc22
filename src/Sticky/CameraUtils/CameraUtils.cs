/*
 * The camera layers import Sticky.CameraUtils; the camera classes they use are global, so it holds
 * nothing.
 */
namespace Sticky.CameraUtils
{
}
