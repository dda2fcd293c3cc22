/*
 * The tags the game looks for in the catalogue. A currency's tag carries the currency's own
 * identifier, so a missing commodity's type names the store offers that sell it.
 */
namespace Store
{
	public static class Tags
	{
		public static readonly Tag AbilityTag = new Tag("ability");
		public static readonly Tag AnalyseTag = new Tag("analyse");
		public static readonly Tag CharacterTag = new Tag("character");
		public static readonly Tag DefaultTag = new Tag("default");
		public static readonly Tag HardCurrencyTag = new Tag(Commodities.HardCurrency.Identifier);
		public static readonly Tag HiddenStatTag = new Tag("hiddenstat");
		public static readonly Tag InstancedTag = new Tag("instanced");
		public static readonly Tag NoneTag = new Tag("none");
		public static readonly Tag OutfitTag = new Tag("outfit");
		public static readonly Tag OutfitUnlockTag = new Tag("outfitunlock");
		public static readonly Tag PartTag = new Tag("part");
		public static readonly Tag SlotTag = new Tag("slot");
		public static readonly Tag SoftCurrencyTag = new Tag(Commodities.SoftCurrency.Identifier);
		public static readonly Tag StatTag = new Tag("stat");
		public static readonly Tag StoreTag = new Tag("store");
		public static readonly Tag TutorialTag = new Tag("tutorial");
		public static readonly Tag UnlockTag = new Tag("unlock");
	}
}
