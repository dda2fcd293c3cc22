/*
 * A lazy handle to an asset under Resources: ResourceHandle.Load names the path, and the asset is
 * loaded on the first read of Value, or earlier by Load to have it ready before it is needed.
 */
using UnityEngine;

namespace Sticky.Utils
{
	public static class ResourceHandle
	{
		public static ResourceHandle<T> Load<T>(string path) where T : Object
		{
			return new ResourceHandle<T>(path);
		}
	}

	public class ResourceHandle<T> where T : Object
	{
		private readonly string path;
		private T value;

		public ResourceHandle(string path)
		{
			this.path = path;
		}

		public T Value
		{
			get
			{
				Load();
				return value;
			}
		}

		public void Load()
		{
			if (value == null)
				value = Resources.Load<T>(path);
		}
	}
}
