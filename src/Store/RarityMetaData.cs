/*
 * How rare a part is. Part pickups are spawned per rarity, and ANY stands for every rarity.
 */
public enum RarityMetaData
{
	ANY,
	COMMON,
	UNCOMMON,
	RARE
}
