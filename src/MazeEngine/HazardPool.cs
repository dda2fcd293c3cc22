/*
 * An asset listing hazard handles that a level draws its hazards and checkpoints from.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MazeEngine
{
	public class HazardPool : ScriptableObject, IEnumerable<HazardHandle>
	{
		[SerializeField]
		private HazardHandle[] _hazardHandles = new HazardHandle[0];

		public IEnumerable<HazardHandle> hazardHandles
		{
			get { return _hazardHandles; }
		}

		public IEnumerator<HazardHandle> GetEnumerator()
		{
			return hazardHandles.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
