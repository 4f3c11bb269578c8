using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Wordinator
{
    /// <summary>
    /// One dictionary: a sub-folder of the dictionaries root (classBT_Dictionaries.strDictionaries_SourceDirectory)
    /// that holds a Heading.txt file.
    /// Heading.txt : line 1 = the dictionary's Heading ("Dictionary : Merriam-Webster English"),
    ///               line 2 (optional) = the letter of its selector (Ctrl+Shift+letter), default the folder name's first letter.
    /// Entry files : altSub\ and Letter?\ sub-folders, 8-character lower-case names, .rtf or .txt
    /// </summary>
    public class classDictionary
    {
        #region statics
        public const string strHeadingFileName = "Heading.txt";

        static List<classDictionary> _lstDictionaries = null;
        /// <summary>
        /// every dictionary found under the dictionaries root (loaded on first use)
        /// </summary>
        public static List<classDictionary> lstDictionaries
        {
            get
            {
                if (_lstDictionaries == null)
                    lstDictionaries_Load();
                return _lstDictionaries;
            }
        }

        static void lstDictionaries_Load()
        {
            _lstDictionaries = new List<classDictionary>();
            string strRoot = classBT_Dictionaries.strDictionaries_SourceDirectory;
            if (!Directory.Exists(strRoot)) return;

            List<string> lstDirectories = Directory.GetDirectories(strRoot).ToList();
            lstDirectories.Sort(StringComparer.Ordinal);
            for (int i = 0; i < lstDirectories.Count; i++)
            {
                if (File.Exists(Path.Combine(lstDirectories[i], strHeadingFileName)))
                    _lstDictionaries.Add(new classDictionary(lstDirectories[i]));
            }
        }

        /// <summary>
        /// zoom factors read from the settings file (before the dictionaries are listed), each given to the dictionary of the same heading
        /// </summary>
        public static List<classDictionaryZoomFactor_Load> lstZoomFactors_Load = new List<classDictionaryZoomFactor_Load>();

        public class classDictionaryZoomFactor_Load
        {
            public string strID = "";
            public float fltFactor = 1;
            public classDictionaryZoomFactor_Load(string strID, float fltFactor)
            {
                this.strID = strID;
                this.fltFactor = fltFactor;
            }
        }

        /// <summary>
        /// the dictionary of that heading (trimmed, case ignored); null when none
        /// </summary>
        public static classDictionary get(string strHeading)
        {
            if (strHeading == null) return null;
            strHeading = strHeading.Trim();
            for (int i = 0; i < lstDictionaries.Count; i++)
            {
                if (string.Compare(lstDictionaries[i].Heading.Trim(), strHeading, StringComparison.OrdinalIgnoreCase) == 0)
                    return lstDictionaries[i];
            }
            return null;
        }
        #endregion

        #region instance
        public string Heading = "";
        /// <summary>
        /// the dictionary's folder, ending in a directory separator
        /// </summary>
        public string strSourceDirectory = "";
        public enuFileExtensions eFileExtension { get; set; } = enuFileExtensions.rtf;
        /// <summary>
        /// the dictionary holds entries, so it can be searched and tracked
        /// </summary>
        public bool bolCompleted = false;
        /// <summary>
        /// the dictionary can be searched by content (its definitions are indexed word by word)
        /// </summary>
        public bool SearchTreeBuild_Content = true;
        /// <summary>
        /// letter of its dictionary selector (upper case)
        /// </summary>
        public char FastKey = ' ';
        public bool bolInitfiles = true;
        public classInitFileInfo cInitFileInfo = new classInitFileInfo();
        public classDefinitionTrackerInfo cDefinitionTrackerInfo = null;

        /// <summary>
        /// zoom of its definition ports
        /// </summary>
        public float ZoomFactor { get; set; } = 1;

        public string strListFilesLeftFileNameAndDirectory
        {
            get { return strSourceDirectory + classDefinitionTracker.strListFilesLeftFileName; }
        }

        public classDictionary(string strDirectory)
        {
            strSourceDirectory = strDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

            string[] strLines = File.ReadAllLines(strSourceDirectory + strHeadingFileName).Where(s => s.Trim().Length > 0).ToArray();
            string strFolderName = Path.GetFileName(strSourceDirectory.TrimEnd(Path.DirectorySeparatorChar));
            Heading = strLines.Length > 0 ? strLines[0].Trim() : strFolderName;
            string strKey = strLines.Length > 1 ? strLines[1].Trim() : strFolderName;
            FastKey = strKey.Length > 0 ? char.ToUpper(strKey[0]) : ' ';
            classDictionaryZoomFactor_Load cZoom = lstZoomFactors_Load.Find(z => string.Compare(z.strID.Trim(), Heading, StringComparison.OrdinalIgnoreCase) == 0);
            if (cZoom != null) ZoomFactor = cZoom.fltFactor;

            string strEntry = classBT_Dictionaries.EntryFiles(this).FirstOrDefault();
            bolCompleted = strEntry != null;
            if (strEntry != null && string.Compare(Path.GetExtension(strEntry), ".txt", StringComparison.OrdinalIgnoreCase) == 0)
                eFileExtension = enuFileExtensions.txt;

            cDefinitionTrackerInfo = new classDefinitionTrackerInfo(this);
        }

        public void DefinitionTrackerSize_Set()
        {
            classDictionary cMe = this;
            cDefinitionTrackerInfo.NumEntries = classDefinitionTracker.NumEntries(ref cMe);
        }
        #endregion

        #region nested classes
        /// <summary>
        /// what the definition tracker build needs while it lists the entry files
        /// </summary>
        public class classInitFileInfo
        {
            public string[] strDir { get; set; } = new string[0];
            public classSearch cSearch = new classSearch();

            public class classSearch
            {
                public bool bolInit = true;
            }
        }

        /// <summary>
        /// the definition tracker's record files of one dictionary
        /// </summary>
        public class classDefinitionTrackerInfo
        {
            public string FilenameAlphaOrder = "";
            public string FilenameReverseAlphaOrder = "";
            public string Filename_AltSpellingsList = "";
            public int NumEntries = 0;
            public bool bolDefinitionTracker_AlphaOrder_Completed = false;
            public bool bolDefinitionTracker_ReverseAlphaOrder_Completed = false;

            public classDefinitionTrackerInfo(classDictionary cDictionary)
            {
                string strBase = cDictionary.strSourceDirectory + classDefinitionTracker.strDefinitionTracker_Bin_FileName;
                FilenameAlphaOrder = strBase + "AlphaOrder.bin";
                FilenameReverseAlphaOrder = strBase + "ReverseAlphaOrder.bin";
                Filename_AltSpellingsList = strBase + "AltSpellingsList.bin";

                // a tracker built in an earlier run is complete when its completion mark and both record files are there
                bool bolBuilt = File.Exists(cDictionary.strSourceDirectory + classDefinitionTracker.str_complete)
                                && File.Exists(FilenameAlphaOrder)
                                && File.Exists(FilenameReverseAlphaOrder);
                bolDefinitionTracker_AlphaOrder_Completed = bolBuilt;
                bolDefinitionTracker_ReverseAlphaOrder_Completed = bolBuilt;
            }
        }
        #endregion
    }
}
