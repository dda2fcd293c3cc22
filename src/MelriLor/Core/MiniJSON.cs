/*
 * Turns plain objects (dictionaries, lists, strings, numbers, bools) into JSON text and back, through
 * the JSON reader and writer of Sticky.Utils.
 */
namespace MelriLor.Core
{
    public static class Json
    {
        public static string Serialize(object obj)
        {
            return Sticky.Utils.JSON.JsonEncode(obj);
        }

        public static object Deserialize(string json)
        {
            return Sticky.Utils.JSON.JsonDecode(json);
        }
    }
}
