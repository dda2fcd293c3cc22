using Sticky.Utils.Services;

namespace MazeRuntime
{
	/// <summary>
	/// Factory class for creating the EnvironmentSettingsService.
	/// </summary>
	public class EnvironmentSettingsServiceFactory : IServiceFactory<EnvironmentSettingsService>
	{
		public EnvironmentSettingsService Construct(IServiceLocator serviceLocator)
		{
			return new EnvironmentSettingsService();
		}
	}
}
