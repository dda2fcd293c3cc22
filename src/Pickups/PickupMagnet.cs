using System;
using System.Collections.Generic;
using Hippo;
using MazeRunner;
using UnityEngine;

namespace Pickups 
{
	/// <summary>
	/// This class defines an invisible magnet around the player, with a specified range and speed.
	/// It detects pickups around the player that it should attract. It validates these pickups,
	/// and then moves them towards the player.
	/// </summary>
	public class PickupMagnet : IDisposable
	{
		private const float MIN_DIST_FOR_PICKUP = 0.5f;

		private readonly GameObject player;
		private readonly Transform playerTransform;
		private readonly float range;
		private readonly float speed;

		private GameObject colliderObject;

		private List<Pickup> attractingItems = new List<Pickup>();

		public PickupMagnet(GameObject player, float range, float speed)
		{
			this.player = player;
			this.playerTransform = player.transform;
			this.range = range;
			this.speed = speed;

			Initialize();
		}

		public bool Valid
		{
			get
			{
				return this.player != null;
			}
		}

		/// <summary>
		/// Initializes the collider that is responsible for detecting when we should attract a pickup.
		/// </summary>
		public void Initialize()
		{
			if (this.colliderObject == null)
			{
				this.colliderObject = CreateChildObject("MagnetCollider", LayerMask.NameToLayer("PickupMagnet"), this.player);
				this.colliderObject.AddComponent<ForwardTriggerEvents>().TriggerEntered += OnTriggerEnter;
				
				var sphereCollider = this.colliderObject.AddComponent<SphereCollider>();
				sphereCollider.isTrigger = true;
				sphereCollider.radius = this.range;

				var rb = this.colliderObject.AddComponent<Rigidbody>();
				rb.isKinematic = true;
			}
		}

		/// <summary>
		/// Moves each attracting pickup closer to the player\s position. When the pickup is close enough, picks it up.
		/// </summary>
		public void Update()
		{
			// validate if the player has been destroyed; if so, we no longer need to update anything.
			if (this.playerTransform == null)
			{
				return;
			}

			for (var i = this.attractingItems.Count - 1; i >= 0; --i)
			{
				var item = this.attractingItems[i];

				// Validate if the item hasn't been destroyed; if it has, remove it from our list.
				if (item == null || item.gameObject == null || item.Pickedup)
				{
					this.attractingItems.RemoveAt(i);
					continue;
				}

				// Move the item a bit closer
				var trans = item.Trans;

                var dist = Vector3.Distance(trans.position, this.playerTransform.position);
                if (dist > 0 && dist < 10000)
                {
                    var factor = Mathf.Max(1.0f - dist / this.range, MIN_DIST_FOR_PICKUP / this.range);
                    trans.position = Vector3.MoveTowards(trans.position, this.playerTransform.position, this.speed * factor * Time.deltaTime);
                }

				// When the item is close enough; pick it up
				if (Vector3.SqrMagnitude(trans.position - this.playerTransform.position) < MIN_DIST_FOR_PICKUP * MIN_DIST_FOR_PICKUP)
				{
					item.PickupItem();
				}
			}
		}

		public void Dispose()
		{
			if (this.colliderObject != null)
			{
				UnityEngine.Object.Destroy(this.colliderObject);
			}
		}

		/// <summary>
		/// Override this method to define custom validation logic for a specific buff.
		/// </summary>
		/// <param name="pickup">the pickup to validate</param>
		/// <returns>true when the pickup is valid, false otherwise</returns>
		protected virtual bool ValidatePickup(Pickup pickup)
		{
			return true;
		}

		/// <summary>
		/// Callback for when the player's magnet collides with something in our way.
		/// </summary>
		private void OnTriggerEnter(Collider other)
		{
			var item = other.GetComponentInChildren<Pickup>();
			if (item != null && ValidatePickup(item) && !this.attractingItems.Contains(item))
			{
				BeginAttractingPickup(item);
			}
		}

		/// <summary>
		/// Registers an item to be attracted towards the player.
		/// </summary>
		private void BeginAttractingPickup(Pickup item)
		{
			this.attractingItems.Add(item);
		}

		/// <summary>
		/// Creates a new child gameobject on the specified parent gameobject.
		/// </summary>
		/// <param name="name">The name of the child gameobject.</param>
		/// <param name="layer">The layer of the gameobject.</param>
		/// <param name="parent">The parent of the gameobject.</param>
		private static GameObject CreateChildObject(string name, int layer, GameObject parent)
		{
			var obj = new GameObject(name);
			obj.layer = layer;

			var t = obj.transform;
			t.SetParent(parent.transform);
			t.Reset();

			return obj;
		}
	}
}
