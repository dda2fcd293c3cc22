/*
 * A behaviour on an obstacle prefab configured per placement. It registers the data it depends on
 * with their defaults, which the level editor stores in the placement's ObstacleBehaviourData, and
 * reads them back from the data it is given at runtime, falling back to the defaults. A respawn
 * resets it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MazeEngine
{
	public abstract class ObstacleBehaviour : MonoBehaviour, IObstacleResettable
	{
		public class Dependency
		{
			public readonly string ID;
			public readonly object DefaultVal;

			public Dependency(string id, object defaultVal)
			{
				ID = id;
				DefaultVal = defaultVal;
			}
		}

		private List<Dependency> dependencies;

		public ObstacleBehaviourData data { get; set; }

		public IEnumerable<Dependency> GetDependencies()
		{
			if (dependencies == null)
			{
				dependencies = new List<Dependency>();
				RegisterDataDependencies();
			}
			return dependencies;
		}

		protected abstract void RegisterDataDependencies();

		protected abstract void OnReset();

		protected void RegisterDependency<T>(string id, T defaultVal)
		{
			dependencies.Add(new Dependency(id, defaultVal));
		}

		protected T GetDependencyData<T>(string id)
		{
			T defaultVal = default(T);
			foreach (var dependency in GetDependencies())
			{
				if (dependency.ID == id)
				{
					defaultVal = (T)dependency.DefaultVal;
				}
			}
			return data == null ? defaultVal : data.GetData(id, defaultVal);
		}

		void IObstacleResettable.Reset()
		{
			OnReset();
		}
	}
}
