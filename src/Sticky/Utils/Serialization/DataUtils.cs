/*
 * Turns a DataEntry tree into bytes and back: each entry is its type byte followed by its value,
 * a count and the entries for an array, and a count and name-entry pairs for a class.
 */
using System.IO;

namespace Sticky.Utils.Serialization
{
	public static class DataUtils
	{
		public static byte[] Save(DataEntry entry)
		{
			// Disposing the writer also closes the stream, and MemoryStream.ToArray still works on
			// a closed stream, so the bytes are taken after the using block, once the writer has
			// flushed everything.
			var stream = new MemoryStream();
			using (var writer = new BinaryWriter(stream))
			{
				Write(writer, entry);
			}
			return stream.ToArray();
		}

		public static DataEntry Load(byte[] data)
		{
			using (var reader = new BinaryReader(new MemoryStream(data)))
			{
				return Read(reader);
			}
		}

		private static void Write(BinaryWriter writer, DataEntry entry)
		{
			// The type byte is the enum's numeric value, and Read casts it back, so reordering or
			// inserting DataType members changes how saved bytes are read.
			writer.Write((byte)entry.Type);
			switch (entry.Type)
			{
				case DataEntry.DataType.Class:
					var fields = ((DataEntry.ClassEntry)entry.Data).Value;
					// A class is written as an Int32 count, then each name as a length-prefixed
					// string followed by its entry, in dictionary enumeration order.
					writer.Write(fields.Count);
					foreach (var field in fields)
					{
						writer.Write(field.Key);
						Write(writer, field.Value);
					}
					break;
				case DataEntry.DataType.Array:
					var items = (DataEntry[])entry.Data;
					writer.Write(items.Length);
					foreach (var item in items)
					{
						Write(writer, item);
					}
					break;
				case DataEntry.DataType.Bool:
					// Each cast unboxes Data, so Data must hold exactly the boxed type its
					// DataType names, or an InvalidCastException is thrown.
					writer.Write((bool)entry.Data);
					break;
				case DataEntry.DataType.Int:
					writer.Write((int)entry.Data);
					break;
				case DataEntry.DataType.Float:
					writer.Write((float)entry.Data);
					break;
				case DataEntry.DataType.String:
					writer.Write((string)entry.Data);
					break;
			}
		}

		private static DataEntry Read(BinaryReader reader)
		{
			var type = (DataEntry.DataType)reader.ReadByte();
			switch (type)
			{
				case DataEntry.DataType.Class:
					var classEntry = new DataEntry.ClassEntry();
					// A count of zero or less yields an empty class; a repeated name keeps the
					// last entry read.
					for (int count = reader.ReadInt32(); count > 0; count--)
					{
						classEntry.Value[reader.ReadString()] = Read(reader);
					}
					return new DataEntry(type, classEntry);
				case DataEntry.DataType.Array:
					var items = new DataEntry[reader.ReadInt32()];
					for (int i = 0; i < items.Length; i++)
					{
						items[i] = Read(reader);
					}
					return new DataEntry(type, items);
				case DataEntry.DataType.Bool:
					return new DataEntry(type, reader.ReadBoolean());
				case DataEntry.DataType.Int:
					return new DataEntry(type, reader.ReadInt32());
				case DataEntry.DataType.Float:
					return new DataEntry(type, reader.ReadSingle());
				// Any type byte not matched above, String included, is read as a string.
				default:
					return new DataEntry(type, reader.ReadString());
			}
		}
	}
}
