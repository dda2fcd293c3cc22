/*
 * A ScriptableObject asset holding a layer number and a list of timelines. Each timeline entry
 * carries an integer probability and a maximum occurrence count. All values are set in the editor
 * and exposed read-only through properties.
 */
using UnityEngine;

namespace MazeRuntime
{
	public class EnvironmentSettings : ScriptableObject
	{
		#region Editor serialized
		[SerializeField]
		private int layer;
		
		[SerializeField]
		private EnvironmentTimelineSettings[] timelines;
		#endregion

		#region Properties
		public int Layer
		{
			get
			{
				return this.layer; 
			}
		}

		/// <summary>
		/// Returns the serialized array itself rather than a copy.
		/// </summary>
		public EnvironmentTimelineSettings[] Timelines
		{
			get
			{
				return this.timelines;
			}
		}
		#endregion

		#region Inner classes
		[System.Serializable]
		public class EnvironmentTimelineSettings
		{
			#region Editor serialized
			[SerializeField]
			private EnvironmentTimeline timeline;
		
			[SerializeField]
			private int probability;
		
			[SerializeField]
			private int maxOccurrences;
			#endregion

			#region Properties
			public EnvironmentTimeline Timeline
			{
				get
				{
					return this.timeline;
				}
			}

			public int Probability
			{
				get
				{
					return this.probability;
				}
			}

			public int MaxOccurrences
			{
				get
				{
					return this.maxOccurrences;
				}
			}
			#endregion
		}
		#endregion
	}
}
