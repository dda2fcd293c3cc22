/*
 * Outfit variants: the default one and four named after sprint, coin magnet, shield and slow
 * motion.
 */
namespace MazeRunner
{
	public enum OutfitType
	{
		DEFAULT,
		SPRINT,
		COINMAGNET,
		SHIELD,
		SLOWMOTION
	}
}
