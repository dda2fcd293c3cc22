using Sticky.Utils.Services;
using Sticky.Utils;
using Sticky.Utils.Config;
using Store;

//==============================================================================
// ChapterServiceFactory
//==============================================================================
namespace MazeRunner
{
	/// <summary>
	/// Factory class for the ChapterService
	/// </summary>
	public class ChapterServiceFactory 
		: IServiceFactory<ChapterService>
	{
		#region IServiceFactoryMethods

		/// <summary>
		/// Constructs the service
		/// </summary>
		/// <returns>The constructed instance of the service.</returns>
		/// <param name="serviceLocator">The locator that is boostraping the service.</param>
		public ChapterService Construct(IServiceLocator serviceLocator)
		{
			string specification = serviceLocator.Get<ConfigDataManager>().GetJSONStringForFileName("Chapters.json");

			ResourceHandle<ChapterDatabase> h = ResourceHandle.Load<ChapterDatabase>("ChapterDatabase");
			ChapterDatabase database = h.Value;

            Wallet wallet = serviceLocator.Get<Wallet>();

            return new ChapterService(specification, database, wallet);
		}
		#endregion

	}
}
