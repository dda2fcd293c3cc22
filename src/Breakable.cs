/*
 * Breaks an object when something on the "Player" layer enters its trigger. OnEnable forces the
 * collider to be a trigger and caches the player's CharacterStateProvider from PlayerService. The
 * cached provider is replaced whenever a RunnerSpawnedEvent arrives. On contact the collider is
 * removed, the optional animation and particles play and the character is told to stumble.
 * ObjectBroken, which subclasses may override, then shakes the camera, plays the sound and runs
 * the destroyer.
 */
using UnityEngine;
using Player;
using Sticky.Utils;
using Sticky.Utils.Services;
using MazeMovement;

public class Breakable : MonoBehaviour 
{
	#region [SerializeField private data]
	[SerializeField]
	private AudioAsset breakSound;

	[SerializeField]
	private ParticleSystem breakParticles;

	[SerializeField]
	private WaitAndDestroy destroyer;
	#endregion

	#region [private data]
	private Collider col;
	private CharacterStateProvider characterState;
	private bool used;
	#endregion

	#region [Unity hooks]
	void OnEnable()
	{
		col = GetComponent<Collider>();
		col.isTrigger = true;
		GameObject playerGameObject = ServiceLocator.Instance.Get<PlayerService>().PlayerGameObject;
		// PlayerGameObject can be null before a player exists; characterState then stays unset
		// until onRunnerSpawned supplies the spawned runner's provider.
		if(playerGameObject != null)
		{
			characterState = playerGameObject.GetComponent<CharacterStateProvider>();
		}

		ServiceLocator.Instance.Get<GlobalEvents>().Subscribe<RunnerSpawnedEvent>(onRunnerSpawned, false);
	}

	void OnDisable()
	{
		ServiceLocator.Instance.Get<GlobalEvents>().Unsubscribe<RunnerSpawnedEvent>(onRunnerSpawned);
	}

	void OnTriggerEnter(Collider c)
	{
		// Unity still sends trigger messages to a disabled behaviour, and Destroy(col) only takes
		// effect later, so this check keeps a second contact from breaking it again once enabled
		// is cleared.
		if(enabled)
		{
			if (c.gameObject.layer == LayerMask.NameToLayer ("Player"))
			{
				//remove the collider so we can't trigger this multiple times
				Destroy(col);
				//play breaking animation if have it
				if(GetComponent<Animation>())
				{
					GetComponent<Animation>().Play();
				}
				if(breakParticles != null)
				{
					breakParticles.Play();
				}
				characterState.SignalStumble();
				ObjectBroken();
				enabled = false;
			}
		}
	}
	#endregion

	#region [private methods]
	protected virtual void ObjectBroken ()
	{
		ServiceLocator.Instance.Get<GlobalEvents>().Invoke(new CameraShakeEvent(0.5f, 0.2f));
		if(breakSound)
		{
			AudioPlayer.Blast(breakSound);
		}
		if(destroyer != null)
		{
			destroyer.Run();
		}
	}
	#endregion

	#region [event handling]
	private void onRunnerSpawned(RunnerSpawnedEvent evt)
	{
		characterState = evt.runner.GetComponent<CharacterStateProvider>();
	}
	#endregion
}
