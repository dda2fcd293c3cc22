/*
 * Places the party's characters on 3D slots in front of the UI camera while the character select
 * screen is open. Each serialized TransformSlotInfo ties a party slot to a scene transform and a
 * horizontal viewport position. Each frame, Update slides each transform sideways so it sits at
 * that screen position. On enable, the camp site's own characters are hidden and every slot is
 * filled from the party; later party changes refresh the slots until disable shows the camp site
 * characters again. Services come from Awake, which Unity runs before OnEnable.
 */
using System;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner
{
	using Random = UnityEngine.Random;

	public class CharacterSelectDisplay : MonoBehaviour
	{
		[Serializable]
		public class TransformSlotInfo
		{
			#region Data
			
			[SerializeField] private PartyService.Slots slot;
			[SerializeField] private Transform transform;
			[SerializeField] private float viewPortX;
			
			private AnimatedCharacterDisplay _animatedCharacterDisplay;

			/// <summary>
			/// Gets the slot.
			/// </summary>
			/// <value>The slot.</value>
			public PartyService.Slots Slot
			{
				get { return this.slot; }
			}

			/// <summary>
			/// Gets the transform.
			/// </summary>
			/// <value>The transform.</value>
			public Transform Transform
			{
				get { return this.transform; }
			}

			/// <summary>
			/// Gets the view port X.
			/// </summary>
			/// <value>The view port X.</value>
			public float ViewPortX
			{
				get { return this.viewPortX; }
			}

			/// <summary>
			/// Gets the animated character display.
			/// </summary>
			/// <value>The animated character display.</value>
			public AnimatedCharacterDisplay AnimatedCharacterDisplay
			{
				// Found among the slot transform's children on first access and cached for later
				// calls.
				get { return this._animatedCharacterDisplay ?? (this._animatedCharacterDisplay = this.transform.GetComponentInChildren<AnimatedCharacterDisplay>()); }
			}

			/// <summary>
			/// Gets or sets the character.
			/// </summary>
			/// <value>The character.</value>
			public Character Character { get; set; }
			#endregion
		}
		
		[SerializeField] private Camera uiCamera;
		[SerializeField] private TransformSlotInfo[] transformSlotInfos = null;
		
		private PartyService party;
		private CampSiteService campsiteService;
		
		#region Functionality
		public TransformSlotInfo[] TransformSlotInfos
		{
			get
			{
				return this.transformSlotInfos;
			}
		}
		
		public Camera UICamera
		{
			get
			{
				return this.uiCamera;
			}
		}
		#endregion

		#region Built-In State Overrides
		///<summary>Called when the script instance is being loaded.</summary>
		protected void Awake()
		{
			this.party = ServiceLocator.Instance.Get<PartyService>();
			this.campsiteService = ServiceLocator.Instance.Get<CampSiteService>();
		}

		///<summary>Called when the object becomes enabled and active.</summary>
		protected void OnEnable()
		{

			// Camp-site characters stay hidden for as long as this display is enabled; OnDisable
			// shows them again.
			this.campsiteService.CurrentCampSite.HideCharacters();
			this.UpdateParty();
			this.party.PartyChangedEvent += this.OnPartyChangedEvent;
		}

		///<summary>Called when the behaviour becomes disabled or inactive.</summary>
		protected void OnDisable()
		{
			this.campsiteService.CurrentCampSite.ShowCharacters();
			this.party.PartyChangedEvent -= this.OnPartyChangedEvent;
		}

		protected void Update()
		{

			for (int i = 0; i < this.transformSlotInfos.Length; i++)
			{
				TransformSlotInfo transformSlotInfo = this.transformSlotInfos[i];
				Transform transform = transformSlotInfo.Transform;

				// ViewPortX is a fraction of the screen width and 0.5 is the vertical middle; for
				// example, 0.25 aims the ray a quarter of the way across the screen.
				Ray ray = this.uiCamera.ViewportPointToRay(new Vector2(transformSlotInfo.ViewPortX, 0.5f));

				Plane plane = new Plane(transform.forward, transform.position);

				float dist;
				// Raycast returns false when the ray is parallel to the slot's plane or the plane
				// lies behind the camera; the transform then keeps its position.
				if (plane.Raycast(ray, out dist))
				{
					Vector3 p = ray.origin + ray.direction * dist;
					// Only x comes from the hit point; y and z stay where the transform was placed
					// in the scene.
					transform.position = new Vector3(p.x, transform.position.y, transform.position.z);
				}
			}
		}
		#endregion

		private void OnPartyChangedEvent()
		{
			this.UpdateParty();
		}

		private void UpdateParty()
		{
			foreach (TransformSlotInfo transformSlotInfo in this.transformSlotInfos)
			{
				Character newCharacter = this.party.GetCharacterAtSlot(transformSlotInfo.Slot);

				bool characterChanged = newCharacter != transformSlotInfo.Character;
				// A slot is refreshed when its party character differs from the one shown, or when
				// the slot is empty; an unchanged character is left as is.
				if (characterChanged && transformSlotInfo.Character != null)
				{
					this.UpdateSlot(transformSlotInfo, newCharacter);
				}
				else if (characterChanged && transformSlotInfo.Character == null)
				{
					this.UpdateSlot(transformSlotInfo, newCharacter);
				}
				else if (newCharacter == null)
				{
					this.UpdateSlot(transformSlotInfo, newCharacter);
				}
			}
		}

		private void UpdateSlot(TransformSlotInfo transformSlotInfo, Character newCharacter)
		{
			// The old character's display is cleared before a new one is shown; a null
			// newCharacter leaves the slot cleared and records null.
			if (transformSlotInfo.Character != null)
			{
				transformSlotInfo.AnimatedCharacterDisplay.Clear();
			}

			if (newCharacter != null)
			{
				transformSlotInfo.AnimatedCharacterDisplay.DisplayCharacter(newCharacter);
			}
			else
			{
				transformSlotInfo.Character = null;
				return;
			}

			transformSlotInfo.Character = newCharacter;
		}
	}
}
