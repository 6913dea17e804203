using System;

namespace logic
{
	/// <summary>
	/// Gives a random number in the range from inclusive to exclusive.
	/// </summary>
	class Random
	{
		public Random()
		{

		}

		public static int Next(int from, int to)
		{
			// The seed comes from the low 16 bits of the clock, so calls made within the same tick
			// return the same number.
			int value = (int) DateTime.Now.Ticks & 0x0000FFFF;
			System.Random r = new System.Random(value);
			return r.Next(from, to);
		}
	}
}
