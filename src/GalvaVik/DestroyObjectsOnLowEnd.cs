/*
 * On low-end devices, Start destroys each object returned by GetChildren whose layer is in the
 * toDestroy mask, or that has a Rigidbody when destroyRigidbodies is set.
 */
using SLinq;
using UnityEngine;

namespace GalvaVik
{
	public class DestroyObjectsOnLowEnd : MonoBehaviour
	{
		[SerializeField] private LayerMask toDestroy;
		[SerializeField] private bool destroyRigidbodies = true;
		protected void Start()
		{
			if(LowEndDetection.IsLowEnd)
			{
				// The children are copied into an array before the loop destroys any of them.
				foreach (var obj in gameObject.GetChildren().ToArray())
				{
					if(obj != null)
					{
						if (toDestroy.Contains(obj.layer))
						{
							DestroyImmediate(obj);
						}
						else if (destroyRigidbodies && obj.GetComponent<Rigidbody>() != null)
						{
							DestroyImmediate(obj);
						}
					}
				}
			}
		}
	}
}
