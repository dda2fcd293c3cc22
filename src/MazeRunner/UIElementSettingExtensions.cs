/*
 * The full id of a UI element setting, under which a UIElement exposes it and keeps its data: the
 * setting's type name and its id, so that settings of different kinds may share an id.
 */
namespace MazeRunner
{
	public static class UIElementSettingExtensions
	{
		public static string GetFullID(this IUIElementSetting setting)
		{
			return setting.GetType().Name + "." + setting.Id;
		}
	}
}
