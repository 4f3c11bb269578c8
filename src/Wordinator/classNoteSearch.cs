using System;
using System.Collections.Generic;

namespace Wordinator
{
    /// <summary>
    /// the search-results folder note of the Data tree and the search on the notes' headings
    /// </summary>
    public class classNoteSearch
    {
        static classNotesInfo _NoteInfo = null;
        public static classNotesInfo NoteInfo
        {
            get
            {
                if (_NoteInfo == null)
                {
                    _NoteInfo = new classNotesInfo("Search Results");
                    _NoteInfo.eNoteType = enuNoteType.SearchResult;
                    classNotesInfo.cRoot.ChildNodes_Add(ref _NoteInfo);
                }
                return _NoteInfo;
            }
        }

        /// <summary>
        /// notes whose heading holds every one of the words (any case) fill the search-results note
        /// </summary>
        public static void Search(List<string> lstHeadingWords)
        {
            List<classNotesInfo> lstResults = new List<classNotesInfo>();
            List<string> lstWords = new List<string>();
            if (lstHeadingWords != null)
            {
                for (int i = 0; i < lstHeadingWords.Count; i++)
                {
                    string strWord = lstHeadingWords[i].Trim().ToUpper();
                    if (strWord.Length > 0) lstWords.Add(strWord);
                }
            }

            if (lstWords.Count > 0)
            {
                List<classNotesInfo> lstNotes = classNotesInfo.lstNotes_Tree;
                for (int i = 0; i < lstNotes.Count; i++)
                {
                    string strHeading = lstNotes[i].Heading.ToUpper();
                    if (lstWords.TrueForAll(strWord => strHeading.Contains(strWord)))
                        lstResults.Add(lstNotes[i]);
                }
            }

            classNotesInfo.SearchResults_Show(lstResults);
        }
    }
}
