using UnityEngine;

namespace MazeRuntime
{
	public class EnvironmentTimeline : ScriptableObject
	{
		#region Editor serialized
		[SerializeField]
		private ThemeSettings[] themes;
		#endregion

		#region Properties
		public ThemeSettings[] Themes
		{
			get
			{
				return this.themes;
			}
		}
		#endregion

		#region Inner classes
		[System.Serializable]
		public class ThemeSettings
		{
			#region Editor fields
			/// <summary>
			/// The minimum duration (in seconds) to keep this theme after it has stabilised.
			/// </summary>
			[SerializeField]
			private float minDuration;

			/// <summary>
			/// The maximum duration (in seconds) to keep this theme after it has stabilised.
			/// </summary>
			[SerializeField]
			private float maxDuration;

			/// <summary>
			/// The duration (in seconds) to fully transition into this theme.
			/// </summary>
			[SerializeField]
			private float transitionTime;

			/// <summary>
			/// The theme.
			/// </summary>
			[SerializeField]
			private EnvironmentBaseTheme theme;
			#endregion

			#region Properties
			public EnvironmentBaseTheme Theme
			{
				get
				{
					return this.theme;
				}
			}

			public float TransitionTime
			{
				get
				{
					return this.transitionTime;
				}
			}

			public float MinDuration
			{
				get
				{
					return this.minDuration;
				}
			}

			public float MaxDuration
			{
				get
				{
					return this.maxDuration;
				}
			}
			#endregion
		}
		#endregion
	}
}
