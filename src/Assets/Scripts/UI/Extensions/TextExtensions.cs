/*
 * Truncates a string to the pixel width of a UI Text. CalculateMaxTextFitLength sums the font's
 * glyph advances to count how many leading characters fit, reserving room for three dots once the
 * text overflows. CutText then appends "..." when that count is short of the full length.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Extensions
{
	internal static class TextExtensions
	{
		public static int CalculateMaxTextFitLength(this Text textComponent, string text, float width)
		{
			Int32 result = 0;
			Int32 length = 0;
			Font myFont = textComponent.font;
			// The glyphs must be in the font texture at this size before GetCharacterInfo returns
			// their metrics.
			myFont.RequestCharactersInTexture(text + ".", textComponent.fontSize);

			CharacterInfo characterInfo;
			myFont.GetCharacterInfo((Char)'.', out characterInfo, textComponent.fontSize);
			Int32 dotsSize = characterInfo.advance * 3;

			char[] delim = text.ToCharArray();
			for (Int32 i = 0; i < delim.Length; ++i)
			{
				myFont.GetCharacterInfo(delim[i], out characterInfo, textComponent.fontSize);
				result += characterInfo.advance;
				// Trace with 10-pixel glyphs, a 4-pixel dot and width 100: ten characters reach
				// exactly 100 and fit, and the 11th overflows. The inner loop then drops
				// characters from the end until result plus 12 is under 100, returning 8.
				if (result > width)
				{

					result -= characterInfo.advance;
					for (; length > 0; --length)
					{
						if (result + dotsSize < width)
							break;

						myFont.GetCharacterInfo(delim[length - 1], out characterInfo, textComponent.fontSize);
						result -= characterInfo.advance;
					}
					break;
				}
				else
				{
					length++;
				}
			}
			return length;
		}

		public static string CutText(this Text textComponent, string text, float width)
		{
			var length = textComponent.CalculateMaxTextFitLength(text, width);
			return length < text.Length ?
				text.Substring(0, length) + "..." :
				text;
		}
	}
}
