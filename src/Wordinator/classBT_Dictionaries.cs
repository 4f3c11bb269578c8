using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StringLibrary;

namespace Wordinator
{
    /// <summary>
    /// The dictionaries' search index.
    /// Each dictionary is indexed in memory the first time it is searched: every entry file is read once,
    /// its heading and alternate spellings go into the heading index and the words of its definition into the content index.
    /// A word is found in an entry when it equals (case and accents ignored) the whole heading or one of its words
    /// (heading search) or one of the definition's words (content search).
    /// </summary>
    public static class classBT_Dictionaries
    {
        #region root
        static string _strDictionaries_SourceDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Words_dictionaries") + Path.DirectorySeparatorChar;
        /// <summary>
        /// the folder holding one sub-folder per dictionary, ending in a directory separator
        /// (default: Words_dictionaries beside the program; set from the settings before the dictionaries are first listed)
        /// </summary>
        public static string strDictionaries_SourceDirectory
        {
            get { return _strDictionaries_SourceDirectory; }
            set
            {
                string strNew = value.Trim();
                if (strNew.Length > 0) _strDictionaries_SourceDirectory = strNew.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            }
        }
        #endregion

        #region search
        /// <summary>
        /// prefix taken off the word by the last search ("" when none)
        /// </summary>
        public static string Prefix = "";
        /// <summary>
        /// suffix taken off the word by the last search ("" when none)
        /// </summary>
        public static string Suffix = "";

        public static classDictionary cDictionary_MW { get; set; } = null;

        static readonly string[] strSuffixes = { "s", "es", "ed", "ing" };
        static readonly string[] strPrefixes = { "un", "re" };

        /// <summary>
        /// the entries of the dictionary whose heading (heading) or definition (content) holds the word.
        /// A heading search that finds nothing tries again without one of the suffixes / prefixes above (Suffix / Prefix tell which).
        /// </summary>
        public static List<classDictionary_LL_Record> BinTree_Search(ref classDictionary cDictionary, string strWord, enuFileDataTypes eFileDataType)
        {
            Prefix = "";
            Suffix = "";
            List<classDictionary_LL_Record> lstResult = new List<classDictionary_LL_Record>();
            if (cDictionary == null || strWord == null) return lstResult;

            string strKey = Key(strWord);
            if (strKey.Length == 0) return lstResult;

            classSearchIndex cIndex = Index_Get(cDictionary);
            Dictionary<string, List<classDictionary_LL_Record>> dicIndex = eFileDataType == enuFileDataTypes.content ? cIndex.dicContent : cIndex.dicHeading;

            if (dicIndex.TryGetValue(strKey, out lstResult))
                return lstResult.ToList();

            if (eFileDataType == enuFileDataTypes.heading)
            {
                for (int i = 0; i < strSuffixes.Length; i++)
                {
                    if (strKey.Length > strSuffixes[i].Length + 1 && strKey.EndsWith(strSuffixes[i])
                        && dicIndex.TryGetValue(strKey.Substring(0, strKey.Length - strSuffixes[i].Length), out lstResult))
                    {
                        Suffix = strSuffixes[i];
                        return lstResult.ToList();
                    }
                }
                for (int i = 0; i < strPrefixes.Length; i++)
                {
                    if (strKey.Length > strPrefixes[i].Length + 1 && strKey.StartsWith(strPrefixes[i])
                        && dicIndex.TryGetValue(strKey.Substring(strPrefixes[i].Length), out lstResult))
                    {
                        Prefix = strPrefixes[i];
                        return lstResult.ToList();
                    }
                }
            }
            return new List<classDictionary_LL_Record>();
        }

        /// <summary>
        /// number of records of the dictionary's index: one per entry file
        /// </summary>
        public static int Bin_NumRecords_Get(ref classDictionary cDictionary, enuFileDataTypes eFileDataType)
        {
            return EntryFiles(cDictionary).Count();
        }
        #endregion

        #region index
        class classSearchIndex
        {
            public Dictionary<string, List<classDictionary_LL_Record>> dicHeading = new Dictionary<string, List<classDictionary_LL_Record>>();
            public Dictionary<string, List<classDictionary_LL_Record>> dicContent = new Dictionary<string, List<classDictionary_LL_Record>>();
        }

        static Dictionary<classDictionary, classSearchIndex> dicIndexes = new Dictionary<classDictionary, classSearchIndex>();

        static classSearchIndex Index_Get(classDictionary cDictionary)
        {
            classSearchIndex cIndex;
            if (!dicIndexes.TryGetValue(cDictionary, out cIndex))
            {
                cIndex = Index_Build(cDictionary);
                dicIndexes[cDictionary] = cIndex;
            }
            return cIndex;
        }

