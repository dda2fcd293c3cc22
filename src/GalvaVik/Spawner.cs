/*
 * Periodically spawns copies of a prefab at random points around a reference transform, which is
 * specificPlace when set and otherwise the player from the service locator. Start runs a single
 * coroutine that waits a random interval, builds a random offset in a local frame and passes it to
 * Spawn. Spawn turns that offset by the reference's horizontal facing and adds its position. Each
 * spawned copy is destroyed after spawnableLifetime seconds.
 */
using UnityEngine;
using System.Collections;
using Sticky.Utils.Services;
using Player;

namespace GalvaVik
{
	public class Spawner : MonoBehaviour
	{
		#region Editor serialized fields
		[SerializeField]
		private float minInterval = 12.0f;

		[SerializeField]
		private float maxInterval = 15.0f;

		[SerializeField]
		private float minRadius = 1.0f;

		[SerializeField]
		private float maxRadius = 2.0f;

		[SerializeField]
		private float maxHeight = 10.0f;

		[SerializeField]
		private float maxAngle = 90.0f;

		[SerializeField]
		private float spawnableLifetime = 10.0f;

		/// <summary>
		/// The height above platform.
		/// </summary>
		[SerializeField]
		private float minHeight;

		[SerializeField]
		private Transform specificPlace;

		[SerializeField]
		private GameObject spawnable;

		[SerializeField]
		private float angleOffset;

		/// <summary>
		/// Indicating how many times to spawn. Use a negative value to indicate forever.
		/// </summary>
		[SerializeField]
		private int maxOccurrences = -1;

		#endregion

		private int numTimesSpawned;

		protected void Start()
		{
			StartCoroutine(this.SpawnLoop());
		}

		private IEnumerator SpawnLoop()
		{			
			while (true)
			{
				// A negative maxOccurrences never stops the loop; zero stops it before any spawn.
				if (this.maxOccurrences >= 0 && this.numTimesSpawned == this.maxOccurrences)
				{
					break;
				}

				float wait = UnityEngine.Random.Range(this.minInterval, this.maxInterval);
				yield return new WaitForSeconds(wait);

				float radius = UnityEngine.Random.Range(this.minRadius, this.maxRadius);
				// The angle spread is clamped to the range 0 to 360 degrees.
				float clampedMaxAngle = UnityEngine.Mathf.Max(0.0f, UnityEngine.Mathf.Min(360.0f, this.maxAngle));
				float angle = UnityEngine.Random.Range(0.0f, clampedMaxAngle);
				float height = UnityEngine.Random.Range(this.minHeight, this.maxHeight);

				// Centres the spread on local forward (+z): with maxAngle 90 and angleOffset 0,
				// angle 0..90 becomes -45..45 degrees about the up axis.
				Vector3 p = Quaternion.AngleAxis(angle - clampedMaxAngle * 0.5f + this.angleOffset, Vector3.up) * new Vector3(0.0f, height, radius);

				this.Spawn(p);
				// The count rises even when Spawn returned early for lack of a player.
				this.numTimesSpawned++;
			}
		}

		private void Spawn(Vector3 p)
		{
			Transform playerTransformed = this.specificPlace;
			if (playerTransformed == null)
			{
				GameObject playerObj = ServiceLocator.Instance.Get<PlayerService>().PlayerGameObject;
				if (playerObj == null)
				{
					return;
				}
				playerTransformed = playerObj.transform;
			}

			Vector3 forwardProj = playerTransformed.forward;
			// Dropping y keeps only the yaw of the reference, so its pitch does not tilt the
			// offset.
			forwardProj.y = 0.0f;

			Quaternion q = Quaternion.LookRotation(forwardProj);
			p = q * p + playerTransformed.position;

			GameObject spawned = GameObject.Instantiate(this.spawnable, p, Quaternion.identity) as GameObject;
			Destroy(spawned, this.spawnableLifetime);
		}
	}
}
