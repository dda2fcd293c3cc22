/*
 * A disposable cutscene element that is started, then updated with the event channel, holder
 * transform and current time, and that reports its end time.
 */
using System;
using UnityEngine;
using Sticky.Utils;

namespace MazeRunner
{
	public interface ICutsceneElement : IDisposable
	{
		float EndTime { get; }
		
		void Start ();
		void Update (IEventDispatcher eventChannel, Transform cutsceneHolder, float time);
	}
}
