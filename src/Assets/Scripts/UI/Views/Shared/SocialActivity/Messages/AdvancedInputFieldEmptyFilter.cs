/*
 * A live-processing filter for AdvancedInputField that returns the text unchanged, so caret
 * positions map one to one between raw and processed text.
 */
using AdvancedInputFieldPlugin;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity.Messages
{
	internal class AdvancedInputFieldEmptyFilter : LiveProcessingFilter
	{
		public override int DetermineCaret(string text, string processedText, int processedCaretPosition)
		{
			if (processedCaretPosition == 0)
			{
				return 0;
			}

			var proceLength = processedText.Length;

			if (proceLength == 0)
			{
				return 0;
			}

			if (processedCaretPosition == proceLength)
			{
				return text.Length;
			}

			int result = 0;

			// Adds one per character before the caret, so the result equals
			// processedCaretPosition; for example, 3 gives 3.
			for (int i = 0; i < processedCaretPosition; i++)
			{
				char ch = processedText[i];
				result++;
			}

			return result;
		}

		public override int DetermineProcessedCaret(string text, int caretPosition, string processedText)
		{
			if (caretPosition == 0)
			{
				return 0;
			}

			var length = processedText.Length;

			if (length == 0)
			{
				return 0;
			}

			int unprocessedCount = 0;
			for (int i = 0; i < length; i++)
			{
				char ch = processedText[i];
				unprocessedCount++;

				// Stops where the count reaches caretPosition + 1, which is index caretPosition.
				// Caret 2 in "abcd" returns 2, and a caret at or past the end returns the length.
				if (unprocessedCount == caretPosition + 1)
				{
					return i;
				}
			}

			return length;
		}

		public override string ProcessText(string text, int caretPosition)
		{
			return text;
		}
	}
}
