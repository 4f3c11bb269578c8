using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace StringLibrary
{
    public static class classStringLibrary
    {
        #region Alphabetize_Words
        /// <summary>
        /// copy of the list sorted alphabetically (case ignored)
        /// </summary>
        public static List<string> Alphabetize_Words(this List<string> lst)
        {
            List<string> lstRetVal = new List<string>(lst);
            lstRetVal.Sort((a, b) => string.Compare(a, b, StringComparison.CurrentCultureIgnoreCase));
            return lstRetVal;
        }
        #endregion

        #region clean non-alpha
        /// <summary>
        /// removes every non-letter char at the start and at the end of the text
        /// </summary>
        public static string clean_nonAlpha_Ends(this string strText)
        {
            return cleanBack_nonAlpha(cleanFront_nonAlpha(strText));
        }

        /// <summary>
        /// removes every non-letter char at the start of the text
        /// </summary>
        public static string cleanFront_nonAlpha(string strText)
        {
            int intStart = 0;
            while (intStart < strText.Length && !char.IsLetter(strText[intStart]))
                intStart++;
            return strText.Substring(intStart);
        }

        /// <summary>
        /// removes every non-letter char at the end of the text
        /// </summary>
        public static string cleanBack_nonAlpha(string strText)
        {
            int intEnd = strText.Length;
            while (intEnd > 0 && !char.IsLetter(strText[intEnd - 1]))
                intEnd--;
            return strText.Substring(0, intEnd);
        }
        #endregion

        #region words
        /// <summary>
        /// the words of the text in the order they appear (punctuation at their ends removed)
        /// </summary>
        public static List<string> getFirstWords(string strText)
        {
            List<string> lstRetVal = new List<string>();
            if (strText == null) return lstRetVal;

            string[] arrTokens = strText.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < arrTokens.Length; i++)
            {
                string strWord = cleanWordEnds(arrTokens[i]);
                if (strWord.Length > 0)
                    lstRetVal.Add(strWord);
            }
            return lstRetVal;
        }

        /// <summary>
        /// all the words of the text
        /// </summary>
        public static List<string> getWords(string strText)
        {
            return getFirstWords(strText);
        }

        /// <summary>
        /// the word at the caret of the RichTextBox
        /// </summary>
        public static string getWordAtSelection(ref RichTextBox rtx)
        {
            return getWordAtIndex(rtx.Text, rtx.SelectionStart);
        }

        /// <summary>
        /// the word under ptMouse (client coordinates of the RichTextBox)
        /// </summary>
        public static string getWordUnderMouse(ref RichTextBox rtx, Point ptMouse)
        {
            int intIndex = rtx.GetCharIndexFromPosition(ptMouse);
            return getWordAtIndex(rtx.Text, intIndex);
        }

        static bool isWordChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '\'' || c == '-';
        }

        static string cleanWordEnds(string strToken)
        {
            int intStart = 0;
            int intEnd = strToken.Length;
            while (intStart < intEnd && !char.IsLetterOrDigit(strToken[intStart]))
                intStart++;
            while (intEnd > intStart && !char.IsLetterOrDigit(strToken[intEnd - 1]))
                intEnd--;
            return strToken.Substring(intStart, intEnd - intStart);
        }

        static string getWordAtIndex(string strText, int intIndex)
        {
            if (intIndex < 0 || intIndex > strText.Length) return "";
            // caret right after a word still belongs to that word
            if ((intIndex == strText.Length || !isWordChar(strText[intIndex])) && intIndex > 0 && isWordChar(strText[intIndex - 1]))
                intIndex--;
            if (intIndex >= strText.Length || !isWordChar(strText[intIndex])) return "";

            int intStart = intIndex;
            while (intStart > 0 && isWordChar(strText[intStart - 1]))
                intStart--;
            int intEnd = intIndex;
            while (intEnd < strText.Length && isWordChar(strText[intEnd]))
                intEnd++;
            return cleanWordEnds(strText.Substring(intStart, intEnd - intStart));
        }
        #endregion

        #region keys
        /// <summary>
        /// the printable char a KeyDown stands for (US layout), '\0' when none
        /// </summary>
        public static char KeyEventArgs_GetChar(KeyEventArgs e)
        {
            Keys key = e.KeyCode;
            bool bolShift = e.Shift;

            if (key >= Keys.A && key <= Keys.Z)
            {
                char c = (char)('a' + (key - Keys.A));
                return bolShift ? char.ToUpper(c) : c;
            }
            if (key >= Keys.D0 && key <= Keys.D9)
            {
                int intDigit = key - Keys.D0;
                return bolShift ? ")!@#$%^&*("[intDigit] : (char)('0' + intDigit);
            }

            switch (key)
            {
                case Keys.Space: return ' ';
                case Keys.Multiply: return '*';
                case Keys.Add: return '+';
                case Keys.Subtract: return '-';
                case Keys.Decimal: return '.';
                case Keys.Divide: return '/';
                case Keys.OemPeriod: return bolShift ? '>' : '.';
                case Keys.Oemcomma: return bolShift ? '<' : ',';
                case Keys.OemMinus: return bolShift ? '_' : '-';
                case Keys.Oemplus: return bolShift ? '+' : '=';
                case Keys.OemQuestion: return bolShift ? '?' : '/';
                case Keys.OemSemicolon: return bolShift ? ':' : ';';
                case Keys.OemQuotes: return bolShift ? '"' : '\'';
                case Keys.OemOpenBrackets: return bolShift ? '{' : '[';
                case Keys.OemCloseBrackets: return bolShift ? '}' : ']';
                case Keys.OemPipe: return bolShift ? '|' : '\\';
                case Keys.Oemtilde: return bolShift ? '~' : '`';
            }
            return '\0';
        }

        /// <summary>
        /// the printable char a KeyDown stands for (same as KeyEventArgs_GetChar)
        /// </summary>
        public static char CharFrom_KeyPress(KeyEventArgs e)
        {
            return KeyEventArgs_GetChar(e);
        }
        #endregion

        #region compare
        /// <summary>
        /// the text with its diacritics removed ("é" -> "e")
        /// </summary>
        public static string Deaccent(string strText)
        {
            string strDecomposed = strText.Normalize(NormalizationForm.FormD);
            StringBuilder sb = new StringBuilder(strDecomposed.Length);
            for (int i = 0; i < strDecomposed.Length; i++)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(strDecomposed[i]) != UnicodeCategory.NonSpacingMark)
                    sb.Append(strDecomposed[i]);
            }
            return sb.ToString().Normalize(NormalizationForm.FormC);
        }

        /// <summary>
        /// number of equal chars at the start of both strings
        /// </summary>
        public static int StringCompare_NumCharMatch(string str1, string str2)
        {
            int intMatch = 0;
            while (intMatch < str1.Length && intMatch < str2.Length && str1[intMatch] == str2[intMatch])
                intMatch++;
            return intMatch;
        }
        #endregion

        #region NumeralFormat
        /// <summary>
        /// value written with the digit grouping of strFormat (e.g. "000,000,000,000" : 1234 -> "1,234"), no leading zeros
        /// </summary>
        public static string NumeralFormat(int intValue, string strFormat)
        {
            string strRetVal = Math.Abs((long)intValue).ToString(strFormat, CultureInfo.InvariantCulture);
            strRetVal = strRetVal.TrimStart('0', ',');
            if (strRetVal.Length == 0) strRetVal = "0";
            return (intValue < 0 ? "-" : "") + strRetVal;
        }
        #endregion

        #region ParseText / Split
        /// <summary>
        /// the pieces of strText between the occurrences of strDelimiter
        /// </summary>
        public static List<string> ParseText(string strText, string strDelimiter)
        {
            return strText.Split(new string[] { strDelimiter }, StringSplitOptions.None).ToList();
        }

        public class classSplitResult
        {
            public string Text = "";
            /// <summary>
            /// 0 for the first piece, else the index in the source text of the break char in front of the piece
            /// </summary>
            public int Index_Start = 0;
        }

        /// <summary>
        /// the pieces of strText between the break chars, with where each starts
        /// </summary>
        public static List<classSplitResult> Split(string strText, char[] arrBreak)
        {
            List<classSplitResult> lstRetVal = new List<classSplitResult>();
            int intStart = 0;
            int intIndex_Start = 0;
            for (int i = 0; i <= strText.Length; i++)
            {
                if (i == strText.Length || arrBreak.Contains(strText[i]))
                {
                    classSplitResult cSplitResult = new classSplitResult();
                    cSplitResult.Text = strText.Substring(intStart, i - intStart);
                    cSplitResult.Index_Start = intIndex_Start;
                    lstRetVal.Add(cSplitResult);
                    intIndex_Start = i;
                    intStart = i + 1;
                }
            }
            return lstRetVal;
        }
        #endregion
    }
}
