/*
 * Keeps the game's save data as named packets, each in its own JSON file under
 * Application.persistentDataPath/LocalData. A packet is read from its file the first time it is
 * asked for, and written back by Save: that packet alone, or every packet read so far.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils.Data
{
	public class LocalDataManager : IService
	{
		private readonly Dictionary<string, DataPacket> packets = new Dictionary<string, DataPacket>();

		private static string PathOf(string name)
		{
			return Path.Combine(Application.persistentDataPath, "LocalData", name + ".json");
		}

		public DataPacket GetDataPacket(string name, bool createIfMissing = true)
		{
			DataPacket packet;
			if (!packets.TryGetValue(name, out packet))
			{
				string path = PathOf(name);
				if (File.Exists(path))
				{
					packet = DataContainerJSONSerializer.Read((Hashtable)JSON.JsonDecode(File.ReadAllText(path)), new DataPacket(name));
				}
				else if (createIfMissing)
				{
					packet = new DataPacket(name);
				}
				else
				{
					return null;
				}
				packets[name] = packet;
			}
			return packet;
		}

		public void Save()
		{
			Save(null);
		}

		public void Save(DataPacket packet)
		{
			foreach (DataPacket saved in packet == null ? packets.Values : (IEnumerable<DataPacket>)new[] { packet })
			{
				string path = PathOf(saved.Name);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllText(path, DataContainerJSONSerializer.Serialize(saved));
			}
		}
	}
}