        static classSearchIndex Index_Build(classDictionary cDictionary)
        {
            classSearchIndex cIndex = new classSearchIndex();
            foreach (string strFile in EntryFiles(cDictionary))
            {
                string strFileName = Path.GetFileNameWithoutExtension(strFile).ToLower();
                classFileContent cFileContent = new classFileContent(cDictionary.strSourceDirectory, strFileName, classFileContent.enuComponentsRequested.Heading_And_Definition);
                if (cFileContent.Heading == null) continue;

                List<string> lstSpellings = new List<string>();
                lstSpellings.Add(cFileContent.Heading);
                lstSpellings.AddRange(cFileContent.lstAltSpellings);
                classDictionary_LL_Record cRecord_Main = null;
                for (int iSpelling = 0; iSpelling < lstSpellings.Count; iSpelling++)
                {
                    string strHeading = Heading_Standard(lstSpellings[iSpelling]);
                    if (strHeading.Length == 0) continue;
                    classDictionary_LL_Record cRecord = new classDictionary_LL_Record(strFileName, strHeading);
                    if (cRecord_Main == null) cRecord_Main = cRecord;

                    List<string> lstKeys = Words(strHeading);
                    lstKeys.Add(Key(strHeading));
                    Index_Add(cIndex.dicHeading, lstKeys, cRecord);
                }
                if (cRecord_Main != null)
                    Index_Add(cIndex.dicContent, Words(cFileContent.Definition), cRecord_Main);
            }
            return cIndex;
        }

        static void Index_Add(Dictionary<string, List<classDictionary_LL_Record>> dicIndex, List<string> lstKeys, classDictionary_LL_Record cRecord)
        {
            foreach (string strKey in lstKeys.Distinct())
            {
                if (strKey.Length == 0) continue;
                List<classDictionary_LL_Record> lst;
                if (!dicIndex.TryGetValue(strKey, out lst))
                {
                    lst = new List<classDictionary_LL_Record>();
                    dicIndex[strKey] = lst;
                }
                if (!lst.Exists(r => r.FileName == cRecord.FileName))
                    lst.Add(cRecord);
            }
        }

        /// <summary>
        /// heading as listed: syllable marks '*' removed, cut before ", part-of-speech"
        /// </summary>
        static string Heading_Standard(string strHeading)
        {
            strHeading = strHeading.Replace("*", "").Trim();
            int intComma = strHeading.IndexOf(',');
            if (intComma > 0) strHeading = strHeading.Substring(0, intComma);
            return strHeading.Trim();
        }

        /// <summary>
        /// a word as compared: lower case, no accents, no non-letters at its ends
        /// </summary>
        static string Key(string strWord)
        {
            strWord = classStringLibrary.Deaccent(strWord.Replace("*", "").Trim().ToLower());
            int intStart = 0;
            int intEnd = strWord.Length;
            while (intStart < intEnd && !char.IsLetterOrDigit(strWord[intStart])) intStart++;
            while (intEnd > intStart && !char.IsLetterOrDigit(strWord[intEnd - 1])) intEnd--;
            return strWord.Substring(intStart, intEnd - intStart);
        }

        /// <summary>
        /// the keys of the words of a text (words = runs of letters and digits)
        /// </summary>
        static List<string> Words(string strText)
        {
            List<string> lstWords = new List<string>();
            if (strText == null) return lstWords;
            int i = 0;
            while (i < strText.Length)
            {
                while (i < strText.Length && !char.IsLetterOrDigit(strText[i])) i++;
                int intStart = i;
                while (i < strText.Length && char.IsLetterOrDigit(strText[i])) i++;
                if (i > intStart) lstWords.Add(Key(strText.Substring(intStart, i - intStart)));
            }
            return lstWords;
        }
        #endregion

        #region entry files
        /// <summary>
        /// the entry files of a dictionary: the .txt and .rtf files of its altSub, then of its Letter* folders in order
        /// </summary>
        internal static IEnumerable<string> EntryFiles(classDictionary cDictionary)
        {
            List<string> lstDirectories = Directory.GetDirectories(cDictionary.strSourceDirectory, "Letter*").ToList();
            lstDirectories.Sort(StringComparer.Ordinal);
            lstDirectories.Insert(0, cDictionary.strSourceDirectory + "altSub");
            foreach (string strDirectory in lstDirectories)
                if (Directory.Exists(strDirectory))
                    for (int intExtension = 0; intExtension < (int)enuFileExtensions._num; intExtension++)
                        foreach (string strFile in Directory.EnumerateFiles(strDirectory, "*." + ((enuFileExtensions)intExtension).ToString()))
                            yield return strFile;
        }
        #endregion
    }
}
