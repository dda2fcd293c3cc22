/*
 * A disposable level with an identifier, a world bending animation and an intro cutscene. It
 * preloads asynchronously through a Unity yield instruction and saves and restores its state
 * through a data container. It builds the runtime segment tree from a maze configuration and can
 * re-root that tree at a new segment.
 */
using System;
using UnityEngine;
using Sticky.Utils.Data;
using MazeRunner;

namespace MazeEngine
{
	public interface ILevel : IDisposable
	{
		string Identifier { get; }
		WorldBendingAnimation WorldBendingAnimation { get; }
		CutsceneSequence IntroCutscene { get; }

		YieldInstruction PreLoadAsync ();

		void LoadSaveData (IDataContainer data);
		IDataContainer GetSaveData ();
		MazeRuntime.RuntimeSegmentData InitializeRuntimeSegmentTree (MazeConfiguration configuration);
		void MoveInTree (MazeRuntime.RuntimeSegmentData newRootSegment);
	}
}
