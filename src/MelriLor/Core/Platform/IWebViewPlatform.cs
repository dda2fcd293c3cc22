/*
 * An internal, disposable platform web view that loads a URI, can be shown and hidden, and can
 * have scrolling switched on or off.
 */
using System;

namespace MelriLor.Core.Platform
{
	internal interface IWebViewPlatform : IDisposable
	{
		void Show ();
		void Hide ();
		void Load (Uri url);
		void ScrollEnabled (bool enabled);
	}
}
