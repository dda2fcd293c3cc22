/*
 * The framework's extension methods on Unity types (and System.Random). They sit in the UnityEngine
 * namespace so that every script importing UnityEngine has them.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class UnityExtensions
	{
		// Puts the transform back on its parent's origin, unrotated and, unless told otherwise,
		// unscaled.
		public static void Reset(this Transform transform, bool scale = true)
		{
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			if (scale)
				transform.localScale = Vector3.one;
		}

		public static void DestroyChildren(this Transform transform)
		{
			foreach (Transform child in transform)
				Object.Destroy(child.gameObject);
		}

		public static void DestroyChildrenImmediate(this Transform transform)
		{
			for (int i = transform.childCount - 1; i >= 0; i--)
				Object.DestroyImmediate(transform.GetChild(i).gameObject);
		}

		public static void SetLayerRecursively(this GameObject gameObject, int layer)
		{
			gameObject.layer = layer;
			foreach (Transform child in gameObject.transform)
				child.gameObject.SetLayerRecursively(layer);
		}

		// Every descendant, depth first, except those below a child for which descendInto is false.
		public static IEnumerable<GameObject> GetChildren(this GameObject gameObject, Func<GameObject, bool> descendInto)
		{
			foreach (Transform child in gameObject.transform)
			{
				yield return child.gameObject;
				if (descendInto(child.gameObject))
				{
					foreach (var descendant in child.gameObject.GetChildren(descendInto))
						yield return descendant;
				}
			}
		}

		// The first T on this object or, going up, on one of its parents.
		public static T GetComponentInParents<T>(this GameObject gameObject) where T : Component
		{
			for (var t = gameObject.transform; t != null; t = t.parent)
			{
				var component = t.GetComponent<T>();
				if (component != null)
					return component;
			}
			return null;
		}

		public static Rect SetCenter(this Rect rect, Vector2 center)
		{
			rect.x = center.x - rect.width * 0.5f;
			rect.y = center.y - rect.height * 0.5f;
			return rect;
		}

		public static float Aspect(this Rect rect)
		{
			return rect.width / rect.height;
		}

		public static LayerMask Add(this LayerMask mask, string layerName)
		{
			return mask | (1 << LayerMask.NameToLayer(layerName));
		}

		public static Color SetAlpha(this Color color, float alpha)
		{
			color.a = alpha;
			return color;
		}

		public static string ToHexStringRGBA(this Color color)
		{
			return Hex(color.r) + Hex(color.g) + Hex(color.b) + Hex(color.a);
		}

		private static string Hex(float channel)
		{
			return Mathf.RoundToInt(Mathf.Clamp01(channel) * 255f).ToString("X2");
		}

		public static float NextFloat(this System.Random random)
		{
			return (float)random.NextDouble();
		}
	}
}
