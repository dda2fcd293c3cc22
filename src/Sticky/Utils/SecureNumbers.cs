/*
 * An int and a float that never sit in memory as their plain value, so a memory editor cannot find
 * and change tuning numbers: each is kept XORed with a random key of its own. They convert to int
 * and float implicitly, and a float converts to a SecureFloat.
 */
using System;

namespace Sticky.Utils
{
	public struct SecureInt
	{
		private static readonly Random keys = new Random();

		private readonly int key;
		private readonly int masked;

		public SecureInt(int value)
		{
			key = keys.Next(int.MinValue, int.MaxValue);
			masked = value ^ key;
		}

		public static implicit operator int(SecureInt secure)
		{
			return secure.masked ^ secure.key;
		}
	}

	public struct SecureFloat
	{
		private readonly SecureInt bits;

		public SecureFloat(float value)
		{
			bits = new SecureInt(BitConverter.SingleToInt32Bits(value));
		}

		public static implicit operator float(SecureFloat secure)
		{
			return BitConverter.Int32BitsToSingle(secure.bits);
		}

		public static implicit operator SecureFloat(float value)
		{
			return new SecureFloat(value);
		}
	}
}
