/*
 * Assert and Break have empty bodies, so calls to them have no effect.
 */
namespace MelriLor.Core
{
    public class Debug
    {
        public static void Assert(bool condition)
        {
        }

        public static void Break()
        {

        }
    }
}
