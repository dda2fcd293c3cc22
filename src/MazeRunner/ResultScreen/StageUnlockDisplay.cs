/*
 * Fills the reward panel for a stage. It picks the unlock source (the last completed stage or the
 * current one) and chooses one unlock, preferring anything that isn't currency. It then sets its
 * sprite and description, the reached stage number and the score multiplier, and shows the outfit,
 * slot or default follow-up object. Setup runs through OnInitialize, either from the slide
 * controller or on enable when startOnEnable is set. The display routine ends at once.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

using Sticky.Utils;
using Sticky.Utils.Localization;
using Sticky.Utils.Services;
using Store;

namespace MazeRunner.ResultScreen {
	
	public class StageUnlockDisplay : ResultScreenSlide {
		
		// --- SERIALIZED FIELDS
		
		[SerializeField] private bool startOnEnable;
		/// <summary>
		/// When set, unlocks come from the last completed stage, and nothing is shown if there is
		/// no previous stage.
		/// </summary>
		[SerializeField] private bool showPreviousUnlock;

		[SerializeField] private UnityEngine.UI.Image rewardImage;
		[SerializeField] private Sprite hardCurrencySprite;
		[SerializeField] private LocalizedText rewardDescription;
		[SerializeField] private LocalizedText reachedStage;

		[SerializeField] private GameObject defaultUnlockObject;
		[SerializeField] private GameObject outfitUnlockObject;
		[SerializeField] private GameObject slotUnlockObject;

		[SerializeField] private LocalizedText multiplierText;
		
		// --- PRIVATE FIELDS
		
		private IStageUnlocksService unlocksService;

		private StageService stageService;
		private ScoreTrackerService scoreTrackerService;
		private CommodityDescriptionLibrary commodityDescriptionLibrary;
		private CommoditySpriteLibrary commoditySpriteLibrary;
		
		// -- UNITY LIFECYCLE

		public override void OnInitialize() {
			if (showPreviousUnlock) {
				unlocksService = ServiceLocator.Instance.Get<LastCompletedStageUnlocksService>();
			} else {
				unlocksService = ServiceLocator.Instance.Get<StageUnlocksService>();
			}
			
			stageService = ServiceLocator.Instance.Get<StageService>();
			scoreTrackerService = ServiceLocator.Instance.Get<ScoreTrackerService>();
			commodityDescriptionLibrary = ServiceLocator.Instance.Get<CommodityDescriptionLibrary>();
			commoditySpriteLibrary = ServiceLocator.Instance.Get<CommoditySpriteLibrary>();

			SetDisplay();
		}

		protected override IEnumerator DoDisplayRoutine() {
			yield break;
		}
		
		protected override void DisplayEnd() {
		}

		protected void OnEnable() {
			if (startOnEnable) {
				// Each call fetches the services again and redraws, so the panel may be filled
				// twice: once here and once from the controller.
				OnInitialize();
			}
		}

		// -- PRIVATE METHODS

		private void SetDisplay() {
			if (showPreviousUnlock) {
				StageService stageService = ServiceLocator.Instance.Get<StageService>();
				ChapterService.Stage previousStage = stageService.PreviousStage;
				// With no previous stage the panel is left untouched.
				if (previousStage == null) {
					Debug.Log("No previous stage!");
					return;
				}
			}

			// An empty unlock list also leaves the panel untouched.
			if (unlocksService.Unlocks.Any()) {
				// ignore hard and soft currency for display
				CommodityQuantity cq = unlocksService.Unlocks.First();
				foreach (CommodityQuantity unlock in unlocksService.Unlocks) {
					if (unlock.Type != Commodities.SoftCurrency && 
					    unlock.Type != Commodities.HardCurrency) {
						cq = unlock;
						break;
					}
				}

				StringItem descriptionString = GetDescription(cq);

				// hardCurrencySprite is an optional override; without it the sprite library is
				// used.
				if (cq.Type == Commodities.HardCurrency && hardCurrencySprite != null) {
					rewardImage.sprite = hardCurrencySprite;
				} else {
					rewardImage.sprite = GetSprite(cq);
				}

				if (rewardDescription != null) {
					if (cq.Type == Commodities.HardCurrency) {
						// Appends the amount, e.g. a name followed by " +5", as unlocalized text
						// built from the cast description.
						descriptionString = new UnlocalizedStringItem(
							(string)descriptionString + " +" + cq.Quantity
						);
					}
					rewardDescription.UpdateText(descriptionString);
				}

				if (reachedStage != null) {
					// Uses CurrentStage even when the previous stage's unlock is shown.
					reachedStage.SetVariable(
						"value",
						new UnlocalizedStringItem(
							string.Empty + stageService.CurrentStage.StageNumber
						)
					);
				}

				StageScoreMultiplier stageMultiplier = scoreTrackerService.GetScoreModifier<StageScoreMultiplier>();
				// The multiplier text is left unchanged when no StageScoreMultiplier modifier is
				// present.
				if (stageMultiplier != null) {
					multiplierText.UpdateText(
						new UnlocalizedStringItem(
							"X" + stageMultiplier.CurrentMultiplier
						)
					);
				}

				EnableNextButton(cq.Type);
			}
		}
		
		private Sprite GetSprite(CommodityQuantity cq) {
			return this.commoditySpriteLibrary.GetSprite(cq.Type);
		}
		
		private StringItem GetDescription(CommodityQuantity cq) {
			return this.commodityDescriptionLibrary.GetCommodityName(cq);
		}
		
		private void EnableNextButton (CommodityType type) {
			outfitUnlockObject.SetActive(type.HasTag(Tags.OutfitUnlockTag));
			slotUnlockObject.SetActive(type.HasTag(Tags.SlotTag));

			// The default object appears only when neither tag is present. A type with both tags
			// shows both the outfit and slot objects.
			defaultUnlockObject.SetActive(!type.HasTag(Tags.OutfitUnlockTag) && !type.HasTag(Tags.SlotTag));
		}
	}
}
