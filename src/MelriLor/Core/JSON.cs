/*
 * Forwards serialisation both ways to the Json class and returns whatever its Serialize and
 * Deserialize produce.
 */
namespace MelriLor.Core
{
	public class JSON
	{
        public static string Serialise( object obj )
        {
            return Json.Serialize( obj );
        }

        public static object Deserialise( string json )
        {
            return Json.Deserialize( json );
        }
	}
}
