using UnityEngine;
using Sticky.Utils.Services;

namespace MazeRuntime
{
	/// <summary>
	/// Blends an environment theme into the environment mixer for a random duration.
	/// </summary>
	public class EnvironmentSettingsOverrider : MonoBehaviour
	{
		#region Editor serialized
		[SerializeField]
		private EnvironmentBaseTheme overrideSettings;

		/// <summary>
		/// Animation curve for the blending between the previous theme and this theme.
		/// </summary>
		[SerializeField]
		private AnimationCurve animCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);

		[SerializeField]
		private int layer = 9999;

		[SerializeField]
		private float durationMin = 1.0f;

		[SerializeField]
		private float durationMax = 10.0f;
		#endregion

		#region Functions
		protected void Start()
		{
			if (this.overrideSettings == null)
			{
				return;
			}

			float durationSec = UnityEngine.Random.Range(this.durationMin, this.durationMax);
			AnimationCurve stretchedCurve = AnimCurveManipulator.StretchAnimCurve(this.animCurve, durationSec);
			EnvironmentSettingsService envSettingsService = ServiceLocator.Instance.Get<EnvironmentSettingsService>();
			envSettingsService.Mixer.AddBlendable(this.overrideSettings.GetData(), this.layer, 1.0f, stretchedCurve, -1.0f);
		}
		#endregion
	}
}
