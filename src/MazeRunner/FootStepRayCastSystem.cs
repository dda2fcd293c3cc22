/*
 * Watches the runner's feet: each frame a ray is cast down from every foot bone, and a foot that
 * finds ground within reach after being in the air raises FootDownEvent with the tag of the surface
 * it landed on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MazeRunner
{
	public class FootStepRayCastSystem : MonoBehaviour
	{
		public class FootInfo
		{
			public readonly Transform bone;
			public bool grounded;

			public FootInfo(Transform bone)
			{
				this.bone = bone;
			}
		}

		[SerializeField]
		private Transform[] footBones = new Transform[0];

		[SerializeField]
		private float groundDistance = 0.1f;

		[SerializeField]
		private LayerMask groundLayers;

		private readonly List<FootInfo> feet = new List<FootInfo>();

		public event Action<FootInfo, string> FootDownEvent = delegate { };

		public IEnumerable<FootInfo> Feet
		{
			get { return feet; }
		}

		protected void Awake()
		{
			foreach (var bone in footBones)
			{
				feet.Add(new FootInfo(bone));
			}
		}

		protected void Update()
		{
			foreach (var foot in feet)
			{
				RaycastHit hit;
				bool grounded = Physics.Raycast(foot.bone.position + Vector3.up * groundDistance, Vector3.down, out hit, groundDistance * 2f, groundLayers);
				if (grounded && !foot.grounded)
				{
					FootDownEvent(foot, hit.collider.tag);
				}
				foot.grounded = grounded;
			}
		}
	}
}
