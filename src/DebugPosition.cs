/*
 * Records the object's position each frame after updates and draws every recorded point as a faint
 * blue sphere while the object is selected.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugPosition : MonoBehaviour
{
	private Transform trans;

	private List<Vector3> positions = new List<Vector3>();

	private void Awake()
	{
		trans = base.transform;
	}

	private void LateUpdate()
	{
		positions.Add(trans.position);
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.blue * 0.2f;
		foreach (Vector3 position in positions)
		{
			Gizmos.DrawSphere(position, 0.2f);
		}
	}
}
