/*
 * A disposable writer that saves debug config screens, groups and values.
 */
using System;

namespace MelriLor.Core.Settings
{
	public interface IDebugConfigWriter : IDisposable
	{
		void Save (DebugConfig.Screen screen);
		void Save (DebugConfig.Group group);
		void Save (DebugConfig.Value value);
	}
}
