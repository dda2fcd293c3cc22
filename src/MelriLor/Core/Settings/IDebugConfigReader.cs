/*
 * A disposable reader that loads the stored object for one debug config value.
 */
using System;

namespace MelriLor.Core.Settings
{
	public interface IDebugConfigReader : IDisposable
	{
		object Load (DebugConfig.Value value);
	}
}
