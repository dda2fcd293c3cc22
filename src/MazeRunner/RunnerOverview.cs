/*
 * Drives a character and outfit picker for the party slot given by
 * OverviewRendererService.CurrentSlot. Start resolves the services and records the slot's original
 * character and outfit so Cancel can restore them. It then builds character tiles from the
 * catalog's character transactions and, when the slot holds an owned character, outfit tiles from
 * the wallet. Picking an owned character puts it in the slot and carries the outfit across.
 * Picking an unowned one previews it in its default outfit and wires the buy button to its
 * transaction; a successful purchase places the bought character in the slot and rebuilds the
 * view.
 */
namespace MazeRunner
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using StickyUtils=Sticky.Utils;
	using Sticky.Utils;
	using Sticky.Utils.Flow;
	using Store;
	using GalvaVik;
	using SLinq;

	public class RunnerOverview: MonoBehaviour, StickyUtils.ICommunicant, ILayerStackInteractor
	{
		[SerializeField] private Transform outfitArea = null;
		[SerializeField] private Transform buyCharacterArea = null;

		[SerializeField, UIElementID] private string tileButtonPrefab = null;

		[SerializeField] private Transform partyButtonArea = null;
		[SerializeField] private Transform outfitButtonArea = null;

		[SerializeField] private LocalizedText characterDescription = null;
		[SerializeField] private LocalizedText characterName = null;
		[SerializeField] private LocalizedText outfitName = null;

		[SerializeField] private UIElement buybutton = null;
		[SerializeField] private FlowCanvas boughtCharacterLayer = null;

		[SerializeField] private UIElement doneButton = null;
		[SerializeField] private UIElement cancelButton = null;

		private Catalog catalog = null;
		private Wallet wallet = null;
		private FlowLayerStack flowLayerStack = null;
		private PartyService party = null;
		private RecentTransactionsService recentTransactions;
		private UIElementBuilderService builderService = null;
		private OverviewRendererService overviewService = null;
		private CharacterCollection characterCollectionService = null;
		private PaletteService palletteService = null;
		private Store.CommodityDescriptionLibrary descriptionLibrary = null;
		private Store.CommoditySpriteLibrary spriteLibrary = null;
		private StickyUtils.IEventDispatcher communicationChannel = null;
		private Store.Transaction characterTransaction;

		/// <summary>
		/// Transaction and callback popped from RecentTransactionsService by PushTransaction;
		/// TransactionCallback forwards buy-button results to this callback.
		/// </summary>
		private RecentTransactionsService.TransactionCallbackPair pair;
		/// <summary>
		/// Set true by the first PushTransaction, so every later call detaches TransactionCallback
		/// from the buy button before it may attach it again, keeping it subscribed at most once.
		/// </summary>
		private bool removeCallback;
		private UIElementCommodityInstanceButton prevHighlightedCharacter = null;
		private UIElementCommodityInstanceButton prevHighlightedOutfit = null;
		/// <summary>
		/// Last character type handled by OnSelectCharacter; picking the same type again returns
		/// early without any change.
		/// </summary>
		private Store.CommodityType lastCharacterType;

		/// <summary>
		/// Character and outfit in the slot when the screen opened; originalCharacter stays null
		/// for an empty slot, and in that case Cancel removes whatever was placed instead.
		/// </summary>
		private Store.CommodityInstance originalCharacter;
		private Store.CommodityInstance originalOutfit;
		/// <summary>
		/// Outfit worn before the latest outfit change or before switching to an unowned preview;
		/// it is restored when an owned character is next placed after such a preview.
		/// </summary>
		private Store.CommodityInstance previousOutfit;

		/// <summary>
		/// Whether the slot currently holds an owned character rather than an unowned preview; the
		/// next character pick reads it to decide between swapping outfits and restoring one.
		/// </summary>
		private bool lastSelectedIsBought;

		/// <summary>
		/// Maps a character type to its tile's button; SetupGraphicsParty rebuilds it and
		/// GetCharacterButton reads it.
		/// </summary>
		private Dictionary<Store.CommodityType, UnityEngine.UI.Button> characterButtonLookup;

		/// <summary>
		/// Order matters: services must be resolved before InitVariables reads the current
		/// character, and both must run before Init builds the tiles.
		/// </summary>
		protected void Start()
		{
			InitServices();
			InitVariables();
			Init();
		}

		public void RegisterCommunicationChannel(StickyUtils.IEventDispatcher communicationChannel)
		{
			this.communicationChannel = communicationChannel;
		}

		public void RegisterFlowLayerStack(FlowLayerStack flowLayerStack)
		{
			this.flowLayerStack = flowLayerStack;
		}

		private void InitServices()
		{
			catalog = StickyUtils.Services.ServiceLocator.Instance.Get<Catalog>();
			wallet = StickyUtils.Services.ServiceLocator.Instance.Get<Wallet>();
			recentTransactions = StickyUtils.Services.ServiceLocator.Instance.Get<RecentTransactionsService>();
			builderService = StickyUtils.Services.ServiceLocator.Instance.Get<UIElementBuilderService>();
			overviewService = StickyUtils.Services.ServiceLocator.Instance.Get<OverviewRendererService>();
			descriptionLibrary = StickyUtils.Services.ServiceLocator.Instance.Get<Store.CommodityDescriptionLibrary>();
			spriteLibrary = StickyUtils.Services.ServiceLocator.Instance.Get<Store.CommoditySpriteLibrary>();
			characterCollectionService = StickyUtils.Services.ServiceLocator.Instance.Get<CharacterCollection>();
			palletteService = StickyUtils.Services.ServiceLocator.Instance.Get<PaletteService>();
			party = StickyUtils.Services.ServiceLocator.Instance.Get<PartyService>();
		}

		private void InitVariables()
		{
			removeCallback = false;
			characterButtonLookup = new Dictionary<Store.CommodityType, UnityEngine.UI.Button>();

			// The slot counts as bought when it already holds a character; an empty slot leaves
			// originalCharacter and originalOutfit null.
			lastSelectedIsBought = this.GetCurrentCharacter() != null;
			if(lastSelectedIsBought)
			{
				originalCharacter = GetCurrentCharacter().Instance;
				originalOutfit = GetCurrentCharacter().OutfitInstance;
			}

			doneButton.Get<StickyButton>().Subscribe(OnDoneButtonClicked);
			cancelButton.Get<StickyButton>().Subscribe(OnCancelButtonClicked);
		}

		private void Init()
		{
			// The renderer reports IsNullCharacter for an empty slot, which shows the buy area
			// instead of the outfit area and skips building outfit tiles.
			overviewService.SetRenderFromCharacter(GetCurrentCharacter());
			bool isInstanced = !overviewService.IsNullCharacter;
			this.InstancedCharacterView(isInstanced);
			this.SetupGraphicsParty();
			if(isInstanced)
			{
				this.SetupGraphicsOutfits();
				this.characterName.UpdateText(this.descriptionLibrary.GetCommodityName(this.overviewService.CurrentCharacter));
			}
		}

		/// <summary>
		/// Returns null when no tile was built for the type, for example because that character
		/// sits in another slot.
		/// </summary>
		public UnityEngine.UI.Button GetCharacterButton(Store.CommodityType characterType)
		{
			UnityEngine.UI.Button button = null;
			this.characterButtonLookup.TryGetValue(characterType, out button);
			return button;
		}

		private void OnDoneButtonClicked()
		{
			communicationChannel.Invoke(typeof(MazeRunner.ToPartySelect), new MazeRunner.ToPartySelect());
		}

		private void OnCancelButtonClicked()
		{
			// If there was an original character, put it back with its original outfit; otherwise
			// the slot started empty, so any owned pick gets its default outfit back and is
			// removed from the party.
			if(originalCharacter != null)
			{
				party.AddCharacter(originalCharacter, overviewService.CurrentSlot);
				Character character= GetCurrentCharacter();
				character.AssignOutfit(originalOutfit);
			}
			else
			{
				Character prevCharacter = GetCurrentCharacter();
				if(lastSelectedIsBought)
				{
					Store.CommodityInstance def = GetMyDefaultOutfit(prevCharacter);
					prevCharacter.AssignOutfit(def);
				}
				party.RemoveCharacter(prevCharacter);
			}
			communicationChannel.Invoke(typeof(MazeRunner.ToPartySelect), new MazeRunner.ToPartySelect());
		}

		private void InstancedCharacterView(bool isEnabled)
		{
			outfitArea.gameObject.SetActive(isEnabled);
			buyCharacterArea.gameObject.SetActive(!isEnabled);

			// The two views are exclusive: outfits and Done show for an owned character, while the
			// buy area and Cancel show otherwise.
			this.DoneCancelButtonView(isEnabled);
		}

		private void DoneCancelButtonView(bool isEnabled)
		{
			doneButton.gameObject.SetActive(isEnabled);
			cancelButton.gameObject.SetActive(!isEnabled);
		}

		private void UpdateBuyArea(Store.CommodityType type)
		{
			// The title placeholder of the color tag is filled with an empty string, so only the
			// description text shows, under a blank colored line.
			this.characterDescription.UpdateText(new Sticky.Utils.Localization.UnlocalizedStringItem(string.Format("\n<color=#E3A62BFF>{0}</color>\n{1}", string.Empty, this.descriptionLibrary.GetCommodityDescription(type).Value))); //Requested no title 
		}

		/// <summary>
		/// prev is passed by ref so the caller's highlight field points at the new button, leaving
		/// one highlighted tile per group.
		/// </summary>
		private void ManageHighlight(UIElementCommodityInstanceButton button, ref UIElementCommodityInstanceButton prev)
		{
			if(prev != null)
			{
				prev.SetHighlight(false);
			}
			button.SetHighlight(true);
			prev = button;
		}

		private void SetupGraphicsOutfits()
		{
			// Outfit tiles are rebuilt from scratch on every call, and the reversed list makes
			// them appear in reverse wallet order.
			this.outfitButtonArea.DestroyChildren();
			List<CommodityInstance> allOutfits = wallet.GetCommodityInstanceByTag(Tags.OutfitTag).ToList();

			Character character = this.GetCurrentCharacter();

			allOutfits.Reverse();
			foreach(CommodityInstance outfit in allOutfits)
			{
				// A per-iteration copy gives each press lambda its own outfit; button is likewise
				// declared inside the loop for the same reason.
				CommodityInstance outfitInstance = outfit;

				// Do not build if it is being worn by another character
				if(WornByOthers(outfitInstance))
					continue;

				//Do not build default if both the person is being managed
				//and the Default is not mine (default == as intended)
				if(DefaultAndNotMine(outfitInstance))
					continue;

				UIElementPrefab button;

				button = builderService.Build(tileButtonPrefab, outfitButtonArea);
				// Clears pressed data left on the built tile before this outfit's handler is
				// added.
				button.Get<StickyButton>().ClearOnPressedData();
				button.Get<StickyButton>().onPointerPressed += () => { this.OnSelectOutfit(outfitInstance, button); };

				var uiInstanceButton = button.Get<UIElementCommodityInstanceButton>();
				uiInstanceButton.SetData(outfitInstance);

				// Non-default outfits show the icon of their first stat tagged as an ability.
				if (outfitInstance.CommodityType != Commodities.OutfitDefault)
				{
					var outfitModifierList = outfitInstance.GetStats(Tags.AbilityTag).ToList();
					uiInstanceButton.TypeIcon = spriteLibrary.GetSprite(outfitModifierList[0].Type, string.Empty);
					uiInstanceButton.ActivateProperty(UIElementCommodityInstanceButton.UIProperty.TypeIcon, true);
				}

				//Autoselect
				if(character.OutfitInstance == outfitInstance)
					this.OnSelectOutfit(outfitInstance, button);
			}
		}

		private void SetupGraphicsParty()
		{
			this.partyButtonArea.DestroyChildren();
			this.characterButtonLookup.Clear();
			// Tiles come from catalog transactions, not from the wallet, so unowned characters
			// also get tiles; characters placed in other slots are skipped.
			List<Transaction> transactions = catalog.FindTransactions(Tags.CharacterTag);

			Character character = this.GetCurrentCharacter();
			foreach(Store.Transaction transaction in transactions)
			{
				// A per-iteration copy so each press lambda captures its own transaction.
				Store.Transaction avoidForeachDelegateError = transaction;
				UIElementPrefab button;
				Store.CommodityType type = new Store.CommodityType(avoidForeachDelegateError.Identifier);

				// Do not build if the character is being used at another teammate position
				if(CharacterIsAtAnotherSlot(type))
					continue;

				button = builderService.Build(tileButtonPrefab, partyButtonArea);
				button.Get<StickyButton>().ClearOnPressedData();
				button.Get<Sticky.Utils.StickyButton>().onPointerPressed += () => { this.OnSelectCharacter(avoidForeachDelegateError, wallet, button); };
				characterButtonLookup[type] = button.Get<Sticky.Utils.StickyButton>();

				//Force Autoselect first
				if(overviewService.IsNullCharacter)
				{
					// Selects tiles as they are built while the renderer has no character, which
					// auto-picks the first character for an empty slot.
					OnSelectCharacter(avoidForeachDelegateError, wallet, button);
				}

				var uiButton = button.Get<UIElementCommodityInstanceButton>();
				uiButton.SetData(avoidForeachDelegateError);
				uiButton.ActivateProperty(UIElementCommodityInstanceButton.UIProperty.NameText, false);
				uiButton.ActivateProperty(UIElementCommodityInstanceButton.UIProperty.Cost, false);

				//Autoselect
				if(character != null && character.CharacterIdentifier == type)
				{
					// Highlights the tile of the character already in the slot.
					this.ManageHighlight(uiButton, ref prevHighlightedCharacter);
				}
			}
		}

		private void OnSelectOutfit(Store.CommodityInstance commodityInstance, UIElementPrefab button)
		{
			Character character = this.GetCurrentCharacter();
			// Remembers the replaced outfit so a later character pick can restore it.
			previousOutfit = character.OutfitInstance;
			character.AssignOutfit(commodityInstance);
			overviewService.SetRenderFromCharacter(character);
			this.outfitName.UpdateText(this.descriptionLibrary.GetCommodityName(commodityInstance.CommodityType));
			if(button != null)
				this.ManageHighlight(button.Get<UIElementCommodityInstanceButton>(), ref prevHighlightedOutfit);
			// Any outfit change shows Done and hides Cancel.
			this.DoneCancelButtonView(true);
		}

		private void OnSelectCharacter(Store.Transaction transaction, Store.Inventory context, UIElementPrefab button)
		{
			//Need Instance and not transaction
			Store.CommodityType commodityType = new Store.CommodityType(transaction.Identifier);
			// Only owned characters have a wallet instance; null means the character is only
			// previewed from its transaction.
			Store.CommodityInstance charInstance = wallet.GetCommodityInstanceByType(transaction.Identifier).FirstOrDefault();

			Character character = this.GetCurrentCharacter();

			//Repeated choice.
			if( commodityType == lastCharacterType)
			{
				return;
			}
			lastCharacterType = commodityType;

			overviewService.SelectCharacter(commodityType);
			this.characterName.UpdateText(this.descriptionLibrary.GetCommodityName(overviewService.CurrentCharacter));

			bool isInstanced = charInstance != null;

			this.InstancedCharacterView(isInstanced);

			//NON INSTANCED CHARACTER IN TEAMMATE SLOT
			if(!isInstanced)
			{
				// The owned character stays in the party slot, but it is put back into its default
				// outfit, and its current outfit is kept in previousOutfit.
				if(lastSelectedIsBought)
				{
					//We revert to default Outfit
					previousOutfit = character.OutfitInstance;
					Store.CommodityInstance def = GetMyDefaultOutfit(character);
					character.AssignOutfit(def);
				}
				overviewService.SelectOutfit(Commodities.OutfitDefault);
				overviewService.SelectColor(palletteService.GetDefaultColorForCharacter(transaction), false);
				this.UpdateBuyArea(commodityType);

				// Wires the buy button to this character's transaction.
				this.PushTransaction(transaction);
			}
			else
			{
				// After an owned character, SwapOutfits carries the outfit across. After a
				// preview, the new character is placed and restored to previousOutfit. Example: A
				// wears outfit X, then previewing unowned B stores X, then picking owned C gives C
				// outfit X.
				if(lastSelectedIsBought)
					//SWAP IN THE PARTY
					this.SwapOutfits(charInstance);
				else 
				{
					party.AddCharacter(charInstance, this.overviewService.CurrentSlot);
					if(previousOutfit != null)
					{
						Character current = GetCurrentCharacter();
						//We have something to revert (something non default)
						if(previousOutfit.CommodityType != Commodities.OutfitDefault)
						{
							current.AssignOutfit(previousOutfit);
						}
						else
						{
							Store.CommodityInstance def = GetMyDefaultOutfit(current);
							current.AssignOutfit(def);
						}
					}
				}
				// Re-renders and rebuilds the outfit tiles, because the slot's character and worn
				// outfit may have changed.
				overviewService.SetRenderFromCharacter(GetCurrentCharacter());
				this.SetupGraphicsOutfits();
			}
			// Updated only after the branches above, which must read the value from the previous
			// pick.
			lastSelectedIsBought = isInstanced;

			if(button != null)
				this.ManageHighlight(button.Get<UIElementCommodityInstanceButton>(), ref prevHighlightedCharacter);
		}

		/// <summary>
		/// Strips the outgoing character to its default first, so its outfit is freed before the
		/// newcomer takes the slot. A default outfit is not carried across: the newcomer gets its
		/// own default, matched by its own default color.
		/// </summary>
		private void SwapOutfits(Store.CommodityInstance newCharacter)
		{
			Character current = GetCurrentCharacter();

			Store.CommodityInstance previousOutfit = current.OutfitInstance;
			Store.CommodityInstance def = GetMyDefaultOutfit(current);

			current.AssignOutfit(def);
			party.AddCharacter(newCharacter, overviewService.CurrentSlot);

			Character toReEquip = GetCurrentCharacter();

			if(previousOutfit.CommodityType != Commodities.OutfitDefault)
				toReEquip.AssignOutfit(previousOutfit);
			else
			{
				Store.CommodityInstance newEquipDefaultOutfit = GetMyDefaultOutfit(toReEquip);
				toReEquip.AssignOutfit(newEquipDefaultOutfit);
			}
		}

		private Character GetCurrentCharacter()
		{
			// Returns whatever the party holds at the renderer's current slot; Init treats a null
			// result as an empty slot.
			return party.GetCharacterAtSlot(overviewService.CurrentSlot);
		}

		private bool CharacterIsAtAnotherSlot(Store.CommodityType characterCommodityType)
		{
			// Checks every slot except the one being edited.
			for(int i = 0; i < party.MaxSlots; ++i)
			{
				PartyService.Slots slot = (PartyService.Slots)i;
				
				//Current slot doesn't count
				if(slot == overviewService.CurrentSlot)
					continue;
				
				var playerAtSlot = party.GetCharacterAtSlot(slot);
				if(playerAtSlot != null && playerAtSlot.CharacterIdentifier == characterCommodityType)
				{

					return true;
				}
			}
			return false;
		}

		private bool WornByOthers(Store.CommodityInstance outfitInstance)
		{
			List<MazeRunner.Character> characters = this.characterCollectionService.AvailableCharacters as List<MazeRunner.Character>;
			foreach(MazeRunner.Character character in characters)
			{
				// An outfit counts as worn by others when any available character other than the
				// renderer's current one has it equipped.
				if(character.CharacterIdentifier != this.overviewService.CurrentCharacter && character.OutfitInstance == outfitInstance)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Default outfits are told apart by palette color, so a default outfit is hidden unless
		/// its color equals the current character's default color.
		/// </summary>
		private bool DefaultAndNotMine(Store.CommodityInstance outfitInstance)
		{
			//Not the default.
			if(outfitInstance.CommodityType != Commodities.OutfitDefault)
				return false;

			//Default checking
			PaletteService.PaletteColor defaultColor = this.palletteService.GetDefaultColorForCharacter(this.GetCurrentCharacter().Instance.AssociatedTransaction);
			PaletteService.PaletteColor colorChecking = this.palletteService.GetOutfitColor(outfitInstance);
			if(defaultColor.Equals(colorChecking))
				return false;
			return true;
		}

		/// <summary>
		/// Returns the first wallet outfit of any kind whose palette color equals the person's
		/// default color, or null when none matches.
		/// </summary>
		private Store.CommodityInstance GetMyDefaultOutfit(MazeRunner.Character person)
		{
			PaletteService.PaletteColor defaultColor = this.palletteService.GetDefaultColorForCharacter(person.Instance.AssociatedTransaction);
			PaletteService.PaletteColor finalCheck;
			List<Store.CommodityInstance> allcombinations = wallet.GetCommodityInstanceByTag(Tags.OutfitTag).ToList();
			foreach(var comb in allcombinations)
			{
				finalCheck = palletteService.GetOutfitColor(comb);
				if(defaultColor.Equals(finalCheck))
					return comb;
			}
			return null;
		}

		private void PushTransaction(Store.Transaction transaction)
		{
			//Preemtive Is Bought check
			if(removeCallback)
			{
				WalletTransactionButton buywt = buybutton.Get<WalletTransactionButton>();
				buywt.OnTransactionResult -= TransactionCallback;
			}
			removeCallback = true;
			// Pushes the transaction with OnBuyCharacterCompleted and pops the service's entry
			// into pair. The buy button is wired only when that popped transaction carries the
			// instanced tag.
			recentTransactions.Push(transaction, this.OnBuyCharacterCompleted);
			pair = recentTransactions.Pop();

			//We have another pending Transaction
			if(pair.Transaction.HasTags(Tags.InstancedTag))
			{
				WalletTransactionButton wt = buybutton.Get<WalletTransactionButton>();
				wt.SetData(pair.Transaction);
				wt.OnTransactionResult += TransactionCallback;
			}
		}

		private void TransactionCallback(Store.Inventory i, Store.Transaction t, Store.TransactionResult tr)
		{
			// For transactions pushed here, this callback is OnBuyCharacterCompleted.
			pair.Callback(i, t, tr);
		}

		private void OnBuyCharacterCompleted(Store.Inventory context, Transaction transaction, Store.TransactionResult errorData)
		{
			// A failed purchase is only logged, and the preview stays as it was.
			if(errorData.HasErrors)
			{
				Debug.Log("Buy character failed!" + errorData.ToString());
				return;
			}
			recentTransactions.Push(transaction, null);
			// Shows the bought-character layer; this needs flowLayerStack to have been registered.
			flowLayerStack.PushLayer(boughtCharacterLayer);

			Store.CommodityInstance charInstance = wallet.GetCommodityInstanceByType(transaction.Identifier).FirstOrDefault();
			// Places the newly bought instance in the slot, so Init then finds an owned character
			// and builds its outfit tiles.
			party.AddCharacter(charInstance, this.overviewService.CurrentSlot);
			this.Init();
		}
	}
}
