/*
 * The flow namespace's Environment type. GalvaVik/ApplyQualitySettings names it in a using alias
 * and uses nothing of it.
 */
namespace Sticky.Utils.Flow
{
	public static class Environment
	{
	}
}
