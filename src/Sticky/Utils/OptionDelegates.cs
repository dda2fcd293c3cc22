/*
 * Parameterless callback signatures for a click and for a press.
 */
namespace Sticky.Utils {
	public delegate void OnClickCallback ();
	public delegate void OnPressedCallback ();
}
