/*
 * An environment theme with the scenery objects it spawns. Its ThemeData blends by gathering the
 * spawnables of every theme that contributes with some weight, and hands itself to a realizer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MazeRuntime
{
	public class EnvironmentTheme : EnvironmentBaseTheme
	{
		[Serializable]
		public class SpawnableObject
		{
			public GameObject gameObject;
		}

		public class ThemeData : IBlendable
		{
			private readonly List<SpawnableObject> spawnables;

			public ThemeData(IEnumerable<SpawnableObject> spawnables)
			{
				this.spawnables = new List<SpawnableObject>(spawnables);
			}

			public IEnumerable<SpawnableObject> Spawnables
			{
				get { return spawnables; }
			}

			public void Zero()
			{
				spawnables.Clear();
			}

			public void Contribute(IBlendable blendable, float weight)
			{
				var other = blendable as ThemeData;
				if (other == null || weight <= 0f)
				{
					return;
				}
				foreach (var spawnable in other.spawnables)
				{
					if (!spawnables.Contains(spawnable))
					{
						spawnables.Add(spawnable);
					}
				}
			}

			public void ApplyToRealizable(ILayerBlendable layerBlendable, IRealize realizable, float weight)
			{
				if (weight > 0f)
				{
					realizable.Realize(this);
				}
			}

			public void Cleanup(ILayerBlendable layerBlendable, IRealize realizable)
			{
				realizable.Destruct();
			}
		}

		[SerializeField]
		private SpawnableObject[] spawnables = new SpawnableObject[0];

		public override IBlendable GetData()
		{
			return new ThemeData(spawnables);
		}
	}
}
