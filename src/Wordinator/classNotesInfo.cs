using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Wordinator
{
    /// <summary>
    /// a node of the notes tree ("Data tree") and, at the same time, a document that may be linked to
    /// one .rtf file (RootDirectory + SubPath + Title + ".rtf") and opened in a panelEditor tab page.
    /// </summary>
    public class classNotesInfo
    {
        #region Statics
        /// <summary>
        /// every note ever constructed, including root, the popup note and pseudo-notes; die
        /// removes a note
        /// </summary>
        public static List<classNotesInfo> lst = new List<classNotesInfo>();

        static classNotesInfo _cRoot = null;
        /// <summary>
        /// the root is made first of all notes so that it is always lst[0]
        /// </summary>
        static classNotesInfo()
        {
            _cRoot = new classNotesInfo("root");
            // the root has no parent, so lstNotes_Tree leaves it out
            _cRoot.eNoteType = enuNoteType.Root;
        }
        public static classNotesInfo cRoot
        {
            get { return _cRoot; }
        }

        public static List<classNotesInfo> lstSearchResults { get; set; } = new List<classNotesInfo>();

        static classNotesInfo _cNotePopUp = null;
        /// <summary>
        /// the note of panelEditor_PopUp - not in the tree
        /// </summary>
        public static classNotesInfo cNotePopUp
        {
            get
            {
                // created on first use; it joins lst but, having no parent, stays out of
                // lstNotes_Tree
                if (_cNotePopUp == null)
                    _cNotePopUp = new classNotesInfo("PopUp");
                return _cNotePopUp;
            }
        }

        public static List<classTabPageManager.ck_TabPage> lstTbPages = new List<classTabPageManager.ck_TabPage>();

        /// <summary>
        /// every note of the tree below the root, pseudo-folders (backups, search results) left out
        /// </summary>
        public static List<classNotesInfo> lstNotes_Tree
        {
            // notes without a parent are left out, so the root and the popup note never count as
            // tree notes
            get { return lst.FindAll(c => c.cParent != null && !c.IAmPseudoNote); }
        }

        /// <summary>
        /// full-text search : notes whose text holds strSearch (whole words, any case) fill the search-results note
        /// </summary>
        public static void Search(string strSearch)
        {
            List<classNotesInfo> lstResults = new List<classNotesInfo>();
            // a blank search gives an empty result list, which still replaces and clears the
            // previous results
            strSearch = strSearch.Trim();
            if (strSearch.Length > 0)
            {
                // Escape makes the search literal and the lookarounds forbid a letter or digit on
                // either side, so "cat" matches "the cat." and "cat's" but not "concatenate"
                Regex rgx = new Regex(@"(?<![\p{L}\p{N}])" + Regex.Escape(strSearch) + @"(?![\p{L}\p{N}])", RegexOptions.IgnoreCase);
                lstResults = lstNotes_Tree.FindAll(c => rgx.IsMatch(c.Text_Plain));
            }
            SearchResults_Show(lstResults);
        }

        /// <summary>
        /// puts the results in the search-results note (without taking them from their parents) and shows it
        /// </summary>
        public static void SearchResults_Show(List<classNotesInfo> lstResults)
        {
            // the search note gets a copy of the list and the results keep their own cParent,
            // since ChildNodes_Add would move them out of their real parents
            lstSearchResults = lstResults;
            classNotesInfo cSearch = classNoteSearch.NoteInfo;
            cSearch._lstChildNotes = new List<classNotesInfo>(lstResults);

            // when the explorer already shows the search note, its buttons are rebuilt and
            // repainted here so the new results appear
            if (panelFileExplorer.panelSPFileExplorer.cParent != cSearch)
                panelFileExplorer.panelSPFileExplorer.cParent = cSearch;
            else
            {
                panelFileExplorer.panelSPFileExplorer.instance.Buttons_Rebuild();
                panelFileExplorer.panelSPFileExplorer.instance.Repaint();
            }
        }

        /// <summary>
        /// no background word collation runs in this version : the word counts are computed when asked and cached
        /// </summary>
        public static void bckLstWordsCollator_Cancel()
        {
        }

        /// <summary>
        /// moves the completion level of every chapter of the project note one valid highlighter colour down (or up)
        /// </summary>
        public static void ProjectRecall_LevelCompletion_UniversalScroll(bool bolUp = false)
        {
            // only the project note's direct children change level
            classNotesInfo cProjectNote = classProject.cNoteProject_Recall;
            for (int i = 0; i < cProjectNote.lstChildNotes.Count; i++)
            {
                classNotesInfo c = cProjectNote.lstChildNotes[i];
                c.Completion_Level = bolUp
                    ? pictureboxEditor_UI.HighlighterItems_ScrollUp(c.Completion_Level)
                    : pictureboxEditor_UI.HighlighterItems_ScrollDown(c.Completion_Level);
            }
            panelFileExplorer.panelSPFileExplorer.instance.Draw();
        }

        /// <summary>
        /// runs of letters and digits joined by an apostrophe, a curly apostrophe or a hyphen count
        /// as one word, e.g. "don't stop-gap 42 -- x" gives 4
        /// </summary>
        static int WordsCount_Get(string strText)
        {
            return Regex.Matches(strText, @"[\p{L}\p{N}]+(['’\-][\p{L}\p{N}]+)*").Count;
        }
        #endregion

        #region Constructor
        public classNotesInfo(string Title)
        {
            // set through the field so the Title setter's rename and file move do not run
            _strTitle = Title;
            for (int i = 0; i < _lstNovelFormattingInfo.Length; i++)
                _lstNovelFormattingInfo[i] = true;
            // every flag starts true
            lst.Add(this);
        }
        #endregion

        #region Tree
        classNotesInfo _cParent = null;
        public classNotesInfo cParent
        {
            get { return _cParent; }
        }

        public List<classNotesInfo> _lstChildNotes = new List<classNotesInfo>();
        public List<classNotesInfo> lstChildNotes
        {
            get { return _lstChildNotes; }
        }

        /// <summary>
        /// moves the child from any other parent; adding a child already listed here keeps its
        /// place and adds no duplicate
        /// </summary>
        public void ChildNodes_Add(ref classNotesInfo cChild)
        {
            if (cChild._cParent != null && cChild._cParent != this)
                cChild._cParent.lstChildNotes.Remove(cChild);
            cChild._cParent = this;
            if (!lstChildNotes.Contains(cChild))
                lstChildNotes.Add(cChild);
        }

        /// <summary>
        /// next sibling, null at the end
        /// </summary>
        public classNotesInfo Next
        {
            get
            {
                if (cParent == null) return null;
                int intIndex = cParent.lstChildNotes.IndexOf(this);
                if (intIndex < 0 || intIndex + 1 >= cParent.lstChildNotes.Count) return null;
                return cParent.lstChildNotes[intIndex + 1];
            }
        }

        /// <summary>
        /// drops the note (and its children) from memory - its file stays on disk
        /// </summary>
        public void die()
        {
            Edit_Quit();
            while (lstChildNotes.Count > 0)
            {
                classNotesInfo cChild = lstChildNotes[0];
                lstChildNotes.RemoveAt(0);
                // the child is unlisted before it dies so the loop always advances; a child listed
                // here but parented elsewhere, as in the search note, is only unlisted, not
                // destroyed
                if (cChild._cParent == this) cChild.die();
            }
            if (cParent != null) cParent.lstChildNotes.Remove(this);
            _cParent = null;
            lstSearchResults.Remove(this);
            lst.Remove(this);
            // the project recall note falls back to the root so it never points at a dropped note
            if (classProject.cNoteProject_Recall == this) classProject.cNoteProject_Recall = cRoot;
        }

        public void Project_SetParent()
        {
            panelFileExplorer.panelSPFileExplorer.cParent = this;
        }

        /// <summary>
        /// true if this note lies below classProject.cNoteProject_Recall
        /// </summary>
        public bool IAmInProjectNoteRecallList
        {
            get
            {
                classNotesInfo cProjectNote = classProject.cNoteProject_Recall;
                // starts at the parent, so the project note itself is not inside its own list
                for (classNotesInfo c = cParent; c != null; c = c.cParent)
                    if (c == cProjectNote) return true;
                return false;
            }
        }

        /// <summary>
        /// backup and search-results folders (and the backup notes in them) are not part of the project
        /// </summary>
        public bool IAmPseudoNote
        {
            get { return eNoteType == enuNoteType.Backup || eNoteType == enuNoteType.SearchResult; }
        }
        #endregion

        #region Fields
        string _strTitle = "";
        public string Title
        {
            get { return _strTitle; }
            set
            {
                if (value == _strTitle) return;
                string strOldTitle = _strTitle;
                string strOldFilename = Filename;
                _strTitle = value;
                // while a project loads the title is only stored, with no file check or move
                if (classProject.Loading) return;
                // the case-insensitive compare lets a rename that changes only letter case
                // through, where the old and new names reach the same file
                if (File_Toggle && !IAmA_BackUpNote && Filename_Explicit == null && File.Exists(strOldFilename)
                    && File.Exists(Filename) && string.Compare(strOldFilename, Filename, true) != 0)
                {
                    _strTitle = strOldTitle;     // another file already has that name : the note keeps its title and file
                    return;
                }

                // does nothing when the new name is already taken or the note has no file of its
                // own
                File_Move(strOldFilename);

                // only the note being edited updates the polish table and edit recall
                if (this == groupboxFileExplorer.NoteEdit)
                {
                    classPolishTable.Note_TitleChanged(strOldTitle);
                    classEditRecall_FileSystem.Note_TitleChanged(strOldTitle);
                }
            }
        }
        public string Heading
        {
            get { return Title; }
        }

        public string POV = "";
        public int Chapter = 0;
        public int Year = 0;
        public int Month = 0;
        public int Day = 0;
        public int Hour = 0;
        public int Minute = 0;

        public string Date
        {
            get { return Year.ToString("0000") + "/" + Month.ToString("00") + "/" + Day.ToString("00"); }
        }
        public string Time
        {
            // e.g. Hour 9, Minute 5 gives "09h05"
            get { return Hour.ToString("00") + "h" + Minute.ToString("00"); }
        }
        public IComparable keyDateTime
        {
            // two decimal digits per field in a long, so keys sort chronologically while Month to
            // Minute stay below 100; 1, 2, 3, 4, 5 gives 102030405, and an int would overflow from
            // year 22 on
            get { return (((Year * 100L + Month) * 100L + Day) * 100L + Hour) * 100L + Minute; }
        }

        /// <summary>
        /// index into panelEditor.lstHighlighterItems; out of range gives white on black headings
        /// </summary>
        public int Completion_Level = 0;
        public Color clrBack_Heading
        {
            get
            {
                if (Completion_Level >= 0 && Completion_Level < panelEditor.lstHighlighterItems.Count)
                    return panelEditor.lstHighlighterItems[Completion_Level].clrBack;
                return Color.White;
            }
        }
        public Color clrFore_Heading
        {
            get
            {
                if (Completion_Level >= 0 && Completion_Level < panelEditor.lstHighlighterItems.Count)
                    return panelEditor.lstHighlighterItems[Completion_Level].clrFore;
                return Color.Black;
            }
        }

        public enuNoteType eNoteType = enuNoteType.Note;
        public enuNotesButtons eOrderBy = enuNotesButtons.ChapterNumber;

        /// <summary>
        /// widths of the columns when this note's children are shown, indexed by (int)enuNotesButtons
        /// </summary>
        public int[] TabWidths = new int[] { 20, 56, 44, 110, 200, 100, 110, 100, 100 };

        public int Index = 0;
        public int WordSearch_NumTimesPopUp = 0;
        public string Rtf_NovelFormatted = "";
        public bool bolRtfNovelFormatted_NeedsSaving = false;
        public panelEditor.enuRtxMouseActionButton_Format eRtxButton_Format;

        /// <summary>
        /// one flag per enuNovelFromatter_Fields name, indexed by (int) of the field, so the enum
        /// values must run from 0 without gaps
        /// </summary>
        bool[] _lstNovelFormattingInfo = new bool[Enum.GetNames(typeof(enuNovelFromatter_Fields)).Length];
        public bool[] lstNovelFormattingInfo
        {
            get { return _lstNovelFormattingInfo; }
        }
        /// <summary>
        /// toggles field eField of this note and sets every following sibling the same
        /// </summary>
        public void NovelFormatting_Set(enuNovelFromatter_Fields eField)
        {
            // the new value comes from this note and goes to it and the siblings after it only;
            // toggling the third of five notes changes the third to fifth
            bool bolValue = !lstNovelFormattingInfo[(int)eField];
            for (classNotesInfo c = this; c != null; c = c.Next)
                c.lstNovelFormattingInfo[(int)eField] = bolValue;
        }

        public bool CapitalizedWord(string strWord)
        {
            return panelCapitalizedWordsList.WordIs_Capitalized(strWord);
        }
        /// <summary>
        /// a title word followed by a capitalized word (e.g. "Mr" "Smith")
        /// </summary>
        public bool FirstWordIsATitle(string strWord1, string strWord2)
        {
            // an empty or null second word never makes a title
            return panelCapitalizedWordsList.WordIs_Title(strWord1)
                && strWord2 != null && strWord2.Length > 0 && char.IsUpper(strWord2[0]);
        }

        #region Words count
        int _intWords_Count = -1;
        string _strWords_Count_Key = null;
        public int Words_Count
        {
            get
            {
                // with an open editor the count is taken from the live text on every read and the
                // key is left alone
                if (_pnlEditor != null && !_pnlEditor.IsDisposed)
                    return _intWords_Count = WordsCount_Get(_pnlEditor.rtx.Text);

                // the key changes when the file's last write time changes or, without a file, when
                // the kept RTF's length or hash changes
                string strKey = "";
                string strFilename = Filename;
                if (File_Toggle && File.Exists(strFilename))
                    strKey = strFilename + "|" + File.GetLastWriteTimeUtc(strFilename).Ticks.ToString();
                else
                    strKey = "rtf|" + _strRtf.Length.ToString() + "|" + _strRtf.GetHashCode().ToString();

                if (strKey != _strWords_Count_Key)
                {
                    _intWords_Count = WordsCount_Get(Text_Plain);
                    _strWords_Count_Key = strKey;
                }
                return _intWords_Count;
            }
        }

        /// <summary>
        /// chapter offset (in words) of this note among its siblings, for the word map's chapter marks
        /// </summary>
        public int ScrollTop
        {
            get
            {
                if (cParent == null) return 0;
                int intTop = 0;
                List<classNotesInfo> lstSiblings = cParent.lstChildNotes;
                int intIndex = lstSiblings.IndexOf(this);
                for (int i = 0; i < intIndex; i++)
                    intTop += lstSiblings[i].ScrollHeight;
                return intTop;
            }
            set { }     // derived from the siblings' word counts, never below 0
        }
        public int ScrollHeight
        {
            // a count of -1 means not yet counted; any cached count, even one taken from an
            // editor, is used as it is
            get { return _intWords_Count >= 0 ? _intWords_Count : Words_Count; }
        }
        /// <summary>
        /// counts the words of this chapter and of every chapter after it (ScrollHeight/ScrollTop)
        /// </summary>
        public void rtxNoteLoader_Load()
        {
            // reading Words_Count fills each note's cache; the value itself is not needed
            for (classNotesInfo c = this; c != null; c = c.Next)
            {
                int intWords = c.Words_Count;
            }
        }
        #endregion
        #endregion

        #region Buttons (panelFileExplorer)
        List<panelFileExplorer.panelSPFileExplorer.NotesButton> _lstButtons = new List<panelFileExplorer.panelSPFileExplorer.NotesButton>();
        public List<panelFileExplorer.panelSPFileExplorer.NotesButton> lstButtons
        {
            get { return _lstButtons; }
        }

        public enuHighlightStyle eHighLight
        {
            get
            {
                // the first test that holds wins: edit note, search result, focused editor, open
                // editor, same POV, under the mouse
                if (this == groupboxFileExplorer.NoteEdit) return enuHighlightStyle.EditNote;
                if (lstSearchResults.Contains(this)) return enuHighlightStyle.SearchResult;
                if (formWordinator.pnlEditor_Focused != null && formWordinator.pnlEditor_Focused.cNoteLoaded == this)
                    return enuHighlightStyle.FocusedRTX;
                if (_pnlEditor != null && !_pnlEditor.IsDisposed) return enuHighlightStyle.Visible;

                panelFileExplorer.panelSPFileExplorer pnlSP = panelFileExplorer.panelSPFileExplorer.instance;
                classNotesInfo cNoteEdit = groupboxFileExplorer.NoteEdit;
                // POVs are compared trimmed and in any case; an empty POV never matches
                if (pnlSP.POV_Highlight && cNoteEdit != null && POV.Trim().Length > 0
                    && string.Compare(POV.Trim(), cNoteEdit.POV.Trim(), true) == 0)
                    return enuHighlightStyle.POV_Highlight;
                if (pnlSP.NoteUnderMouse == this) return enuHighlightStyle.underMouse;
                return enuHighlightStyle.none;
            }
        }

        public void setButtonText(ref panelFileExplorer.panelSPFileExplorer.NotesButton btn)
        {
            switch (btn.eButtonType)
            {
                // other button types keep their text
                case enuNotesButtons.ChapterNumber: btn.Text = Chapter.ToString(); break;
                case enuNotesButtons.Date: btn.Text = Date; break;
                case enuNotesButtons.Time: btn.Text = Time; break;
                case enuNotesButtons.Title: btn.Text = Heading; break;
                case enuNotesButtons.POV: btn.Text = POV; break;
                case enuNotesButtons.WordCount: btn.Text = Words_Count.ToString(); break;
            }
        }

        /// <summary>
        /// re-applies eHighLight to this note's row
        /// </summary>
        public void btns_Paint()
        {
            enuHighlightStyle eStyle = eHighLight;
            for (int i = 0; i < lstButtons.Count; i++)
                lstButtons[i].eHighLight = eStyle;
        }
        #endregion

        #region File
        public bool File_Toggle = false;
        public bool IAmA_BackUpNote = false;

        string _strSubPath = "";
        /// <summary>
        /// folder of the note's file relative to the project's RootDirectory (e.g. "\chapters\")
        /// </summary>
        public string SubPath
        {
            get { return _strSubPath; }
            set
            {
                if (value == _strSubPath) return;
                string strOldFilename = classProject.Loading ? null : Filename;     // the project's folder is not known while it loads
                _strSubPath = value;
                // dropping _strFilename also drops any explicit path, so after a folder change
                // Filename is derived from the title again
                _strFilename = null;
                if (strOldFilename != null) File_Move(strOldFilename);
            }
        }

        /// <summary>
        /// moves the note's file to its new name after its title or folder changed
        /// </summary>
        void File_Move(string strOldFilename)
        {
            // moves only a derived, non-backup file that exists, and only when the new name is
            // still free
            if (File_Toggle && !IAmA_BackUpNote && Filename_Explicit == null && File.Exists(strOldFilename) && !File.Exists(Filename))
                File.Move(strOldFilename, Filename);
        }

        string _strFilename = null;
        /// <summary>
        /// full path of the note's .rtf : RootDirectory + SubPath + Title + ".rtf" unless set to another path
        /// </summary>
        public string Filename
        {
            get
            {
                if (Filename_Explicit != null) return Filename_Explicit;
                char chSep = System.IO.Path.DirectorySeparatorChar;
                // SubPath is trimmed of separators at both ends because Path.Combine would treat a
                // leading one as rooted; "\chapters\" and title "One " give RootDirectory,
                // chapters, One.rtf
                return System.IO.Path.Combine(formWordinator.cProject.RootDirectory, SubPath.Replace('\\', chSep).Trim(chSep), Title.Trim() + ".rtf");
            }
            // an empty string counts as no explicit path
            set { _strFilename = value; }
        }

        /// <summary>
        /// the path given to Filename, null when the file name comes from the title
        /// </summary>
        public string Filename_Explicit
        {
            get { return (_strFilename != null && _strFilename.Length > 0) ? _strFilename : null; }
        }

        /// <summary>
        /// folder of the note's file, "" when the note has no file
        /// </summary>
        public string Path
        {
            get { return File_Toggle ? System.IO.Path.GetDirectoryName(Filename) : ""; }
        }

        /// <summary>
        /// a new note gets its parent's folder and a title no other note has
        /// </summary>
        public void Path_SetNew()
        {
            // needs a parent; the title gets 1, 2, ... appended to the original base until no note
            // and no file use it, e.g. with "Note" and "Note1" taken a new "Note" becomes "Note2"
            _strSubPath = cParent.SubPath;
            string strBase = _strTitle;
            int intCount = 1;
            while (lst.Exists(c => c != this && c.Title == _strTitle) || File.Exists(Filename))
            {
                _strTitle = strBase + intCount.ToString();
                intCount++;
            }
        }

        string _strRtf = "";
        /// <summary>
        /// the note's content : its editor's text, else its file, else the text kept in memory
        /// </summary>
        public string Rtf
        {
            get
            {
                // an open editor takes precedence; a file that cannot be read falls back to the
                // text kept in memory
                if (_pnlEditor != null && !_pnlEditor.IsDisposed) return _pnlEditor.rtx.Rtf;
                if (File_Toggle)
                {
                    string strFilename = Filename;
                    try
                    {
                        if (File.Exists(strFilename)) return File.ReadAllText(strFilename);
                    }
                    catch (Exception)
                    {
                    }
                }
                return _strRtf;
            }
            set { _strRtf = value; }     // a note without a file keeps its text in memory (and in the project file)
        }

        /// <summary>
        /// plain text of the note
        /// </summary>
        string Text_Plain
        {
            get
            {
                if (_pnlEditor != null && !_pnlEditor.IsDisposed) return _pnlEditor.rtx.Text;
                string strRtf = Rtf;
                if (strRtf.Length == 0) return "";
                try
                {
                    using (RichTextBox rtx = new RichTextBox())
                    {
                        rtx.Rtf = strRtf;
                        return rtx.Text;
                    }
                }
                catch (Exception)
                {
                    // content that is not RTF is searched and counted as it is
                    return strRtf;
                }
            }
        }

        /// <summary>
        /// writes the open editor's text to the note's file
        /// </summary>
        public void File_Save()
        {
            // does nothing without an open editor or a file; the note's folder is created when
            // missing
            if (_pnlEditor == null || _pnlEditor.IsDisposed || !File_Toggle) return;
            string strDirectory = System.IO.Path.GetDirectoryName(Filename);
            if (!Directory.Exists(strDirectory)) Directory.CreateDirectory(strDirectory);
            _pnlEditor.rtx.SaveFile(Filename, RichTextBoxStreamType.RichText);
        }
        #endregion

        #region Editor
        panelEditor _pnlEditor = null;
        classTabPageManager.ck_TabPage _tbPage = null;
        public panelEditor pnlEditor
        {
            get { return _pnlEditor; }
        }

        /// <summary>
        /// opens the note in an editor tab page (or brings its page to the front)
        /// </summary>
        public void Edit_Start()
        {
            // a note has at most one editor; a second call only brings its page forward
            if (_pnlEditor != null && !_pnlEditor.IsDisposed)
            {
                if (_tbPage != null) _tbPage.BringToFront();
                return;
            }

            // a copy of this is needed because this cannot be passed by ref in a class
            classNotesInfo cMe = this;
            classTabPageManager.ck_TabPage tbPg = new classTabPageManager.ck_TabPage();
            tbPg.Text = tbPg.Name = Title;
            panelEditor pnlNew = new panelEditor(ref cMe);
            tbPg.Controls.Add(pnlNew);
            pnlNew.Dock = DockStyle.Fill;
            pnlNew.tbPage = tbPg;
            tbPg.pnlEditor = pnlNew;
            _pnlEditor = pnlNew;
            _tbPage = tbPg;
            lstTbPages.Add(tbPg);

            // with no tab control found the page is registered in lstTbPages but not shown
            classTabPageManager.ck_TabControl tbCtrl = tbCtrl_Editors;
            if (tbCtrl != null)
            {
                tbCtrl.TabPages.Add(tbPg);
                tbPg.BringToFront();
            }
        }

        /// <summary>
        /// saves the note's file (if it has one) and closes its editor tab page
        /// </summary>
        public void Edit_Quit()
        {
            // the content is saved before _pnlEditor is cleared, since the save reads through it;
            // an empty editor stores "" rather than an empty RTF document
            if (_pnlEditor == null) return;
            if (!_pnlEditor.IsDisposed)
            {
                if (File_Toggle) File_Save();
                else _strRtf = _pnlEditor.rtx.Text.Length > 0 ? _pnlEditor.rtx.Rtf : "";
            }
            // the count came from the live text without a key, so it must be taken again
            _intWords_Count = -1;
            _strWords_Count_Key = null;

            classTabPageManager.ck_TabPage tbPg = _tbPage;
            if (formWordinator.pnlEditor_Focused == _pnlEditor) formWordinator.pnlEditor_Focused = null;
            _pnlEditor = null;
            _tbPage = null;
            if (tbPg != null)
            {
                lstTbPages.Remove(tbPg);
                if (tbPg.Parent != null) tbPg.Parent.Controls.Remove(tbPg);
                // disposing the page also disposes the panelEditor it holds, which the IsDisposed
                // tests elsewhere rely on
                tbPg.Dispose();
            }
        }

        /// <summary>
        /// the tab control of the focused editor, else one that does not hold the Data tree
        /// </summary>
        static classTabPageManager.ck_TabControl tbCtrl_Editors
        {
            get
            {
                panelEditor pnlFocused = formWordinator.pnlEditor_Focused;
                if (pnlFocused != null && pnlFocused.tbPage != null && pnlFocused.tbPage.Parent is classTabPageManager.ck_TabControl)
                    return (classTabPageManager.ck_TabControl)pnlFocused.tbPage.Parent;

                classTabPageManager.ck_TabPage tbExplorer = classTabPageManager.ck_TabPage.tbPg_File_Explorer;
                classTabPageManager.ck_TabControl tbCtrlExplorer = tbExplorer != null ? tbExplorer.Parent as classTabPageManager.ck_TabControl : null;
                classTabPageManager.ck_TabControl tbCtrlFirst = null;
                // each column offers two tab controls; the first one not holding the Data tree
                // wins, else the first found, else null
                for (int i = 0; i < groupboxColumn.lstColumns.Count; i++)
                {
                    for (int iRow = 0; iRow < 2; iRow++)
                    {
                        classTabPageManager.ck_TabControl tbCtrl = iRow == 0 ? groupboxColumn.lstColumns[i].tbCtrl_Panel1 : groupboxColumn.lstColumns[i].tbCtrl_Panel2;
                        if (tbCtrl == null) continue;
                        if (tbCtrlFirst == null) tbCtrlFirst = tbCtrl;
                        if (tbCtrl != tbCtrlExplorer) return tbCtrl;
                    }
                }
                return tbCtrlFirst;
            }
        }
        #endregion

        #region PopUp
        public void getView(string strHighlight)
        {
            // copied to a local so it can be passed by ref
            classNotesInfo cMe = this;
            panelEditor_PopUp.instance.getView(ref cMe, strHighlight);
        }
        public void getView_Scroll_Down()
        {
            panelEditor_PopUp.instance.getView_Scroll_Down();
        }
        public void getView_Scroll_Up()
        {
            panelEditor_PopUp.instance.getView_Scroll_Up();
        }
        #endregion
    }
}
