/*
 * A named DataContainer that LocalDataManager keeps in a file of its own.
 */
namespace Sticky.Utils.Data
{
	public class DataPacket : DataContainer
	{
		public DataPacket(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}
