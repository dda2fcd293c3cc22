/*
 * Builds the OptionManager from the locator's LocalDataManager, handing it both the manager and
 * the data packet stored under "options".
 */
using Options;
using Sticky.Utils.Data;
using Sticky.Utils.Services;

namespace MazeRunner
{
    public class OptionManagerServiceFactory : IServiceFactory<OptionManager>
    {
        public OptionManager Construct( IServiceLocator serviceLocator )
        {
            LocalDataManager localData = serviceLocator.Get<LocalDataManager>();
            IDataContainer optionsTable = localData.GetDataPacket("options");
            OptionManager manager = new OptionManager(optionsTable, localData);

            return manager;
        }
    }
}
