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
            if (lstHeadingWords.Count > 0)
                lstResults = classNotesInfo.lstNotes_Tree.FindAll(c => lstHeadingWords.TrueForAll(strWord => c.Heading.ToUpper().Contains(strWord.ToUpper())));
            classNotesInfo.SearchResults_Show(lstResults);
        }
    }
}
