/*
 * Owns the environment mixer. The mixer holds the blendables faded in on numbered layers, each with
 * a weight shaped over time by a curve and, for a duration of zero or more, a limited life. Once a
 * blendable has faded fully in, the older ones on its layer are covered and leave; a blendable's
 * arrival and departure are announced on GlobalEvents.
 */
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRuntime
{
	public class EnvironmentSettingsService : IService
	{
		public EnvironmentSettingsService()
		{
			Mixer = new EnvironmentMixer(ServiceLocator.Instance.Get<GlobalEvents>());
		}

		public EnvironmentMixer Mixer { get; private set; }
	}

	public class EnvironmentMixer
	{
		private class LayerBlendable : ILayerBlendable
		{
			public int layer;
			public float weight;
			public AnimationCurve curve;
			public float duration;
			public float time;

			public IBlendable Blendable { get; set; }

			public float ActualWeight
			{
				get { return weight * curve.Evaluate(time); }
			}

			public bool FadedIn
			{
				get { return time >= curve.keys[curve.keys.Length - 1].time; }
			}

			public bool Expired
			{
				get { return duration >= 0f && time >= duration; }
			}
		}

		private readonly GlobalEvents globalEvents;
		private readonly List<LayerBlendable> blendables = new List<LayerBlendable>();

		public EnvironmentMixer(GlobalEvents globalEvents)
		{
			this.globalEvents = globalEvents;
		}

		public void AddBlendable(IBlendable data, int layer, float weight, AnimationCurve curve, float duration)
		{
			var blendable = new LayerBlendable { Blendable = data, layer = layer, weight = weight, curve = curve, duration = duration };
			blendables.Add(blendable);
			globalEvents.Invoke(new BlendableAddedEvent { layerBlendable = blendable });
		}

		public void Update(float deltaTime)
		{
			foreach (var blendable in blendables)
			{
				blendable.time += deltaTime;
			}
			for (int i = blendables.Count - 1; i >= 0; i--)
			{
				var blendable = blendables[i];
				if (blendable.Expired || blendables.FindIndex(i + 1, b => b.layer == blendable.layer && b.FadedIn) >= 0)
				{
					blendables.RemoveAt(i);
					globalEvents.Invoke(new BlendableRemovedEvent { layerBlendable = blendable });
				}
			}
		}
	}
}
