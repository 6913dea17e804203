/*
 * Produces filler text from random words drawn from a fixed Russian word list. A static Random is
 * seeded once from the clock in the static constructor and shared by every call to GetText.
 * GetText picks one sentence count and one word count per call, then repeats that shape over the
 * requested number of lines. Words are joined with spaces, each sentence ends with a period and a
 * space, and lines are separated by newlines.
 */
using System;
using System.Text;

namespace Assets.Scripts.Helpers
{
    public static class TextFacker
    {
        /// <summary>
        /// Seeded once in the static constructor and reused by every GetText call, so successive
        /// calls continue one random sequence instead of reseeding.
        /// </summary>
        private static readonly Random _rand;
        
        /// <summary>
        /// Words are picked uniformly by index, so entries listed twice, such as "за", "своего" and
        /// "снова", come up twice as often. All entries are lowercase, and GetText never
        /// capitalizes them.
        /// </summary>
        private static readonly string[] _words =
        {
            "далеко-далеко", "за", "словесными", "горами", "в", "стране", "гласных", "и", "согласных", "живут", "рыбные",
            "тексты", "вдали", "от", "всех", "они", "буквенных",
            "домах", "на", "берегу", "семантика", "большого", "языкового", "океана", "маленький", "ручеек",
            "даль", "журчит", "по", "всей", "обеспечивает", "ее", "всеми", "необходимыми", "правилами", "эта",
            "парадигматическая", "страна", "которой",
            "жаренные", "предложения", "залетают", "прямо", "рот", "даже", "всемогущая", "пунктуация", "не", "имеет",
            "власти", "над", "рыбными", "текстами", "ведущими",
            "безорфографичный", "образ", "жизни", "однажды",
            "одна", "маленькая", "строчка", "рыбного", "текста", "имени", "lorem", "ipsum", "решила", "выйти",
            "большой", "мир", "грамматики", "великий", "оксмокс",
            "предупреждал", "о", "злых", "запятых", "диких",
            "знаках", "вопроса", "коварных", "точках", "с", "запятой", "но", "текст", "дал", "сбить", "себя", "толку",
            "он", "собрал", "семь", "своих", "заглавных",
            "букв", "подпоясал", "инициал", "за", "пояс", "пустился", "дорогу", "взобравшись", "первую", "вершину",
            "курсивных", "гор", "бросил", "последний",
            "взгляд", "назад", "силуэт", "своего", "родного",
            "города", "буквоград", "заголовок", "деревни", "алфавит", "подзаголовок",

            "своего", "переулка", "грустный", "реторический",
            "вопрос", "скатился", "его", "щеке", "продолжил",
            "свой", "путь", "дороге", "встретил", "рукопись", "она", "предупредила", "моей", "все", "переписывается",
            "несколько", "раз", "единственное", "что",
            "меня", "осталось", "это", "приставка", "возвращайся",
            "ты", "лучше", "свою", "безопасную", "страну", "послушавшись", "рукописи", "наш", "продолжил", "свой",
            "путь", "вскоре", "ему", "повстречался",
            "коварный", "составитель", "рекламных", "текстов",

            "напоивший", "языком", "речью", "заманивший", "свое",
            "агенство", "которое", "использовало", "снова", "снова",
            "своих", "проектах", "если", "переписали", "то",
            "живет", "там", "до", "сих", "пор"
        };

        static TextFacker()
        {
            var dt = DateTime.Now;
            // Adds the milliseconds, ticks and seconds of the local time and reduces the sum
            // modulo int.MaxValue, so the cast to int stays in range.
            _rand = new Random((int)((dt.Millisecond + dt.Ticks + dt.Second) % int.MaxValue));
        }

        /// <summary>
        /// Create any text very similar with pattern.
        /// </summary>
        /// <param name="minWords">Min words in sentences.</param>
        /// <param name="maxWords">Max words in sentences.</param>
        /// <param name="minSentences">Min sentences in line.</param>
        /// <param name="maxSentences">Max sentences in line.</param>
        /// <param name="numLines">Lines count - use \n between lines.</param>
        /// <returns></returns>
        public static string GetText(int minWords, int maxWords, int minSentences, int maxSentences, int numLines)
        {
            var rand = _rand;
            // Random.Next(n) returns 0..n-1, so the count falls in minSentences+1..maxSentences.
            // For example, min 2 and max 5 give Next(3) in 0..2 and a count of 3..5. When min
            // equals max the count is min+1, and a max below min makes Next throw. The count is
            // drawn once, so every line has the same number of sentences.
            int countSentencesInLine = rand.Next(maxSentences - minSentences) + minSentences + 1;
            // Uses the same range rule as the sentence count, giving minWords+1..maxWords. It is
            // drawn once, so every sentence in the result has the same length.
            int countWordsInSentence = rand.Next(maxWords - minWords) + minWords + 1;

            StringBuilder builder = new StringBuilder();
            for (int indexLine = 0; indexLine < numLines; indexLine++)
            {
                for (int indexSentences = 0; indexSentences < countSentencesInLine; indexSentences++)
                {
                    for (int indexWords = 0; indexWords < countWordsInSentence; indexWords++)
                    {
                        // Spaces go only between words, never before the first word of a sentence.
                        if (indexWords > 0)
                            builder.Append(" ");

                        builder.Append(_words[rand.Next(_words.Length)]);
                    }
                    // Every sentence, including the last one on a line, ends with a period and a
                    // trailing space.
                    builder.Append(". ");
                }

                // Newlines separate lines, but none follows the last one. A numLines of zero or
                // less returns an empty string.
                if(indexLine != numLines - 1)
                    builder.AppendLine();
            }

            return builder.ToString();
        }
    }
}
