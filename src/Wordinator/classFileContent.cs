/*
 * Turns one dictionary entry file into a heading, its alternate spellings and a definition.
 * getFileNameAndDirectory finds the file's path without an extension. Text_Read then returns plain
 * text from the .rtf file, which Rtf_ToText converts, or else from the .txt file. The constructor
 * normalises the line breaks, takes the first non-blank line as the heading line and joins the
 * rest into the definition.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Wordinator
{
    /// <summary>
    /// Reads one dictionary entry file.
    /// Rule: the first non-empty paragraph is the heading line; its parts separated by ';' are the Heading (first part)
    /// and the alternate spellings (the other parts); everything after the heading line is the Definition.
    /// </summary>
    public class classFileContent
    {
        /// <summary>
        /// Both options read and parse the whole file; Heading only leaves out building the
        /// definition text, so Definition becomes "" instead.
        /// </summary>
        public enum enuComponentsRequested { Heading, Heading_And_Definition }

        /// <summary>
        /// null when the file could not be read
        /// </summary>
        public string Heading = null;
        /// <summary>
        /// null when the file could not be read; "" when only the heading was requested
        /// </summary>
        public string Definition = null;
        public List<string> lstAltSpellings = new List<string>();

        public classFileContent(string strSourceDirectory, string strFileName, enuComponentsRequested eComponentsRequested)
        {
            string strText = Text_Read(getFileNameAndDirectory(strSourceDirectory, strFileName));
            if (strText == null) return;

            // "\r\n" is replaced before any lone '\r', so a Windows break does not turn into two
            // lines; "a\r\nb\rc" splits into "a", "b", "c".
            string[] strParagraphs = strText.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
            int intLine = 0;
            while (intLine < strParagraphs.Length && strParagraphs[intLine].Trim().Length == 0) intLine++;
            // An empty or all-blank file ends up like an unreadable one: Heading and Definition
            // stay null and lstAltSpellings stays empty.
            if (intLine >= strParagraphs.Length) return;

            // "colour; color; ;colored" gives Heading "colour" and the alternates "color" and
            // "colored"; blank parts are dropped and duplicates are kept.
            string[] strSpellings = strParagraphs[intLine].Split(';');
            Heading = strSpellings[0].Trim();
            for (int i = 1; i < strSpellings.Length; i++)
            {
                if (strSpellings[i].Trim().Length > 0)
                    lstAltSpellings.Add(strSpellings[i].Trim());
            }

            // Set before the branch so that a heading-only request gives "" rather than null.
            Definition = "";
            // The count is Length - intLine - 1, so a heading on the last line joins zero lines
            // and the definition is "".
            if (eComponentsRequested == enuComponentsRequested.Heading_And_Definition)
                Definition = string.Join("\n", strParagraphs, intLine + 1, strParagraphs.Length - intLine - 1).Trim();
        }

        /// <summary>
        /// full path of an entry, without extension: &lt;dictionary&gt;Letter&lt;X&gt;/&lt;name&gt; where X is the name's first letter
        /// in upper case, or &lt;dictionary&gt;altSub/&lt;name&gt; for a name that does not start with a letter.
        /// </summary>
        public static string getFileNameAndDirectory(string strSourceDirectory, string strFileName)
        {
            // " Apple" becomes "apple" in LetterA; an empty name or one like "3d" goes to altSub.
            // char.IsLetter also accepts non-ASCII letters, such as "é" giving LetterÉ.
            strFileName = strFileName.Trim().ToLower();
            string strSubDirectory = (strFileName.Length > 0 && char.IsLetter(strFileName[0]))
                                        ? "Letter" + char.ToUpper(strFileName[0])
                                        : "altSub";
            return Path.Combine(strSourceDirectory, strSubDirectory, strFileName);
        }

        /// <summary>
        /// plain text of the entry (the .rtf file, else the .txt file); null when neither can be read
        /// </summary>
        static string Text_Read(string strPathNoExtension)
        {
            // The try also wraps Rtf_ToText, so a malformed \'hh escape (Convert.ToInt32 throws)
            // makes the whole entry read as null.
            try
            {
                // When both files exist, the .rtf wins and the .txt is ignored.
                if (File.Exists(strPathNoExtension + "." + enuFileExtensions.rtf.ToString()))
                    return Rtf_ToText(File.ReadAllText(strPathNoExtension + "." + enuFileExtensions.rtf.ToString()));
                if (File.Exists(strPathNoExtension + "." + enuFileExtensions.txt.ToString()))
                    return File.ReadAllText(strPathNoExtension + "." + enuFileExtensions.txt.ToString());
            }
            catch (Exception) { }
            return null;
        }

        /// <summary>
        /// Destination groups that carry no body text; meeting one of these control words skips the
        /// rest of its enclosing group.
        /// </summary>
        static readonly string[] strRtfSkipDestinations = { "fonttbl", "colortbl", "stylesheet", "info", "pict", "header", "footer", "listtable", "listoverridetable", "generator", "themedata", "datastore", "latentstyles" };

        /// <summary>
        /// the text of an RTF document (paragraph marks become line breaks)
        /// </summary>
        static string Rtf_ToText(string strRtf)
        {
            StringBuilder sb = new StringBuilder();
            Stack<bool> stkSkip = new Stack<bool>();
            bool bolSkip = false;
            int intUnicodeSkip = 0;
            Action<char> Append = ch =>
            {
                if (bolSkip) return;
                if (intUnicodeSkip > 0) intUnicodeSkip--;
                else sb.Append(ch);
            };
            int i = 0;
            while (i < strRtf.Length)
            {
                char c = strRtf[i];
                if (c == '{')
                {
                    stkSkip.Push(bolSkip);
                    i++;
                }
                else if (c == '}')
                {
                    // A '}' with no matching '{' resets skipping to off instead of failing.
                    bolSkip = stkSkip.Count > 0 ? stkSkip.Pop() : false;
                    i++;
                }
                else if (c == '\\')
                {
                    i++;
                    if (i >= strRtf.Length) break;
                    char cNext = strRtf[i];
                    if (cNext == '\\' || cNext == '{' || cNext == '}')
                    {
                        Append(cNext);
                        i++;
                    }
                    else if (cNext == '\'')
                    {
                        // \'hh : a character of the code page
                        if (i + 2 < strRtf.Length)
                        {
                            // The two hex digits become a code point directly: \'e9 gives 233,
                            // which is (char)0xE9, 'é'.
                            int intCode = Convert.ToInt32(strRtf.Substring(i + 1, 2), 16);
                            Append((char)intCode);
                        }
                        // Moves past the quote and both hex digits, even when the input ended too
                        // early to read them.
                        i += 3;
                    }
                    else if (cNext == '*')
                    {
                        // \* marks an optional destination, which is skipped as a whole up to its
                        // closing brace.
                        bolSkip = true;
                        i++;
                    }
                    else if (char.IsLetter(cNext))
                    {
                        int intStart = i;
                        while (i < strRtf.Length && char.IsLetter(strRtf[i])) i++;
                        string strWord = strRtf.Substring(intStart, i - intStart);
                        int intParamStart = i;
                        if (i < strRtf.Length && (strRtf[i] == '-' || char.IsDigit(strRtf[i]))) i++;
                        while (i < strRtf.Length && char.IsDigit(strRtf[i])) i++;
                        string strParam = strRtf.Substring(intParamStart, i - intParamStart);
                        if (i < strRtf.Length && strRtf[i] == ' ') i++;

                        // Checked even while skipping, so a nested \fonttbl inside a skipped group
                        // stays skipped.
                        if (Array.IndexOf(strRtfSkipDestinations, strWord) >= 0)
                            bolSkip = true;
                        else if (!bolSkip)
                        {
                            // Other control words, such as \b or \fs24, only format text and are
                            // dropped.
                            switch (strWord)
                            {
                                case "par":
                                case "line":
                                    sb.Append('\n');
                                    break;
                                case "tab":
                                    sb.Append('\t');
                                    break;
                                case "u":
                                    int intUnicode;
                                    if (int.TryParse(strParam, out intUnicode))
                                    {
                                        sb.Append((char)(intUnicode < 0 ? intUnicode + 65536 : intUnicode));
                                        intUnicodeSkip = 1;
                                    }
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // control symbol (\~ \- \_ ...)
                        if (cNext == '~') Append(' ');
                        // Other control symbols, such as \- and \_, are dropped; only \~ is kept,
                        // as a plain space.
                        i++;
                    }
                }
                else if (c == '\r' || c == '\n')
                {
                    // Raw line breaks in RTF source carry no text; lines come only from \par and
                    // \line.
                    i++;
                }
                else
                {
                    Append(c);
                    i++;
                }
            }
            return sb.ToString();
        }
    }
}
