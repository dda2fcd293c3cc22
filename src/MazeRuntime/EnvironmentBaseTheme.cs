/*
 * An environment theme asset: gives the blendable data that the environment mixer fades in.
 */
using UnityEngine;

namespace MazeRuntime
{
	public abstract class EnvironmentBaseTheme : ScriptableObject
	{
		public abstract IBlendable GetData();
	}
}
