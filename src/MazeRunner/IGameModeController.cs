/*
 * A disposable game mode service that is switched on by calling Activate.
 */
using System;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner
{
	public interface IGameModeController : IDisposable, IService
	{
		void Activate ();
	}
}
