/*
 * Splits a text into words and counts how often each distinct word occurs. Words_Get scans the
 * text once, collecting runs of letters and lower-casing them into a dictionary of counts. It then
 * returns the counts as immutable word/count items, sorted by ordinal string order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Wordinator
{
    /// <summary>
    /// counts the words of a text for the Word Analyzer
    /// </summary>
    public class classWordAnalyer
    {
        #region classWordAnalyzer_Item
        /// <summary>
        /// Immutable pair of one distinct word and the number of times it occurred.
        /// </summary>
        public class classWordAnalyzer_Item
        {
            public string Word { get; }
            public int Count { get; }

            public classWordAnalyzer_Item(string strWord, int intCount)
            {
                Word = strWord;
                Count = intCount;
            }
        }
        #endregion

        /// <summary>
        /// distinct words of strText (lower case, letters and inner apostrophes) with their counts, alphabetized
        /// </summary>
        public static List<classWordAnalyzer_Item> Words_Get(string strText)
        {
            Dictionary<string, int> dicCounts = new Dictionary<string, int>();
            // Start index of the word being read, or -1 while the scan is between words.
            int intStart = -1;
            // The loop runs one step past the last character so that a word ending the text is
            // still flushed; on that step bolLetter is false.
            for (int intChr = 0; intChr <= strText.Length; intChr++)
            {
                // An apostrophe counts only inside a word that is already started and only when a
                // letter follows it, so "don't" is one word while the quotes in "'tis" and "dogs'"
                // are dropped.
                bool bolLetter = intChr < strText.Length
                                && (char.IsLetter(strText[intChr])
                                    || (strText[intChr] == '\'' && intStart >= 0 && intChr + 1 < strText.Length && char.IsLetter(strText[intChr + 1])));
                if (bolLetter)
                {
                    if (intStart < 0) intStart = intChr;
                }
                else if (intStart >= 0)
                {
                    string strWord = strText.Substring(intStart, intChr - intStart).ToLower();
                    int intCount;
                    // When the word is new, TryGetValue leaves intCount at 0, so the count starts
                    // at 1. Example: "Don't, don't stop" gives don't=2 and stop=1.
                    dicCounts.TryGetValue(strWord, out intCount);
                    dicCounts[strWord] = intCount + 1;
                    intStart = -1;
                }
            }

            List<classWordAnalyzer_Item> lstReturn = new List<classWordAnalyzer_Item>();
            // Ordinal order compares character codes, so an apostrophe sorts before letters:
            // "don't" comes before "dont".
            foreach (KeyValuePair<string, int> kvp in dicCounts.OrderBy(kv => kv.Key, StringComparer.Ordinal))
                lstReturn.Add(new classWordAnalyzer_Item(kvp.Key, kvp.Value));
            return lstReturn;
        }
    }
}
