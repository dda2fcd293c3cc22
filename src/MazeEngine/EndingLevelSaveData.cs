using System.Collections.Generic;
using System.Linq;
using Sticky.Utils.Data;
using UnityEngine;

namespace MazeEngine
{
	/// <summary>
	/// This class manages if an obstacle should be disabled according to saved level progress
	/// </summary>
	public class EndingLevelSaveData
	{
		public const string NR_OF_TRIES_KEY = "#";
		public const string DEATH_COUNT_KEY = ">";
		public const string WIN_COUNT_KEY = "!";


		private readonly IDataContainer dataContainer;
		private readonly Dictionary<int, EndingLevelSegmentSaveData> segmentData = new Dictionary<int, EndingLevelSegmentSaveData>();
		

		public EndingLevelSaveData(IDataContainer dataContainer)
		{
			this.dataContainer = dataContainer;
			foreach (string key in dataContainer.GetKeys())
			{
				int id;
				IDataContainer container;
				if (int.TryParse(key, out id) && (container = dataContainer.GetDataContainer(key, null)) != null)
				{
					segmentData.Add(id, new EndingLevelSegmentSaveData(container));
				}
			}
		}

		public int numberOfTries
		{
			get { return dataContainer.GetInt(NR_OF_TRIES_KEY, -1); }
			set { dataContainer.Set(NR_OF_TRIES_KEY, value);}
		}

		public int numberOfWins
		{
			get { return dataContainer.GetInt(WIN_COUNT_KEY, -1); }
			set { dataContainer.Set(WIN_COUNT_KEY, value);}
		}

		public int deathCount
		{
			get { return dataContainer.GetInt(DEATH_COUNT_KEY, -1); }
			set { dataContainer.Set(DEATH_COUNT_KEY, value);}
		}

		public IDataContainer DataContainer
		{
			get
			{
				return dataContainer;
			}
		}

		/// <summary>
		/// Destroys all data in the container
		/// </summary>
		public void Reset()
		{
			dataContainer.Clear();
			segmentData.Clear();
		}
		

		/// <summary>
		/// Should a specific obstacle be disabled according to the save data and if not should the save data be changed accordingly
		/// </summary>
		public bool ShouldObstacleBeDisabled(int segmentID, int obstacleID, GameObject prefab)
		{
			EndingLevelSegmentSaveData data = GetSegmentData(segmentID);
			if (data == null)
				return false;

			return data.ShouldObstacleBeDisabled(obstacleID, prefab);
		}

		/// <summary>
		/// Disables a object in save data when the player makes an effort to do so
		/// </summary>
		/// <param name="segmentID">Segment Id of the segment who's obstacle we are talking about</param>
		/// <param name="obstacleID">Obstacle ID of the specific obstacle</param>
		public bool Pickup<T>(int segmentID, int obstacleID)
		{
			return GetOrCreateSegmentData(segmentID).Pickup<T>(obstacleID);
		}

		/// <summary>
		/// Gets the amount of objects pickedup of a specific type after all time
		/// </summary>
		public int GetNumberOfObjectsPickedup<T>()
		{
			var count = 0;
			foreach (KeyValuePair<int, EndingLevelSegmentSaveData> s in segmentData)
			{
				count += s.Value.GetNumberOfObjectsPickedup<T>();
			}

			return count;
		}

		private EndingLevelSegmentSaveData GetOrCreateSegmentData(int id)
		{
			var result = GetSegmentData(id);
			if (result == null)
			{
				DataContainer container = new DataContainer();
				result = new EndingLevelSegmentSaveData(container);
				dataContainer.Set(id.ToString(), container);
				segmentData.Add(id, result);
			}

			return result;
		}

		private EndingLevelSegmentSaveData GetSegmentData(int id)
		{
			EndingLevelSegmentSaveData data = null;
			segmentData.TryGetValue(id, out data);
			return data;
		}
	}
}

/// <summary>
/// Represents all save data from a single segment
/// </summary>
public class EndingLevelSegmentSaveData
{
	private readonly IDataContainer dataContainer;
	
	public EndingLevelSegmentSaveData(IDataContainer dataContainer)
	{
		this.dataContainer = dataContainer;
	}

	/// <summary>
	/// Should a specific obstacle be disabled according to the save data and if not should the save data be changed accordingly
	/// </summary>
	public bool ShouldObstacleBeDisabled(int id, GameObject prefab)
	{
		var keys = dataContainer.GetKeys();
		foreach (string key in keys)
		{
			var values = dataContainer.GetIntArray(key);
			var type = System.Type.GetType(key);
			if (values != null && values.Contains(id) && type != null && prefab.GetComponentInChildren(type, true) != null)
			{
				return true;
			}
		}

		return false;
	}
	
	

	/// <summary>
	/// Disables a object in save data when the player makes an effort to do so
	/// </summary>
	/// <param name="id">Obstacle ID of the specific obstacle</param>
	public bool Pickup<T>(int id)
	{
		string type = typeof(T).ToString();
		
		if (!dataContainer.ContainsKey(type))
		{
			dataContainer.Set(type, new int[0]);
		}

		var removedIdList = new List<int>(dataContainer.GetIntArray(type));
		if (removedIdList.Contains(id))
		{
			Debug.LogError("The " + type.ToString() + " you just tried to pickup was allready pickedup, this should never be possible");
			return false;
		}
	
		removedIdList.Add(id);
		dataContainer.Set(type, removedIdList.ToArray());
		return true;
	}

	/// <summary>
	/// Gets the amount of objects pickedup of a specific type
	/// </summary>
	public int GetNumberOfObjectsPickedup<T>()
	{
		string type = typeof(T).ToString();
		if (!dataContainer.ContainsKey(type))
		{
			return 0;
		}
		
		return dataContainer.GetIntArray(type).Length;
	}
}
