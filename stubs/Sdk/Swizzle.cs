// Stand-in for the Swizzle library's vector swizzles; src uses xoz only: the vector with y set to 0.
using UnityEngine;

namespace Swizzle
{
	public static class Vector3Swizzles
	{
		public static Vector3 xoz(this Vector3 v)
		{
			return new Vector3(v.x, 0f, v.z);
		}
	}
}
