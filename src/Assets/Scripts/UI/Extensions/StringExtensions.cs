/*
 * Provides string helpers that either shift every UTF-16 code unit by a fixed amount or reverse
 * the order of the code units, each building a new string.
 */
using System;
using System.Text;

namespace Assets.Scripts.UI.Extensions
{
	internal static class StringExtensions
	{
		/// <summary>
		/// Convert.ToChar throws OverflowException when a shifted code falls outside 0 to 65535,
		/// e.g. 'a' (97) minus 100.
		/// </summary>
		public static string DecrementEachLetter(this string sample, int number)
		{
			StringBuilder builder = new StringBuilder();

			foreach (char ch in sample)
			{
				builder.Append(Convert.ToChar(ch - number));
			}

			return builder.ToString();
		}
		public static string IncrementEachLetter(this string sample, int number)
		{
			StringBuilder builder = new StringBuilder();

			foreach (char ch in sample)
			{
				builder.Append(Convert.ToChar(ch + number));
			}

			return builder.ToString();
		}
		public static string Reverse(this string sample)
		{
			StringBuilder builder = new StringBuilder();

			int lenght = sample.Length - 1;

			for (; lenght >= 0; --lenght)
			{
				builder.Append(sample[lenght]);
			}

			return builder.ToString();
		}
	}
}
