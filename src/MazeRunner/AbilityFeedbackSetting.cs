/*
 * Drives a HUD button that shows one party member's charge for a chargeable outfit ability.
 * SetAbility or SetData binds the ability and the character. From then on, Update keeps the fill
 * meter, the greyed-out sprite and the button's visibility in step, and toggles glow objects when
 * the charge reaches or leaves full. When the party selection changes, the activate or deactivate
 * animation plays. A click starts the ability only when the bound character is selected and the
 * ability is an activated one.
 */
using System;
using Boosts;
using P31RestKit;
using Player;
using Sticky.Util.BiDirectionalLocalization;
using Sticky.Utils;
using Sticky.Utils.Services;
using Store;
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
	public class AbilityFeedbackSetting : MonoBehaviour, IUIElementSetting, IUIElementSetting<AbilityFeedbackSetting.Data>
	{
		/// <summary>
		/// Holds an ability type name set in the editor and resolves it with Type.GetType; a null
		/// or empty name yields null, and SetData then does nothing.
		/// </summary>
		public class Data
		{
			[SerializeField]
			[TypeTag(typeof(OutfitAbilityBoost))]
			String ability;

			public Type AbilityType
			{
				get
				{
					if (String.IsNullOrEmpty(ability))
					{
						return null;
					}
					return Type.GetType(ability);
				}
			}
		}

		/// <summary>
		/// Pairs an ability type with the objects used as its glow; SetGlowActive touches a group
		/// only when its type matches the bound ability type, unless forced.
		/// </summary>
		[Serializable]
		class AbilityObjectGroup
		{
			public Type AbilityType
			{
				get
				{
					return ability;
				}
			}

			public GameObject[] ObjectsToEnable
			{
				get
				{
					return objectsToEnable;
				}
			}

			[SerializeField]
			[TypeDropdown(typeof(IBoost), null)]
			SerializedType ability;
			[SerializeField] GameObject[] objectsToEnable;
		}

		[SerializeField] Image maskImage;
		[SerializeField] Image progressImage;
		[SerializeField] Sprite progressBarSprite;
		[SerializeField] Sprite progressBarSpriteGreyout;
		[SerializeField] string id = "ability";

		[SerializeField] Image abilityImage;
		[SerializeField] string alternativeSpriteName;

		[SerializeField] Button activationButton;
		[SerializeField] Animation activeInactiveAnimation;
		[SerializeField] string activateAnimationName;
		[SerializeField] string deactivateAnimationName;
		[SerializeField] string fullyChargedAnimationName;
		[SerializeField] string notFullyChargedAnimationName;
		[SerializeField] GameObject[] enableObjectsOnAvailable;
		[SerializeField] AbilityObjectGroup[] gameObjectGroups;
		[SerializeField] GameObject abilityButton;

		/// <summary>
		/// Stays null until a chargeable ability is bound, and Update does nothing while it is
		/// null.
		/// </summary>
		ChargableOutfitAbilityBoost currentAbility;
		float highlightWeight;
		PartyService partyService;
		bool changedCharacter;
		Character associatedCharacter;
		bool wasSelected;
		Type currentAbilityType;

		const float PROGRESS_LERP_SPEED = 5.0f;
		const float COLOR_LERP_SPEED = 2.0f;
		const float HIGHLIGHT_SPEED = 1.4f;
		const float HIGHLIGHT_BRIGHTNESS = 0.7f;

		public string Id
		{
			get { return id; }
		}

		public ChargableOutfitAbilityBoost CurrentAbility
		{
			get { return currentAbility; }
		}

		bool CharacterSelected
		{
			get
			{
				return partyService.CurrentSelection == associatedCharacter;
			}
		}

		protected void Awake()
		{
			partyService = ServiceLocator.Instance.Get<PartyService>();
			partyService.SelectedChangedEvent += CharacterChanged;
			activationButton.onClick.AddListener(OnClick);
			activationButton.gameObject.SetActive(false);
			// Forced, so every group's glow objects start hidden before any ability type is known.
			SetGlowActive(false, true);
		}

		protected void OnDestroy()
		{
			partyService.SelectedChangedEvent -= CharacterChanged;
			if (activationButton != null)
			{
				activationButton.onClick.RemoveListener(OnClick);
			}
		}

		protected void Update()
		{
			if (currentAbility != null)
			{
				// The button shows only while the bound character is the current selection.
				activationButton.gameObject.SetActive(CharacterSelected);
				UpdateSpriteAndFillMeter();
				if (CharacterSelected)
				{
					var changedState = false;
					// The first object in enableObjectsOnAvailable stands for the glow state. When
					// its active flag disagrees with FullyCharged, the glow is switched and the
					// matching animation is cross-faded. If the array is empty, the glow is never
					// driven from here.
					if (enableObjectsOnAvailable.Length > 0 && 
					    (enableObjectsOnAvailable[0].activeSelf != currentAbility.FullyCharged))
					{
						SetGlowActive(currentAbility.FullyCharged);
						changedState = true;
					}
					if (changedState)
					{
						string anim = currentAbility.FullyCharged ? fullyChargedAnimationName : notFullyChargedAnimationName;
						activeInactiveAnimation.CrossFade(anim);
					}
				}
			}
		}

		public void SetData(Data data)
		{
			if (data.AbilityType != null)
			{
				var ability = ServiceLocator.Instance.Get(data.AbilityType) as ChargableOutfitAbilityBoost;
				if (ability != null)
				{
					SetAbility(ability);
				}
			}
		}

		public void SetAbility(IBoost ability, Character character = null)
		{
			// The type is stored before the cast, so a non-chargeable ability still changes which
			// glow group applies, while currentAbility keeps its old value.
			currentAbilityType = ability.GetType();
			if (character != null)
			{
				associatedCharacter = character;
			}
			else
			{
				// Without a character argument, the ability is tied to whoever is selected at the
				// moment of the call.
				associatedCharacter = partyService.CurrentSelection;
			}
			var charAbility = ability as ChargableOutfitAbilityBoost;
			if (charAbility == null)
				return;

			currentAbility = charAbility;
			abilityImage.sprite = ServiceLocator.Instance.Get<CommoditySpriteLibrary>().GetSprite(currentAbility.AbilityCommodity, alternativeSpriteName);

			if (!CharacterSelected)
			{
				// Set the Timeline animation so that the buttons are hidden correctly
				activeInactiveAnimation.Play(activateAnimationName);
				// Sampling applies the animation's state straight away, and Stop leaves the
				// objects posed there instead of playing the clip on.
				activeInactiveAnimation.Sample();
				activeInactiveAnimation.Stop();
			}

			activationButton.gameObject.SetActive(CharacterSelected);
			UpdateSpriteAndFillMeter();
			// Remembered so that CharacterChanged animates only when this character's selection
			// status flips.
			wasSelected = CharacterSelected;
		}

		public void Hide()
		{
			abilityButton.SetActive(false);
		}

		void CharacterChanged()
		{
			// Animations run only when this element's character gains or loses selection; a switch
			// between two other characters just refreshes the button.
			if (wasSelected != CharacterSelected)
			{
				var anim = CharacterSelected ? activateAnimationName : deactivateAnimationName;
				activeInactiveAnimation.Play(anim);
				wasSelected = CharacterSelected;

				SetGlowActive(CharacterSelected && currentAbility.FullyCharged);
			}

			activationButton.gameObject.SetActive(CharacterSelected);
		}

		/// <summary>
		/// Sets the glow objects of the group matching currentAbilityType, or of every group when
		/// force is set, and always sets all enableObjectsOnAvailable objects.
		/// </summary>
		void SetGlowActive(bool active, bool force = false)
		{
			for (int i = 0; i < gameObjectGroups.Length; i++)
			{
				if (gameObjectGroups[i].AbilityType == currentAbilityType || force)
				{
					for (int j = 0; j < gameObjectGroups[i].ObjectsToEnable.Length; j++)
					{
						gameObjectGroups[i].ObjectsToEnable[j].SetActive(active);
					}
				}
			}

			for (int i = 0; i < enableObjectsOnAvailable.Length; i++)
			{
				enableObjectsOnAvailable[i].SetActive(active);
			}
		}

		/// <summary>
		/// Returns true when any glow object in the group for the bound ability type is active.
		/// </summary>
		bool IsObjectVisible()
		{
			for (int i = 0; i < gameObjectGroups.Length; i++)
			{
				if (gameObjectGroups[i].AbilityType == currentAbilityType)
				{
					for (int j = 0; j < gameObjectGroups[i].ObjectsToEnable.Length; j++)
					{
						if (gameObjectGroups[i].ObjectsToEnable[j].activeSelf)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		void OnClick()
		{
			if (partyService.CurrentSelection == associatedCharacter)
			{
				// Only activated abilities can be started from the button; other chargeable
				// abilities ignore the click.
				var activeAbility = currentAbility as ActivatedOutfitAbilityBoost;
				if (activeAbility != null)
				{
					activeAbility.StartAbilityWithEvent();
				}
			}
		}

		void UpdateSpriteAndFillMeter()
		{
			if (associatedCharacter.IsAlive)
			{
				progressImage.sprite = progressBarSprite;
			}
			else
			{
				progressImage.sprite = progressBarSpriteGreyout;
			}
			// The mask fill shows the charge the ability reports for the bound character.
			maskImage.fillAmount = currentAbility.GetChargeForCharacter(associatedCharacter);
		}
	}
}
