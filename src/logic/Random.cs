using System;

namespace logic
{
	/// <summary>
	/// Gives a random number in the range from inclusive to exclusive.
	/// </summary>
	class Random
	{
		private static System.Random r;

		public Random()
		{

		}

		public static int Next(int from, int to)
		{
			// The seed comes from the low 16 bits of the clock; the generator is seeded once
			// and reused by later calls.
			int value = (int) DateTime.Now.Ticks & 0x0000FFFF;
			if (r == null)
				r = new System.Random(value);
			return r.Next(from, to);
		}
	}
}
