/*
 * Encodes a single value of a few supported kinds into a serialized byte array, and decodes it
 * back when given the expected type. Ints and floats become four bytes each via BitConverter and
 * bools one byte. Strings become ASCII bytes, enums their int value, and SerializedDataType
 * wrappers the full name of the type they hold. The bytes keep no record of the kind, so the
 * reader must ask for the type that was written.
 */
using System;
using System.Text;
using UnityEngine;

namespace MazeEngine
{
    [Serializable]
    public class SerializedData
    {
        [SerializeField]
        private byte[] data;

        /// <summary>
        /// Returns default when nothing has been stored yet; otherwise decodes through
        /// GetData(Type).
        /// </summary>
        public DataType GetData<DataType>()
        {
            if (data == null)
                return default(DataType);

            var result = GetData(typeof (DataType));

            return result == null ? default (DataType) : (DataType) result;
        }

        public void SetData(object dataObj)
        {
            if (dataObj == null)
                throw new ArgumentException("[ObstacleBehaviourData] 'dataObject' is not allowed to be null!");

            if (typeof (SerializedDataType).IsAssignableFrom(dataObj.GetType()))
            {
                // A null type is stored as an empty string, which GetData turns back into a
                // wrapper holding null.
                var type = (dataObj as SerializedDataType).Type;

                dataObj = type == null ? string.Empty : type.FullName;
            }

            if (typeof (Enum).IsAssignableFrom(dataObj.GetType()))
            {
                dataObj = (int) dataObj;
            }

            if (dataObj.GetType() == typeof (int))
            {
                data = BitConverter.GetBytes((int) dataObj);
            }
            else if (dataObj.GetType() == typeof (float))
            {
                data = BitConverter.GetBytes((float) dataObj);
            }
            else if (dataObj.GetType() == typeof (bool))
            {
                data = BitConverter.GetBytes((bool) dataObj);
            }
            else if (dataObj.GetType() == typeof (string))
            {
                // Characters outside ASCII come back as '?'.
                data = Encoding.ASCII.GetBytes((string) dataObj);
            }
            else
            {
                throw new ArgumentException("[ObstacleDataVariable] Cant serialize data of type: " + dataObj.GetType().FullName);
            }
        }

        public object GetData(Type type)
        {
            if (type == null)
                throw new ArgumentException("[ObstacleBehaviourData] 'type' is not allowed to be null!");

            // The wrapper is rebuilt through a constructor taking a single Type, which both
            // SerializedDataType and SerializedDataConstrainedType provide.
            if (typeof(SerializedDataType).IsAssignableFrom(type))
            {
                var typeStr = (string)GetData(typeof(string));

                return Activator.CreateInstance(type, new object[] { string.IsNullOrEmpty(typeStr) ? null : ResolveType(typeStr) });
            }

            if (typeof(Enum).IsAssignableFrom(type))
            {
                return Enum.ToObject(type, (int)GetData(typeof(int)));
            }

            if (type == typeof (int))
            {
                return BitConverter.ToInt32(data, 0);
            }

            if (type == typeof (float))
            {
                return BitConverter.ToSingle(data, 0);
            }

            if (type == typeof (bool))
            {
                return BitConverter.ToBoolean(data, 0);
            }

            if (type == typeof (string))
            {
                return Encoding.ASCII.GetString(data);
            }

            throw new ArgumentException("[ObstacleDataVariable] Cant serialize data of type: " + type.FullName);
        }

        /// <summary>
        /// Type.GetType on a bare full name searches only the calling assembly and mscorlib, so
        /// each loaded assembly is tried in turn. Returns null when none defines the name.
        /// </summary>
        private static Type ResolveType(string typeName)
        {
            var resolved = Type.GetType(typeName);
            if (resolved != null)
                return resolved;

            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                resolved = assembly.GetType(typeName);
                if (resolved != null)
                    return resolved;
            }

            return null;
        }
    }

    public class SerializedDataType
    {
        private readonly Type type;

        public SerializedDataType(Type type)
        {
            this.type = type;
        }

        public Type Type { get { return type; } }

        /// <summary>
        /// Lets a wrapper be cast straight to Type; a null wrapper gives null.
        /// </summary>
        public static implicit operator Type(SerializedDataType sdt)
        {
            if (sdt == null)
                return null;
            return sdt.Type;
        }
    }

    /// <summary>
    /// BaseType is carried only as a type parameter. The stored Type is passed to the base
    /// unchecked.
    /// </summary>
    public class SerializedDataConstrainedType<BaseType> : SerializedDataType
    {
        public SerializedDataConstrainedType(Type type) : base(type)
        {
        }
    }
}
