/*
 * A level asset built from an ordered list of hazard nodes, each wrapping a hazard handle. The
 * runtime segment tree is built lazily through the ConvertToRuntimeSegment extension and cached in
 * firstSegment until Dispose releases it, so GetAllSegments and InitializeRuntimeSegmentTree share
 * one tree. The progress counters read and write an EndingLevelSaveData, which LoadSaveData must
 * set before they are used.
 */
using System;
using System.Collections.Generic;
using MazeRunner;
using MazeRuntime;
using Sticky.Utils;
using Sticky.Utils.Data;
using Sticky.Utils.Localization;
using ToolBag;
using UnityEngine;

namespace MazeEngine
{
	public class EndingLevel : ScriptableObject, IDisposable, ILevel
	{
		[SerializeField] private LevelType _type;
		[SerializeField] private float _timedRunFraction = 0.9f; 
		[SerializeField] private WorldBendingAnimation animation;
		[SerializeField] private CutsceneSequence introCutscene;
		[SerializeField] private int _sequenceNumber = 1;
		[SerializeField] private bool useCustomName;
		[SerializeField] private SerializedString customName;
		[SerializeField] private LevelHazardNode[] _hazardNodes;
		

		public enum LevelType {NORMAL, TIMED}


		
		private RuntimeSegmentData firstSegment;
		private EndingLevelSaveData saveData;

		/// <summary>
		/// Private so that instances come only from CreateInstance, as the Create factories do.
		/// </summary>
		private EndingLevel()
		{
			
		}

		public float TimedRunFraction { get { return _timedRunFraction; } set { _timedRunFraction = value; } }

		public LevelType Type { get { return _type; } set { _type = value; } }

		public int SequenceNumber { get { return _sequenceNumber; } set { _sequenceNumber = value; } }

		/// <summary>
		/// Create gives each instance a fresh GUID as its name, so created levels get distinct
		/// identifiers.
		/// </summary>
		public string Identifier { get { return name; } }

		public WorldBendingAnimation WorldBendingAnimation { get { return animation; } set { animation = value; } }
		
		public CutsceneSequence IntroCutscene { get { return introCutscene; } }

		public StringItem LevelName
		{
			get
			{
				// With no custom name, the sequence number is shown unlocalized; for example,
				// SequenceNumber 3 gives the text "3".
				return useCustomName ? customName.value : new UnlocalizedStringItem(SequenceNumber.ToString());
			}
		}
		
		public IList<LevelHazardNode> hazardNodes
		{
			get
			{
				return _hazardNodes;
			}
			set
			{
				// Copies the incoming collection into a new array, so later edits to the caller's
				// list do not change the level; a null value throws.
				_hazardNodes = new List<LevelHazardNode>(value).ToArray();
			}
		}
		
		public RuntimeSegmentData FirstSegment
		{ 
			get { return firstSegment; }
		}

		public void Dispose()
		{
			foreach (var node in hazardNodes)
			{
				node.hazardHandle.Dispose();
			}
			
			if (firstSegment != null)
			{
				firstSegment.Dispose();
				// Clearing the cache means the next GetAllSegments or InitializeRuntimeSegmentTree
				// call rebuilds the tree from the hazard nodes.
				firstSegment = null;
			}
		}

		public YieldInstruction PreLoadAsync()
		{
			return null;
		}

		public List<RuntimeSegmentData> GetAllSegments()
		{
			// Builds the tree on first use, then flattens every node into a new list.
			this.ConvertToRuntimeSegment(ref firstSegment);
			var result = new List<RuntimeSegmentData>();
			firstSegment.GetAllNodes(result);
			return result;
		}

		public int numberOfTries
		{
			get { return saveData.numberOfTries; }
			set { saveData.numberOfTries = value; }
		}

		public int numberOfWins
		{
			get { return saveData.numberOfWins; }
			set { saveData.numberOfWins = value; }
		}

		public int deathCount
		{
			get { return saveData.deathCount; }
			set { saveData.deathCount = value; }
		}

		public RuntimeSegmentData InitializeRuntimeSegmentTree(MazeConfiguration configuration)
		{
			// The configuration is not used; the cached tree is returned if one exists.
			return this.ConvertToRuntimeSegment(ref firstSegment);
		}

		public void MoveInTree( RuntimeSegmentData newRootSegment )
		{
			
		}

		public void LoadSaveData(IDataContainer data)
		{
			saveData = new EndingLevelSaveData(data);
		}

		public IDataContainer GetSaveData()
		{
			// Before LoadSaveData runs, this returns a new empty container instead of null.
			return saveData == null ? new DataContainer() : saveData.DataContainer;
		}
		
		
		public const int HAZARD_STEP_ID = 10000;

		public static EndingLevel Create(LevelType type)
		{
			var instance = CreateInstance<EndingLevel>();
			instance.name = Guid.NewGuid().ToString();
			instance.Type = type;
			return instance;
		}

		public static EndingLevel Create(LevelType type, params LevelHazardNode[] nodes)
		{
			var instance = Create(type);
			instance.hazardNodes = nodes;
			return instance;
		}
		
		public static EndingLevel Create(LevelType type, params HazardHandle[] hazards)
		{
			var nodes = new LevelHazardNode[hazards.Length];
			
			for (int i = 0; i < hazards.Length; i++)
			{
				// Logs each handle's name, or "null" for a missing handle, before wrapping it in a
				// LevelHazardNode.
				Debug.Log(hazards[i] == null ? "null" : hazards[i].name);
				nodes[i] = new LevelHazardNode(hazards[i]);
			}
			return Create(type, nodes);
		}
	}
}
