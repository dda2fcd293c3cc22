/*
 * Drives one party slot on the runner select menu. It shows the slot's character name and outfit
 * logo, a silhouette when the slot is empty, or a lock with the stage that unlocks it. Slot1 is
 * always open, and the other slots open once the wallet holds their unlock commodity. Every frame,
 * the silhouette and glow move to the screen position of the matching camp-site character display.
 * A click on an open slot points the overview renderer at this slot and sends ToRunnerOverview
 * through the registered communication channel; labels refresh on each enable.
 */
using System;
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Localization;
using Sticky.Utils.Services;
using Store;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace MazeRunner
{
	/// <summary>
	/// Represents a character slot for the runner select menu
	/// </summary>
	public class CharacterSlot : MonoBehaviour, IPointerClickHandler, ICommunicant

	{
		#region Data
		// Renamed for understanidng.
		[FormerlySerializedAs("silhouetteTransform")]
		[SerializeField] private RectTransform counterScale = null;
		[SerializeField] private PartyService.Slots slot = PartyService.Slots.Slot1;
		[SerializeField] private GameObject lockedRoot = null;
		[SerializeField] private LocalizedText stageRequirement = null;
		[SerializeField] private RectTransform silhouetteRootTransform = null;
		[SerializeField] private RectTransform gloweRootTransform = null;
		[SerializeField] private Camera uiCamera = null;
		[SerializeField] private GameObject[] unlockedIndicatorGameObjects = null;
		[SerializeField] private LocalizedText characterName = null;
		[SerializeField] private LocalizedText lockedName = null;
		[SerializeField] private Image outfitLogo = null;
		[SerializeField] private GameObject outfitObject = null;

		private IEventDispatcher communicationChannel = null;
		private OverviewRendererService overviewService = null;
		private PartyService partyService = null;
		private ChapterService chapterService = null;
		private CampSiteService campSiteService = null;
		private CommodityDescriptionLibrary commodityDescriptionLibrary = null;
		private CommoditySpriteLibrary spriteLibrary = null;
		private Wallet wallet = null;
		private Canvas canvas = null;
		private UnlockedIndicator unlockedIndicator = null;

		#endregion
		#region Properties

		private CommodityType UnlockCommodityType
		{
			get
			{
				// Slot2 maps to its own unlock commodity and every other slot maps to the Slot3
				// one; Unlocked returns early for Slot1, so Slot1 never reaches this check.
				return this.slot == PartyService.Slots.Slot2 ? Commodities.UnlockRunnerSlot2 : Commodities.UnlockRunnerSlot3;
			}
		}

		private bool Unlocked
		{
			get
			{
				return this.slot == PartyService.Slots.Slot1 || this.wallet.GetCommodityQuantity(this.UnlockCommodityType).Quantity > 0f;
			}
		}
		#endregion

		#region Built-in State Overrides
		/// <summary>
		/// Called when the script instance is being loaded.
		/// </summary>
		protected void Awake()
		{
			this.partyService = ServiceLocator.Instance.Get<PartyService>();
			this.wallet = ServiceLocator.Instance.Get<Wallet>();
			this.chapterService = ServiceLocator.Instance.Get<ChapterService>();
			this.campSiteService = ServiceLocator.Instance.Get<CampSiteService>();
			this.commodityDescriptionLibrary = ServiceLocator.Instance.Get<CommodityDescriptionLibrary>();
			this.spriteLibrary = ServiceLocator.Instance.Get<CommoditySpriteLibrary>();
			this.overviewService = ServiceLocator.Instance.Get<OverviewRendererService>();

			this.canvas = this.GetComponentInParent<Canvas>();

			if (this.slot != PartyService.Slots.Slot1)
			{
				// Slot1 gets no indicator, so the field stays null for it and UpdateSlotInfo skips
				// rendering it.
				this.unlockedIndicator = new UnlockedIndicator(this.UnlockCommodityType, this.unlockedIndicatorGameObjects);
			}
		}

		/// <summary>
		/// Called when the object becomes enabled and active.
		/// </summary>
		protected void OnEnable()
		{
			// Labels and lock state are read only here, so they show the party and wallet as they
			// were when the slot was last enabled.
			this.UpdateSlotInfo();
		}

		/// <summary>
		/// Called once every player frame
		/// </summary>
		protected void Update()
		{
			this.PositionSilhouette();
		}
		#endregion

		#region Functionality

		/// <summary>
		/// Register communication channel.
		/// </summary>
		/// <param name="communicationChannel">Communication channel. Is the dispatcher that is used to talk with other CommunicationManagers.</param>
		public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
		{
			this.communicationChannel = communicationChannel;
		}

		/// <summary>Handle the button click.</summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			// Clicks on a locked slot are ignored. RegisterCommunicationChannel must have run
			// before an open slot is clicked, because the channel is used without a null check.
			if (this.Unlocked)
			{
				// Set up the overview area
				Character character = this.partyService.GetCharacterAtSlot(this.slot);
				this.overviewService.SetRenderFromCharacter(character);
				this.overviewService.CurrentSlot = this.slot;

				this.communicationChannel.Invoke(typeof(ToRunnerOverview), new ToRunnerOverview());
			}
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="MazeRunner.CharacterSlot"/>.
		/// </summary>
		public override string ToString()
		{
			Character character = this.partyService.GetCharacterAtSlot(this.slot);
			return string.Format("[CharacterSlot] {0}", character == null ? "null" : this.partyService.GetCharacterAtSlot(this.slot).CharacterIdentifier.Identifier);
		}

		/// <summary>
		/// Called when drawing gizmos. Called after the builtin renering is done but before the image effects.
		/// </summary>
		protected void OnDrawGizmos()
		{
			if (Application.isPlaying)
			{
				Gizmos.color = this.slot == PartyService.Slots.Slot1 ? Color.red : this.slot == PartyService.Slots.Slot2 ? Color.blue : Color.cyan;
				// The slot enum value is cast to an index, so the camp site's CharacterDisplays
				// are expected in slot order. Gizmos are drawn only in play mode because the
				// service is fetched in Awake.
				Gizmos.DrawSphere(this.campSiteService.CurrentCampSite.CharacterDisplays[(int) this.slot].transform.position, 0.1f);
			}
		}
		#endregion
		#region Private Functionality

		private void UpdateSlotInfo()
		{
			Character character = this.partyService.GetCharacterAtSlot(this.slot);
			
			// Name and outfit show for an occupied slot and the silhouette for an empty one; the
			// locked name is hidden in both cases.
			this.characterName.gameObject.SetActive(character != null);
			this.lockedName.gameObject.SetActive(false);
			this.outfitObject.gameObject.SetActive(character != null);
			this.counterScale.gameObject.SetActive(character == null);

			if (character != null)
			{
				this.UpdateCharacterNameAndLogo();
			}

			// lockedRoot is optional; when it is not assigned, lock state is not shown at all.
			if (this.lockedRoot != null)
			{
				this.lockedRoot.SetActive(!this.Unlocked);

				if (!this.Unlocked)
				{
					Tuple<ChapterService.Chapter, ChapterService.Stage> chapterStageTuple = this.chapterService.GetUnlockStage(this.UnlockCommodityType);
					// The stage is shown one higher than StageNumber, so a StageNumber of 4 reads
					// as 5.
					this.stageRequirement.SetVariable("value", new UnlocalizedStringItem((chapterStageTuple.Item2.StageNumber + 1).ToString()));
				}
			}

			if (this.unlockedIndicator != null)
			{
				this.unlockedIndicator.Render();
			}
		}

		private void UpdateCharacterNameAndLogo()
		{
			Character character = this.partyService.GetCharacterAtSlot(this.slot);

			CommodityInstance abilityInstance = character.OutfitInstance;

			// The logo uses the outfit's first ability-tagged stat, so the outfit needs at least
			// one such stat or the index below fails.
			List<CommodityQuantity> quantities = new List<CommodityQuantity>(abilityInstance.GetStats(Tags.AbilityTag));

			outfitLogo.sprite = spriteLibrary.GetSprite(quantities[0].Type);

			// Runs after UpdateSlotInfo has enabled the outfit object, so an outfit carrying the
			// no-ability stat overrides that and hides it.
			if (abilityInstance.GetStat(Commodities.AbilityNone) > 0)
			{
				outfitObject.gameObject.SetActive(false);
			}

			this.characterName.UpdateText(this.commodityDescriptionLibrary.GetCommodityName(character.CharacterIdentifier));
		}
		
		private void PositionSilhouette()
		{

			// Dividing by the canvas's x scale keeps this rect at a constant world size; for
			// example, a canvas scale of 0.5 gives a local scale of 2.
			this.counterScale.localScale = Vector3.one / this.canvas.transform.localScale.x;
			// The 3D character display's world position is turned into screen pixels through the
			// world camera, then into a point on the parent rect's plane through the UI camera.
			Vector3 cinematicPostion = this.campSiteService.CurrentCampSite.CharacterDisplays[(int) this.slot].transform.position;
			cinematicPostion = this.campSiteService.CurrentCampSite.WorldCamera.WorldToScreenPoint(cinematicPostion);

			Vector3 targetPosition = Vector3.zero;
			RectTransformUtility.ScreenPointToWorldPointInRectangle(this.transform.parent as RectTransform, cinematicPostion, this.uiCamera, out targetPosition);
			this.silhouetteRootTransform.position = targetPosition;
			this.gloweRootTransform.position = targetPosition;
		}
		
		#endregion
	}
}
