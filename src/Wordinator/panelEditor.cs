using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ObdeRen;
using StringLibrary;

namespace Wordinator
{
    /// <summary>
    /// A note's rich-text editor : heading, ruler, the text (_RichTextBox) with its veneer, the word map
    /// scroll bar, the UI strip (pictureboxEditor_UI) and the toolbar, plus the helpers that work on the text
    /// (grammar clauses, word column, copy cutter).
    /// </summary>
    public class panelEditor : Panel
    {
        #region statics
        /// <summary>
        /// every editor alive
        /// </summary>
        public static List<panelEditor> lst = new List<panelEditor>();
        /// <summary>
        /// Gives each editor a distinct Name ("panelEditor0", "panelEditor1", ...), which prefixes
        /// its event tickets and the names of its toolbar and ruler containers; numbers are not
        /// reused while the program runs.
        /// </summary>
        static int intIDCounter = 0;

        /// <summary>
        /// the editor whose text last got the focus (the Polish table, pop-up and debugger editors never become it)
        /// </summary>
        public static panelEditor pnlEditor_Focused { get { return formWordinator.pnlEditor_Focused; } }

        /// <summary>
        /// The selected editor is held by the main form; the scroll message and edit recall helpers
        /// act on it.
        /// </summary>
        static panelEditor pnlSelected { get { return formWordinator.pnlSelected; } }

        /// <summary>
        /// Cache behind pnlEd_ProjectRecall; Rtx_Enter and the cNoteLoaded setter put the focused
        /// recall editor here.
        /// </summary>
        static panelEditor _pnlEd_ProjectRecall = null;
        /// <summary>
        /// the editor that shows a note of the project's recall list (a chapter) : the one last focused, else any
        /// </summary>
        public static panelEditor pnlEd_ProjectRecall
        {
            get
            {
                // The cached editor is kept while it is alive and still shows a recall-list note;
                // otherwise the first such editor in lst is cached and returned, or null when
                // there is none.
                if (_pnlEd_ProjectRecall != null && !_pnlEd_ProjectRecall.IsDisposed && _pnlEd_ProjectRecall.IAmProjectRecallEditor)
                    return _pnlEd_ProjectRecall;
                _pnlEd_ProjectRecall = null;
                for (int i = 0; i < lst.Count; i++)
                {
                    if (!lst[i].IsDisposed && lst[i].IAmProjectRecallEditor)
                    {
                        _pnlEd_ProjectRecall = lst[i];
                        break;
                    }
                }
                return _pnlEd_ProjectRecall;
            }
        }

        /// <summary>
        /// highlighter colours (fore/back pairs) : a clause's "rank" is its index in this list
        /// </summary>
        public static List<classHighlighterColorItem> lstHighlighterItems = new List<classHighlighterColorItem>();

        /// <summary>
        /// default highlighter colours
        /// </summary>
        public static void lstHighlighterItems_Init()
        {
            // Rebuilds the list from three parallel arrays into ten items; index 0, "normal", is
            // black on white, and the loop length comes from arrFore, so the three arrays must
            // keep the same length.
            lstHighlighterItems.Clear();
            Color[] arrFore = new Color[] { Color.Black, Color.Red, Color.Blue, Color.Green, Color.DarkOrange, Color.Purple, Color.Brown, Color.DarkCyan, Color.Magenta, Color.Gray };
            Color[] arrBack = new Color[] { Color.White, Color.White, Color.White, Color.White, Color.White, Color.LightYellow, Color.LightYellow, Color.LightYellow, Color.LightCyan, Color.LightCyan };
            string[] arrText = new string[] { "normal", "red", "blue", "green", "orange", "purple", "brown", "cyan", "magenta", "gray" };
            for (int i = 0; i < arrFore.Length; i++)
            {
                classHighlighterColorItem cItem = new classHighlighterColorItem();
                cItem.clrFore = arrFore[i];
                cItem.clrBack = arrBack[i];
                cItem.valid = true;
                cItem.Text = arrText[i];
                lstHighlighterItems.Add(cItem);
            }
        }

        /// <summary>
        /// the item of lstHighlighterItems with these colours (the fore colour alone decides where the
        /// back colour is not kept by the text box, as under Mono), null if none
        /// </summary>
        public static classHighlighterColorItem HighLighterItem_Get(Color clrBack, Color clrFore)
        {
            // Two passes: an exact fore/back pair first, then the first item with the same fore
            // colour. Example: red on yellow matches no pair, and the second pass returns "red" at
            // index 1; when two items share a fore colour, the earlier one wins.
            for (int i = 0; i < lstHighlighterItems.Count; i++)
            {
                classHighlighterColorItem cItem = lstHighlighterItems[i];
                // ToArgb compares colour values only; Color's == also compares names, so Color.Red
                // would not equal Color.FromArgb(255, 0, 0) without it.
                if (cItem.clrBack.ToArgb() == clrBack.ToArgb() && cItem.clrFore.ToArgb() == clrFore.ToArgb())
                    return cItem;
            }
            for (int i = 0; i < lstHighlighterItems.Count; i++)
            {
                classHighlighterColorItem cItem = lstHighlighterItems[i];
                if (cItem.clrFore.ToArgb() == clrFore.ToArgb())
                    return cItem;
            }
            return null;
        }

        /// <summary>
        /// toggles loaded at start-up : 6 for the project editors, then 6 for the Polish table editor
        /// (ShowRuler, ShowToolBar, PanelFlash, AltSpellingsList, WordsNeverSearchedsList, GrabButton)
        /// </summary>
        public static List<bool> lstToggles_Load = new List<bool>();

        public static bool Compare_Fonts(Font fnt1, Font fnt2)
        {
            // Two nulls are equal, a single null is not; the name is compared ignoring case, while
            // size and style must match exactly.
            if (fnt1 == null || fnt2 == null) return fnt1 == fnt2;
            return string.Compare(fnt1.Name, fnt2.Name, true) == 0 && fnt1.Size == fnt2.Size && fnt1.Style == fnt2.Style;
        }

        /// <summary>
        /// chars that belong to a word
        /// </summary>
        public static bool CharValid(char c)
        {
            // Apostrophes and hyphens count as word characters, so "don't" and "well-known" are
            // each one word for Word_Bounds, word swaps and word insertion.
            return char.IsLetterOrDigit(c) || c == '\'' || c == '-';
        }

        /// <summary>
        /// Set by MultiSearchCommand when a multi-word search starts; nothing in this class clears
        /// it.
        /// </summary>
        public static bool bolMultiWordSearch = false;
        public static string strClickedWord = "";

        /// <summary>
        /// A thin pass-through to classStringLibrary.getFirstWords.
        /// </summary>
        public static List<string> getFirstWords(string strText)
        {
            return classStringLibrary.getFirstWords(strText);
        }

        /// <summary>
        /// the lines of a verse
        /// </summary>
        public static List<string> lstLines_Get(string strVerse)
        {
            // Splits on '\n', strips a trailing '\r' and drops lines that are blank after
            // trimming, while the lines kept keep their leading spaces: "a\r\n\r\n b" gives "a"
            // and " b".
            List<string> lstRetVal = new List<string>();
            string[] arrLines = strVerse.Split('\n');
            for (int i = 0; i < arrLines.Length; i++)
            {
                string strLine = arrLines[i].TrimEnd('\r');
                if (strLine.Trim().Length > 0) lstRetVal.Add(strLine);
            }
            return lstRetVal;
        }

        /// <summary>
        /// the verses of a text : each line that does not start with a space starts one (VerseEndMarkerChars)
        /// </summary>
        public static List<string> lstVerses_Get(string strText)
        {
            // The first line always opens a verse; any later line opens one when
            // VerseEndMarkerChars accepts its first character, and an empty line is tested with
            // '\n'.
            List<string> lstRetVal = new List<string>();
            string[] arrLines = strText.Split('\n');
            for (int i = 0; i < arrLines.Length; i++)
            {
                if (i == 0 || classGrammar_Wrapper.classGrammarClause.VerseEndMarkerChars('\n', arrLines[i].Length > 0 ? arrLines[i][0] : '\n')) lstRetVal.Add("");
                // Each line is appended with a leading "\n", so every verse string begins with a
                // line break.
                lstRetVal[lstRetVal.Count - 1] += "\n" + arrLines[i];
            }
            // Verses made only of blank lines are dropped.
            return lstRetVal.Where(s => lstLines_Get(s).Count > 0).ToList();
        }

        #region scrolling message
        /// <summary>
        /// One scrolling message; dtStart is set when the message starts to show, not when it is
        /// queued.
        /// </summary>
        class classScrollMessage
        {
            public string Text = "";
            public Color clrFore = Color.Black;
            public Color clrBack = Color.White;
            public DateTime dtStart = DateTime.MinValue;
        }
        /// <summary>
        /// Messages waiting to scroll, shared by all editors; at most eight wait, and a ninth
        /// pushes out the oldest.
        /// </summary>
        static List<classScrollMessage> lstScrollMessages = new List<classScrollMessage>();
        /// <summary>
        /// Guards lstScrollMessages and the message on show, since ScrollMessage can be called from
        /// any thread while the UI thread takes messages out.
        /// </summary>
        static object objScrollMessage_Lock = new object();
        /// <summary>
        /// Scroll speed: a 440-pixel message on a 660-pixel-wide box needs (660 + 440) / 220 = 5
        /// seconds to cross it.
        /// </summary>
        const float conScrollMessage_PixelsPerSecond = 220f;

        /// <summary>
        /// a message that scrolls across the top of the selected editor (can be called from any thread)
        /// </summary>
        public static void ScrollMessage(string strText, Color clrFore, Color clrBack)
        {
            // Empty or blank messages are not queued.
            if (strText == null || strText.Trim().Length == 0) return;
            classScrollMessage cMsg = new classScrollMessage();
            // Line breaks become spaces so the message draws on a single line.
            cMsg.Text = strText.Replace("\r", " ").Replace("\n", " ");
            cMsg.clrFore = clrFore;
            cMsg.clrBack = clrBack;
            lock (objScrollMessage_Lock)
            {
                lstScrollMessages.Add(cMsg);
                if (lstScrollMessages.Count > 8) lstScrollMessages.RemoveAt(0);
            }
        }
        #endregion

        #region edit recall
        /// <summary>
        /// the text of the selected editor before its visible part
        /// </summary>
        public static string EditRecall_Leading_Rtf()
        {
            // Returns plain text, not RTF: the character at client point (1, 1) is the first one
            // visible, and everything before it is returned, or "" when the view starts at the
            // top.
            panelEditor pnl = pnlSelected;
            if (pnl == null) return "";
            int intFirst = pnl.rtx.GetCharIndexFromPosition(new Point(1, 1));
            if (intFirst <= 0 || intFirst > pnl.rtx.TextLength) return "";
            return pnl.rtx.Text.Substring(0, intFirst);
        }

        /// <summary>
        /// the text of the selected editor after its visible part
        /// </summary>
        public static string EditRecall_Trailing_Rtf()
        {
            panelEditor pnl = pnlSelected;
            if (pnl == null) return "";
            // The character at the bottom-right corner is the last one visible; the text after it
            // is returned, or "" when that character or the end of the text is in view.
            int intLast = pnl.rtx.GetCharIndexFromPosition(new Point(pnl.rtx.Width - 1, pnl.rtx.Height - 1));
            if (intLast < 0 || intLast >= pnl.rtx.TextLength - 1) return "";
            return pnl.rtx.Text.Substring(intLast + 1);
        }
        #endregion
        #endregion

        #region construct
        public panelEditor(ref classNotesInfo cNote)
        {
            // A class instance cannot pass this by ref, so the constructors of the parts receive
            // it through this local.
            panelEditor me = this;
            // The unique name is needed before the toolbar, ruler and event tickets are created,
            // since they build their own names from it.
            Name = "panelEditor" + (intIDCounter++).ToString();
            // The note is stored before anything else, so IAmPolishTable and IAmDebugger already
            // answer correctly in Toggles_Apply and Note_Load.
            _cNoteLoaded = cNote;

            // A fixed 16-pixel heading; placeObjects puts it at the top with the editor's full
            // width.
            lblHeading.AutoSize = false;
            lblHeading.Height = 16;
            lblHeading.Font = new Font("arial", 8f);
            lblHeading.BackColor = Color.Gainsboro;
            Controls.Add(lblHeading);

            _rtx = new _RichTextBox(ref me);
            Controls.Add(_rtx);
            // Mono lays the whole text out again in the box's font when that font changes (an inherited one does when the
            // editor is placed in its tab) or when the window is made after it : the loaded formatting is lost, and some texts
            // throw. So the box has a font of its own (the tabs' one) and a window before any text is loaded
            _rtx.Font = new Font("arial", 8f);
            // The value itself is not used; reading Handle creates the window.
            IntPtr hWnd = _rtx.Handle;
            // The selection stays visible while the focus is in another control, such as the UI
            // strip or a definition port.
            _rtx.HideSelection = false;
            _rtx.AcceptsTab = true;
            // The veneer is a sibling of the text box in this panel, hidden until Veneer_Draw
            // shows it.
            Controls.Add(_rtx.picVeneer);
            _rtx.picVeneer.Hide();

            // The toolbar must exist before Toggles_Apply and placeObjects, which read and set its
            // buttons.
            _ToolBar = new classToolBar(ref me);
            Controls.Add(_ToolBar);
            _Ruler = new classRuler(ref me);
            Controls.Add(_Ruler);

            // Graphics_Refresh and the key handlers check the grammar wrapper, word column and UI
            // strip, so these are built before any text is loaded.
            _cGrammar = new classGrammar_Wrapper(ref me);
            _picUI = new pictureboxEditor_UI(ref me);
            Controls.Add(_picUI);
            _vScrBarWordMap = new vScrBarWordMap(ref me);
            Controls.Add(_vScrBarWordMap);
            _cWordTab = new classWordColumn_Tab(ref me);
            // Keeps the toolbar's word column button in step when the word column switches itself
            // on or off.
            _cWordTab.eventToggle_Changed = (sender, e) => ToolBar.btnWordColumn_Toggle.Toggled = cWordTab.Toggle;     // Esc ends it too
            _cCopyCutter = new classCopyCutter(ref me);

            rtx.TextChanged += Rtx_TextChanged;
            // The word map has its own TextChanged handler next to the editor's.
            rtx.TextChanged += _vScrBarWordMap._txtChanged;
            rtx.SelectionChanged += Rtx_SelectionChanged;
            rtx.KeyDown += Rtx_KeyDown;
            rtx.KeyUp += Rtx_KeyUp;
            rtx.Enter += Rtx_Enter;
            rtx.MouseDown += Rtx_MouseDown;
            rtx.MouseMove += Rtx_MouseMove;
            rtx.MouseUp += Rtx_MouseUp;
            rtx.MouseClick += Rtx_MouseClick;
            rtx.VScroll += Rtx_VScroll;

            classEventController cEvents = formWordinator.cEventController;
            // Each editor gets its own 400 ms caret ticket, named after the editor; quit() at once
            // keeps it idle until the first caret move reschedules it.
            rtx.cEventTicket_RtxSelectionStart_Changed = cEvents.Ticket(Name + "_RtxSelectionStart_Changed", 400, tmrSelectionStart_Changed_Tick);
            rtx.cEventTicket_RtxSelectionStart_Changed.quit();
            // The flash ticket restores the text's background 300 ms after Flash; it stays idle
            // until Flash reschedules it.
            cEventTicket_Flash = cEvents.Ticket(Name + "_Flash", 300, tmrFlash_Tick);
            cEventTicket_Flash.quit();

            // Needs the toolbar built above, and the note already stored for IAmPolishTable.
            Toggles_Apply();

            // Joins the static list before loading, so pnlEd_ProjectRecall can find it from then
            // on.
            lst.Add(this);
            Note_Load();

            // The size and visibility handlers are wired after the load; the placeObjects call at
            // the end does the first layout.
            SizeChanged += PanelEditor_SizeChanged;
            VisibleChanged += PanelEditor_VisibleChanged;
            Disposed += PanelEditor_Disposed;
            placeObjects();
        }

        void Toggles_Apply()
        {
            // Saved toggles come in two blocks of six: the project editors read entries 0..5 and
            // the Polish table editor reads 6..11.
            int intBlock = IAmPolishTable ? 6 : 0;
            // A list too short for this editor's block gives defaults: with only six saved values,
            // project editors use them and the Polish table editor falls back to defaults.
            if (lstToggles_Load.Count >= intBlock + 6)
            {
                _bolShowRuler = lstToggles_Load[intBlock];
                _bolShowToolBar = lstToggles_Load[intBlock + 1];
                ToolBar.btnPanelFlash_Toggle.Toggled = lstToggles_Load[intBlock + 2];
                ToolBar.btnAltSpellingsList_Toggle.Toggled = lstToggles_Load[intBlock + 3];
                ToolBar.btnWordsNeverSearchedList_Toggle.Toggled = lstToggles_Load[intBlock + 4];
                ToolBar.btnGrab_Toggle.Toggled = lstToggles_Load[intBlock + 5];
            }
            else
            {
                // first start : nothing saved yet
                _bolShowRuler = !IAmPolishTable;
                _bolShowToolBar = true;
            }
            // The ruler button follows the value from either branch; the field is set directly,
            // not through ShowRuler, so no layout happens until placeObjects at the end of the
            // constructor.
            ToolBar.btnRuler_Toggle.Toggled = _bolShowRuler;
        }

        private void PanelEditor_Disposed(object sender, EventArgs e)
        {
            // The editor leaves every static list and the focused slot, so no disposed editor is
            // reached through them; the copy cutter is shut down too.
            lst.Remove(this);
            cCopyCutter.Die();
            classWordColumn_Tab.lstInstances.Remove(cWordTab);
            if (formWordinator.pnlEditor_Focused == this) formWordinator.pnlEditor_Focused = null;
        }

        private void PanelEditor_VisibleChanged(object sender, EventArgs e)
        {
            // Layout runs only when the editor becomes visible, since placeObjects is skipped for
            // a hidden one with no size.
            if (Visible) placeObjects();
        }

        private void PanelEditor_SizeChanged(object sender, EventArgs e)
        {
            placeObjects();
        }
        #endregion

        #region parts
        _RichTextBox _rtx = null;
        public _RichTextBox rtx { get { return _rtx; } }

        public PictureBox picVeneer { get { return rtx.picVeneer; } }

        classGrammar_Wrapper _cGrammar = null;
        public classGrammar_Wrapper cGrammar { get { return _cGrammar; } }

        pictureboxEditor_UI _picUI = null;
        public pictureboxEditor_UI picUI { get { return _picUI; } }

        vScrBarWordMap _vScrBarWordMap = null;
        public vScrBarWordMap vScrBarWordMap { get { return _vScrBarWordMap; } }

        classWordColumn_Tab _cWordTab = null;
        public classWordColumn_Tab cWordTab { get { return _cWordTab; } }

        classCopyCutter _cCopyCutter = null;
        public classCopyCutter cCopyCutter { get { return _cCopyCutter; } }

        classToolBar _ToolBar = null;
        public classToolBar ToolBar { get { return _ToolBar; } }

        classRuler _Ruler = null;
        public classRuler Ruler { get { return _Ruler; } }

        /// <summary>
        /// The note's title, written by Note_Load.
        /// </summary>
        public Label lblHeading = new Label();

        /// <summary>
        /// the tab page holding this editor
        /// </summary>
        public classTabPageManager.ck_TabPage tbPage = null;
        #endregion

        #region what am I
        public bool IAmPolishTable
        {
            get
            {
                // The second test recognises the Polish table editor by its note, which works
                // before groupboxPolishTable.pnlEditor points at it, as during construction.
                return groupboxPolishTable.pnlEditor == this
                    || (_cNoteLoaded != null && _cNoteLoaded == groupboxPolishTable.cNotePolishTable);
            }
        }

        /// <summary>
        /// The pop-up editor is a subclass, so a type test identifies it.
        /// </summary>
        public bool IAmPopUp { get { return this is panelEditor_PopUp; } }

        bool IAmDebugger
        {
            // The debugger's editor is recognised by the debugger's note.
            get { return _cNoteLoaded != null && _cNoteLoaded == panelDebugger.cNoteDebugger; }
        }

        /// <summary>
        /// a note's own editor (not the Polish table, pop-up or debugger editor)
        /// </summary>
        bool IAmNoteEditor { get { return !IAmPolishTable && !IAmPopUp && !IAmDebugger; } }

        bool IAmProjectRecallEditor
        {
            // Only a note's own editor showing a note from the project's recall list qualifies.
            get { return IAmNoteEditor && _cNoteLoaded != null && _cNoteLoaded.IAmInProjectNoteRecallList; }
        }

        /// <summary>
        /// the user works in this editor (it is shown, has the focus, or its text was changed)
        /// </summary>
        public bool IAmActive
        {
            // A hidden editor with unsaved changes still counts as active.
            get { return !IsDisposed && (Visible || rtx.Focused || rtx.TextHasChangedSinceLoad); }
        }

        /// <summary>
        /// the editor paired with this one : the project editor for the Polish table, and back
        /// </summary>
        public panelEditor pnlTwin
        {
            get
            {
                // The Polish table pairs with the recall editor, the recall editor with the Polish
                // table's editor; every other editor has no twin.
                if (IAmPolishTable) return pnlEd_ProjectRecall;
                if (this == pnlEd_ProjectRecall) return groupboxPolishTable.pnlEditor;
                return null;
            }
        }

        /// <summary>
        /// the Polish table follows this editor's sentence
        /// </summary>
        public bool PolishTable_FindSelStart_Focus
        {
            // True when a Polish table editor exists and this editor's Polish table button is on.
            get { return groupboxPolishTable.pnlEditor != null && ToolBar.btnPolishTable_Toggled.Toggled; }
        }
        #endregion

        #region note
        classNotesInfo _cNoteLoaded = null;
        /// <summary>
        /// the note shown : setting another note saves the changed text of this one and loads the new one
        /// (a note's own editor stays tied to its note : the other note then shows in its own editor tab)
        /// </summary>
        public classNotesInfo cNoteLoaded
        {
            get { return _cNoteLoaded; }
            set
            {
                // A null note or the note already shown is ignored.
                if (value == null || value == _cNoteLoaded) return;
                // Changes are written only when the old note is file-backed and was changed since
                // its load; otherwise they are not saved here before the box is replaced.
                if (_cNoteLoaded != null && rtx.TextHasChangedSinceLoad && _cNoteLoaded.File_Toggle) Note_Save();
                // An editor owned by its note, or a new note that already has a live editor, does
                // not switch: the new note starts editing in its own editor, which gets the focus,
                // and this editor keeps its note.
                if ((_cNoteLoaded != null && _cNoteLoaded.pnlEditor == this) || (value.pnlEditor != null && !value.pnlEditor.IsDisposed))
                {
                    value.Edit_Start();
                    if (value.pnlEditor != null && !value.pnlEditor.IsDisposed) value.pnlEditor.rtx.Focus();
                    return;
                }
                _cNoteLoaded = value;
                Note_Load();
                // A recall editor that holds the focus becomes the cached recall editor, and edit
                // recall follows its new note.
                if (IAmProjectRecallEditor && (rtx.Focused || this == formWordinator.pnlEditor_Focused))
                {
                    _pnlEd_ProjectRecall = this;
                    classEditRecall_Capture.cNoteLoaded = _cNoteLoaded;
                }
            }
        }

        /// <summary>
        /// loads the note's text : its .rtf file, else the text the note keeps
        /// </summary>
        public void Note_Load()
        {
            if (_cNoteLoaded == null) return;
            // Raised while loading, so Rtx_TextChanged returns early and neither marks the text
            // changed nor reschedules the caret ticket.
            rtx.bolTextChange_Ignore = true;
            try
            {
                // With File_Toggle off the note's file is ignored even if it exists.
                string strFilename = _cNoteLoaded.File_Toggle ? _cNoteLoaded.Filename : null;
                if (strFilename != null && File.Exists(strFilename))
                {
                    try
                    {
                        rtx.LoadFile(strFilename, RichTextBoxStreamType.RichText);
                    }
                    catch (Exception)
                    {
                        // A file the RTF reader rejects is shown as its raw text.
                        rtx.Text = File.ReadAllText(strFilename);
                    }
                }
                else
                {
                    // An editor owned by the note does not take the note's kept Rtf and starts
                    // empty instead.
                    string strRtf = _cNoteLoaded.pnlEditor == this ? "" : _cNoteLoaded.Rtf;
                    if (strRtf == null || strRtf.Length == 0) rtx.Clear();
                    else
                    {
                        try
                        {
                            rtx.Rtf = strRtf;
                        }
                        catch (Exception)
                        {
                            // A kept string that is not valid RTF is shown as plain text.
                            rtx.Text = strRtf;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors outside the inner fall-backs, such as reading the file, are reported and
                // the load goes on with whatever text the box holds.
                Message.Send("note load failed : " + e.Message);
            }
            // Mono's RTF reader turns the closing paragraph mark of the file into one more line
            if (bolMono && rtx.TextLength > 0 && rtx.Text.EndsWith("\n"))
            {
                // Exactly one trailing '\n' is removed, while the ignore flag is still raised, so
                // the removal is not counted as a user change.
                rtx.Select(rtx.TextLength - 1, 1);
                rtx.SelectedText = "";
            }
            rtx.bolTextChange_Ignore = false;
            // The caret goes to the start of the loaded text.
            rtx.Select(0, 0);
            rtx.ClearUndo();    // the load is not a step the user can undo
            // Cleared after every load step, so a fresh load never counts as unsaved.
            rtx.TextHasChangedSinceLoad = false;
            lblHeading.Text = _cNoteLoaded.Title;
            if (tbPage != null) tbPage.Text = _cNoteLoaded.Title;
            // The word map is rebuilt from the new text and the UI strip is flagged for a redraw.
            vScrBarWordMap.DrawWordMap();
            picUI.NeedsRefreshing = true;
        }

        /// <summary>
        /// writes the text to the note's .rtf (Ctrl+S)
        /// </summary>
        public bool Note_Save()
        {
            // Only a note's own editor saves; the Polish table, pop-up and debugger editors return
            // false, and Ctrl+S in the Polish table goes to its own save instead.
            if (_cNoteLoaded == null || !IAmNoteEditor) return false;
            try
            {
                string strFilename = _cNoteLoaded.Filename;
                string strDirectory = Path.GetDirectoryName(strFilename);
                // A missing directory is created; a bare file name has an empty directory part and
                // skips this.
                if (strDirectory != null && strDirectory.Length > 0 && !Directory.Exists(strDirectory))
                    Directory.CreateDirectory(strDirectory);
                rtx.SaveFile(strFilename, RichTextBoxStreamType.RichText);
                // After the first save the note is file-backed, so later loads read this file.
                _cNoteLoaded.File_Toggle = true;
                rtx.TextHasChangedSinceLoad = false;
                Message.Send("saved : " + _cNoteLoaded.Title);
                return true;
            }
            catch (Exception e)
            {
                // On failure the text stays marked as changed and false is returned.
                Message.Send("save failed : " + e.Message);
                return false;
            }
        }
        #endregion

        #region toggles
        bool _bolShowRuler = true;
        public bool ShowRuler
        {
            get { return _bolShowRuler; }
            set
            {
                _bolShowRuler = value;
                // Comparing first avoids setting the button again when the change came from the
                // button itself through ToolBar_ToggleChanged.
                if (ToolBar.btnRuler_Toggle.Toggled != value) ToolBar.btnRuler_Toggle.Toggled = value;
                placeObjects();
            }
        }

        bool _bolShowToolBar = true;
        public bool ShowToolBar
        {
            get { return _bolShowToolBar; }
            set
            {
                // Only layout changes; placeObjects hides or shows the toolbar from this value.
                _bolShowToolBar = value;
                placeObjects();
            }
        }

        /// <summary>
        /// These toggles keep no state of their own; they read the toolbar buttons.
        /// </summary>
        public bool Toggle_PanelFlash { get { return ToolBar.btnPanelFlash_Toggle.Toggled; } }
        public bool Toggle_AltSpellingsList { get { return ToolBar.btnAltSpellingsList_Toggle.Toggled; } }
        public bool Toggle_WordsNeverSearchedsList { get { return ToolBar.btnWordsNeverSearchedList_Toggle.Toggled; } }
        public bool Toggle_GrabButton { get { return ToolBar.btnGrab_Toggle.Toggled; } }

        /// <summary>
        /// a toolbar toggle changed (by a click or by code)
        /// </summary>
        void ToolBar_ToggleChanged(classToolBar.enuToolBar_Buttons eButton, bool bolToggled)
        {
            switch (eButton)
            {
                case classToolBar.enuToolBar_Buttons.Ruler:
                    // The test stops ShowRuler and the ruler button from setting each other in a
                    // loop.
                    if (ShowRuler != bolToggled) ShowRuler = bolToggled;
                    break;
                case classToolBar.enuToolBar_Buttons.CopyCutter:
                    // The copy cutter is switched straight from the button.
                    cCopyCutter.Enabled = bolToggled;
                    break;
                case classToolBar.enuToolBar_Buttons.WordColumn:
                    // The test avoids setting the word column again when it was the word column
                    // that changed the button (eventToggle_Changed).
                    if (cWordTab.Toggle != bolToggled) cWordTab.Toggle = bolToggled;
                    break;
                case classToolBar.enuToolBar_Buttons.EncapText:
                    // Switching on starts the outline computation; in both states the overlay is
                    // redrawn.
                    if (cGrammar != null && cGrammar.cEncapText != null)
                    {
                        if (bolToggled) cGrammar.cEncapText.KickStart();
                    }
                    Graphics_Refresh();
                    break;
                case classToolBar.enuToolBar_Buttons.WordsNeverSearchedList:
                    // The tab of never-searched words comes forward only for a user click, not
                    // when code such as Toggles_Apply sets the button.
                    if (ToolBar.bolClicking && bolToggled && classTabPageManager.ck_TabPage.tbPg_Words_Never_Searched != null)
                        classTabPageManager.ck_TabPage.tbPg_Words_Never_Searched.BringToFront();
                    break;
                case classToolBar.enuToolBar_Buttons.PolishTable_Toggled:
                    // Only a note's own editor switches the Polish table; in other editors the
                    // button changes nothing here.
                    if (IAmNoteEditor && groupboxPolishTable.Toggled != bolToggled) groupboxPolishTable.Toggled = bolToggled;
                    break;
                case classToolBar.enuToolBar_Buttons.Debug:
                    // The debugger panel is laid out again when the debug button changes.
                    if (panelDebugger.instance != null) panelDebugger.instance.placeObjects();
                    break;
            }
        }

        /// <summary>
        /// a toolbar button was clicked
        /// </summary>
        void ToolBar_Click(classToolBar.enuToolBar_Buttons eButton)
        {
            // Buttons that cannot be toggled land here, and so does the Polish table's save
            // button, which btn_MouseClick routes here even though it can be toggled.
            switch (eButton)
            {
                case classToolBar.enuToolBar_Buttons.Undo: rtx.Undo(); break;
                case classToolBar.enuToolBar_Buttons.Redo: rtx.Redo(); break;
                case classToolBar.enuToolBar_Buttons.Save: Note_Save(); break;
                case classToolBar.enuToolBar_Buttons.Bold: FontStyle_Toggle(FontStyle.Bold); break;
                case classToolBar.enuToolBar_Buttons.Italic: FontStyle_Toggle(FontStyle.Italic); break;
                case classToolBar.enuToolBar_Buttons.Underline: FontStyle_Toggle(FontStyle.Underline); break;
                case classToolBar.enuToolBar_Buttons.StrikeOut: FontStyle_Toggle(FontStyle.Strikeout); break;
                case classToolBar.enuToolBar_Buttons.AlignLeft: rtx.SelectionAlignment = HorizontalAlignment.Left; break;
                case classToolBar.enuToolBar_Buttons.AlignCenter: rtx.SelectionAlignment = HorizontalAlignment.Center; break;
                case classToolBar.enuToolBar_Buttons.AlignRight: rtx.SelectionAlignment = HorizontalAlignment.Right; break;
                case classToolBar.enuToolBar_Buttons.TrashBin: TrashBin_Show(); break;
                case classToolBar.enuToolBar_Buttons.ZoomOut: Zoom(false); break;
                case classToolBar.enuToolBar_Buttons.ZoomIn: Zoom(true); break;
                case classToolBar.enuToolBar_Buttons.FindReplace: FindReplace(true); break;
                case classToolBar.enuToolBar_Buttons.Highlighter: groupboxHighlighterColor_UI_Show(); break;
                case classToolBar.enuToolBar_Buttons.DeleteWord: WordUnderCursor_Delete(); break;
                case classToolBar.enuToolBar_Buttons.LeadSpace_Add: rtx.LeadingSpaceChars_Add(); break;
                case classToolBar.enuToolBar_Buttons.LeadSpace_Remove: rtx.LeadingSpaceChars_Remove(); break;
                // The Polish table actions go to the Polish table's handlers, with this editor as
                // sender.
                case classToolBar.enuToolBar_Buttons.PolishTable_New: groupboxPolishTable.btnPolishTable_New_Click(this, new EventArgs()); break;
                case classToolBar.enuToolBar_Buttons.PolishTable_Reload: groupboxPolishTable.btnPolishTable_Reload_Click(this, new EventArgs()); break;
                case classToolBar.enuToolBar_Buttons.PolishTable_Save: groupboxPolishTable.btnPolishTable_Save_Click(this, new EventArgs()); break;
                case classToolBar.enuToolBar_Buttons.PolishTable_Backup:
                    // The backup box is only shown and brought forward when it exists; nothing is
                    // created here.
                    if (groupboxPolishTable_Backup.instance != null)
                    {
                        groupboxPolishTable_Backup.instance.Show();
                        groupboxPolishTable_Backup.instance.BringToFront();
                    }
                    break;
            }
        }

        /// <summary>
        /// the dialog of the text trash bin : one window, brought to the front when it is open already
        /// </summary>
        static classRtxTrashBin.RtxTrashBin_Dialog frmTrashBin = null;
        public void TrashBin_Show()
        {
            // A new dialog is created only when there is none or it was closed and disposed;
            // otherwise the open one is brought forward.
            if (frmTrashBin == null || frmTrashBin.IsDisposed) frmTrashBin = new classRtxTrashBin.RtxTrashBin_Dialog();
            frmTrashBin.Show();
            frmTrashBin.BringToFront();
        }
        #endregion

        #region layout
        public virtual void placeObjects()
        {
            // Nothing is laid out before the text box exists or while the editor has no size.
            if (rtx == null || rtx.IsDisposed || Width < 1 || Height < 1) return;

            int intTop = 0;
            // Top to bottom: heading, then ruler; the toolbar is anchored to the bottom, and the
            // text and word map fill the band in between.
            lblHeading.Location = new Point(0, 0);
            lblHeading.Width = Width;
            intTop = lblHeading.Bottom;

            // A hidden ruler takes no room, so the text starts right under the heading.
            Ruler.Visible = ShowRuler;
            if (ShowRuler)
            {
                Ruler.Location = new Point(0, intTop);
                Ruler.Width = Width;
                intTop = Ruler.Bottom;
            }

            int intBottom = Height;
            ToolBar.Visible = ShowToolBar;
            if (ShowToolBar)
            {
                ToolBar.Width = Width;
                // Buttons_Draw can change the toolbar's height when its buttons wrap into rows, so
                // its top is computed after it: a 300-pixel editor with two 16-pixel rows puts the
                // toolbar at y = 268.
                ToolBar.Buttons_Draw();
                ToolBar.Location = new Point(0, Height - ToolBar.Height);
                intBottom = ToolBar.Top;
            }

            // The word map takes its own width at the right and the text box the rest: a 500-pixel
            // editor with a 12-pixel map gives a 488-pixel text box.
            int intMapWidth = vScrBarWordMap._Width;
            int intHeight = intBottom - intTop;
            // Sizes are kept at 1 or more, so a very small editor never gets zero or negative
            // bounds.
            if (intHeight < 1) intHeight = 1;
            int intWidth = Width - intMapWidth;
            if (intWidth < 1) intWidth = 1;
            vScrBarWordMap.Bounds = new Rectangle(Width - intMapWidth, intTop, intMapWidth, intHeight);
            rtx.Bounds = new Rectangle(0, intTop, intWidth, intHeight);
            // An undocked veneer is kept on the text box's bounds, so its picture covers the text
            // exactly.
            if (rtx.picVeneer.Dock == DockStyle.None) rtx.picVeneer.Bounds = rtx.Bounds;

            // The UI strip docks itself, then the word map and the UI strip are brought above the
            // text box and the veneer.
            picUI.DockSet();
            vScrBarWordMap.BringToFront();
            picUI.BringToFront();
        }

        /// <summary>
        /// redraw the UI strip
        /// </summary>
        public void pictureboxEditor_UI_Draw()
        {
            // Flags the UI strip; it redraws later, not in this call.
            if (picUI != null) picUI.NeedsRefreshing = true;
        }
        #endregion

        #region pass-throughs
        public override string Text
        {
            // Before the text box exists, Text falls back to the panel's own text.
            get { return rtx != null ? rtx.Text : base.Text; }
            set
            {
                if (rtx != null) rtx.Text = value;
                else base.Text = value;
            }
        }

        public int SelectionStart { get { return rtx.SelectionStart; } }
        public int SelectionLength { get { return rtx.SelectionLength; } }
        public Font SelectionFont { get { return rtx.SelectionFont; } }

        public void Select(int intStart, int intLength)
        {
            rtx.Select(intStart, intLength);
        }

        /// <summary>
        /// zoom of the text (kept by the text box; Mono's RichTextBox does not draw it larger)
        /// </summary>
        public float rtxZoomFactor
        {
            get { return rtx.ZoomFactor; }
            set
            {
                // Clamped to 0.1..64, so 100 becomes 64 and 0 becomes 0.1.
                float fltZoom = value;
                if (fltZoom < 0.1f) fltZoom = 0.1f;
                if (fltZoom > 64f) fltZoom = 64f;
                // An unchanged zoom raises no event and no redraw.
                if (rtx.ZoomFactor == fltZoom) return;
                rtx.ZoomFactor = fltZoom;
                // Listeners of ZoomFactor_Changed get the text box as sender.
                if (rtx.ZoomFactor_Changed != null) rtx.ZoomFactor_Changed(rtx, new EventArgs());
                picUI.NeedsRefreshing = true;
            }
        }

        void Zoom(bool bolIn)
        {
            // Steps of 0.1, rounded to one decimal so float error does not pile up across steps
            // (1.1 + 0.1 would otherwise be 1.2000000476...); the toolbar and the keys stay within
            // 0.1..4, below the 64 rtxZoomFactor allows.
            float fltZoom = (float)Math.Round(rtxZoomFactor + (bolIn ? 0.1f : -0.1f), 1);
            if (fltZoom < 0.1f) fltZoom = 0.1f;
            if (fltZoom > 4f) fltZoom = 4f;
            rtxZoomFactor = fltZoom;
        }

        /// <summary>
        /// how the image buttons are shown (Polish table : its own setting, else the note's)
        /// </summary>
        public enuRtxMouseActionButton_Format eRtxButton_Format
        {
            get
            {
                // The Polish table uses its own shared setting; other editors use the note's, and
                // MouseDown when no note is loaded.
                if (IAmPolishTable) return groupboxPolishTable.eRtxButtons_Format;
                return _cNoteLoaded != null ? _cNoteLoaded.eRtxButton_Format : enuRtxMouseActionButton_Format.MouseDown;
            }
            set
            {
                if (IAmPolishTable) groupboxPolishTable.eRtxButtons_Format = value;
                else if (_cNoteLoaded != null) _cNoteLoaded.eRtxButton_Format = value;
                // The UI strip and the image buttons both depend on this, so both are redrawn.
                picUI.NeedsRefreshing = true;
                Graphics_Refresh();
            }
        }

        enuMouseClickAction _eMouseClickAction = enuMouseClickAction.Idle;
        /// <summary>
        /// what a click (or the wheel) in the text does
        /// </summary>
        public enuMouseClickAction eMouseClickAction
        {
            // Read by Rtx_MouseClick and by the text box's wheel handling; Idle does nothing on
            // click and lets the wheel scroll.
            get { return _eMouseClickAction; }
            set { _eMouseClickAction = value; }
        }

        /// <summary>
        /// the word a click inserts or puts in place of the clicked word
        /// </summary>
        public string MouseClickAction_Word = "";
        #endregion

        #region graphics
        /// <summary>
        /// Set when a refresh was deferred or the text changed or scrolled; Graphics_Refresh clears
        /// it when it actually draws.
        /// </summary>
        public bool NeedsRefresh = false;
        /// <summary>
        /// While true every Graphics_Refresh is deferred and only sets NeedsRefresh.
        /// </summary>
        public bool DisableGraphicsRefresh = false;
        /// <summary>
        /// Depth of nested bulk changes; drawing waits while it is above 0.
        /// </summary>
        int intGraphicsRefresh_Disabled = 0;

        /// <summary>
        /// start of a bulk change of the text : no graphics refresh until the matching GraphicsRefresh_Disable()
        /// </summary>
        public void GraphicsRefresh_Enable()
        {
            // Each call adds one level: two calls need two GraphicsRefresh_Disable calls before
            // drawing resumes.
            intGraphicsRefresh_Disabled++;
        }

        /// <summary>
        /// end of a bulk change of the text
        /// </summary>
        public void GraphicsRefresh_Disable()
        {
            // The count never goes below 0; when the last level ends, one deferred refresh runs.
            // Example: two starts and one end leave 1 and still defer; the second end reaches 0
            // and draws if NeedsRefresh is set.
            if (intGraphicsRefresh_Disabled > 0) intGraphicsRefresh_Disabled--;
            if (intGraphicsRefresh_Disabled == 0 && NeedsRefresh) Graphics_Refresh();
        }

        /// <summary>
        /// The drawing delegates get the Graphics and their data by ref; DrawGraphics ignores the
        /// bool they return.
        /// </summary>
        public delegate bool DrawGraphicsDelegate(ref Graphics g, ref object obj);

        /// <summary>
        /// A refresh asked for while one is running is dropped, not deferred.
        /// </summary>
        bool bolGraphicsRefresh_Busy = false;
        /// <summary>
        /// Text built from the overlays' screen positions and states; when it differs from the last
        /// drawn one, the box is repainted before drawing so the old marks are wiped.
        /// </summary>
        string strOverlay_Signature = "";
        /// <summary>
        /// Whether marks were drawn on the box, so clearing the overlays can repaint the box once.
        /// </summary>
        bool bolOverlay_Drawn = false;

        /// <summary>
        /// redraws what lies over the text : the clause outline, word-column veneer, images, search marks,
        /// animations and the scrolling message
        /// </summary>
        public void Graphics_Refresh()
        {
            // Deferred refreshes only set NeedsRefresh; the end of the last bulk change draws
            // them.
            if (DisableGraphicsRefresh || intGraphicsRefresh_Disabled > 0)
            {
                NeedsRefresh = true;
                return;
            }
            // Nothing is drawn for a disposed, hidden or handle-less box; NeedsRefresh keeps its
            // value.
            if (IsDisposed || rtx == null || rtx.IsDisposed || !rtx.IsHandleCreated || !Visible) return;
            if (cGrammar == null || cWordTab == null || picUI == null) return;
            if (bolGraphicsRefresh_Busy) return;
            bolGraphicsRefresh_Busy = true;
            // Cleared before drawing; a request made during drawing is dropped by the busy flag.
            NeedsRefresh = false;
            try
            {
                string strSignature = "";
                List<classDrawGraphicsInfo> lstInfo = DrawGraphics_List(ref strSignature);
                // The pop-up editor and the word column draw onto the veneer's picture; otherwise
                // the veneer is hidden and the marks go onto the box itself.
                if (IAmPopUp || cWordTab.Toggle)
                    Veneer_Draw(lstInfo);
                else
                {
                    if (rtx.picVeneer.Visible) rtx.picVeneer.Hide();
                    Rtx_Draw(lstInfo, strSignature);
                }
            }
            catch (Exception)
            {
            }
            // Reset after the catch, so a failing draw does not block later refreshes.
            bolGraphicsRefresh_Busy = false;
        }

        List<classDrawGraphicsInfo> DrawGraphics_List(ref string strSignature)
        {
            // Items are drawn in list order, so later kinds cover earlier ones: word column,
            // clause outline, pop-up word, sequential search marks, images, animations, scroll
            // message.
            List<classDrawGraphicsInfo> lstInfo = new List<classDrawGraphicsInfo>();
            // The info constructor takes its data by ref, so even null goes through a local.
            object objNull = null;

            if (cWordTab.Toggle)
            {
                lstInfo.Add(new classDrawGraphicsInfo(cWordTab.DrawGraphicsDelegate_WordColumnTab, ref objNull));
                lstInfo.Add(new classDrawGraphicsInfo(cWordTab.DrawGraphicsDelegate_WordColumnTab_DrawFrame, ref objNull));
                // The word column's state enters the signature, so a state change repaints the
                // box.
                strSignature += "W" + cWordTab.eFSM_WordColumnTab.ToString();
            }

            if (cGrammar != null && cGrammar.cEncapText != null && cGrammar.cEncapText.Toggled && cGrammar.Valid)
            {
                // Each point of each outline polygon enters the signature, so a moved outline
                // repaints the box.
                List<List<Point>> lstPolygons = cGrammar.cEncapText.Polygon_Get();
                if (lstPolygons.Count > 0)
                {
                    object objPolygons = lstPolygons;
                    lstInfo.Add(new classDrawGraphicsInfo(DrawGraphics_EncapText, ref objPolygons));
                    foreach (List<Point> lstPts in lstPolygons)
                        foreach (Point pt in lstPts) strSignature += pt.X + "," + pt.Y + ";";
                }
            }

            // The word the pop-up marks; its marks are found in the visible text when drawn.
            if (rtx.PopUp_HighlightWord.Trim().Length > 0)
            {
                object objWord = rtx.PopUp_HighlightWord.Trim();
                lstInfo.Add(new classDrawGraphicsInfo(DrawGraphics_HighlightWord, ref objWord));
            }

            // Positions come from GetPositionFromCharIndex, so scrolling changes the signature and
            // repaints the box.
            if (rtx.lstSequentialSearch_DrawGraphics.Count > 0)
            {
                object objItems = rtx.lstSequentialSearch_DrawGraphics;
                lstInfo.Add(new classDrawGraphicsInfo(DrawGraphics_SequentialSearch, ref objItems));
                foreach (groupboxDefinitionPortsList.classSequentialSearchItem cItem in rtx.lstSequentialSearch_DrawGraphics)
                    strSignature += "S" + rtx.GetPositionFromCharIndex(cItem.intIndexStart).ToString();
            }

            // Images are searched only when the text holds a tag (from Rtx_TextChanged), and only
            // between the characters at the view's top-left and bottom-right corners.
            if (bolImages_InText)
            {
                RichTextBox rtxImages = rtx;
                int intFirst = rtx.GetCharIndexFromPosition(new Point(0, 0));
                int intLast = rtx.GetCharIndexFromPosition(new Point(rtx.Width, rtx.Height));
                // ImagesFromRtx replaces the entries and keeps the old entry of a file, so each
                // picture's size and ToggleDraw survive refreshes.
                _RichTextBox.classImageEntry.ImagesFromRtx(ref lstImageEntries, ref rtxImages, intFirst, intLast);
            }
            else lstImageEntries.Clear();
            if (lstImageEntries.Count > 0)
            {
                object objImages = lstImageEntries;
                lstInfo.Add(new classDrawGraphicsInfo(DrawGraphics_Images, ref objImages));
                foreach (_RichTextBox.classImageEntry cEntry in lstImageEntries)
                    strSignature += "I" + rtx.GetPositionFromCharIndex(cEntry.intIndexStart).ToString() + cEntry.size.ToString() + cEntry.ToggleDraw.ToString();
                // The image element under the mouse enters the signature, so hovering a button
                // repaints its highlight.
                if (rtx.cSPEleUnderMouse != null) strSignature += "M" + rtx.cSPEleUnderMouse.rec.ToString();
            }

            // Finished animations are removed on each refresh.
            rtx.lstAnimations.RemoveAll(a => a.Expired);
            if (rtx.lstAnimations.Count > 0)
            {
                object objRtx = rtx;
                lstInfo.Add(new classDrawGraphicsInfo(DrawGraphics_Animations, ref objRtx));
                // The tick count changes on every call, so while an animation runs the box is
                // repainted on each refresh and the moving circle leaves no trail.
                strSignature += "A" + DateTime.Now.Ticks.ToString();
            }

            // Only the selected editor shows the scroll message.
            if (this == pnlSelected)
            {
                // Taking the current message may start the next queued one and flash the
                // background.
                classScrollMessage cMsg = ScrollMessage_Current();
                if (cMsg != null)
                {
                    object objMsg = cMsg;
                    lstInfo.Add(new classDrawGraphicsInfo(DrawGraphics_ScrollMessage, ref objMsg));
                    // As with animations, the tick count forces a repaint on each refresh while
                    // the message moves.
                    strSignature += "M" + DateTime.Now.Ticks.ToString();
                }
            }
            return lstInfo;
        }

        /// <summary>
        /// Entries for the visible images; the list persists between refreshes, so per-image state
        /// survives.
        /// </summary>
        List<_RichTextBox.classImageEntry> lstImageEntries = new List<_RichTextBox.classImageEntry>();

        /// <summary>
        /// the veneer shows a picture of the text with the graphics on it (pop-up editor, word column)
        /// </summary>
        void Veneer_Draw(List<classDrawGraphicsInfo> lstInfo)
        {
            if (rtx.Width < 1 || rtx.Height < 1) return;
            // A new bitmap is taken on each call: DrawToBitmap copies the text as shown, and the
            // overlays are drawn on top.
            Bitmap bmpNew = new Bitmap(rtx.Width, rtx.Height);
            rtx.DrawToBitmap(bmpNew, new Rectangle(0, 0, rtx.Width, rtx.Height));
            Bitmap bmpOld = rtx.bmpVeneer;
            rtx.bmpVeneer = bmpNew;
            Graphics g = Graphics.FromImage(bmpNew);
            DrawGraphics(ref g, lstInfo);
            g.Dispose();
            rtx.picVeneer.Image = bmpNew;
            // The old bitmap is disposed only after the picture box shows the new one.
            if (bmpOld != null) bmpOld.Dispose();
            if (rtx.picVeneer.Dock == DockStyle.None) rtx.picVeneer.Bounds = rtx.Bounds;
            // The veneer covers the text box, and the UI strip stays above the veneer.
            if (!rtx.picVeneer.Visible) rtx.picVeneer.Show();
            rtx.picVeneer.BringToFront();
            if (picUI.Visible) picUI.BringToFront();
        }

        /// <summary>
        /// the graphics are drawn straight onto the text box (its own paint erases them, so they are drawn again
        /// on each refresh; the box is repainted first only when they moved)
        /// </summary>
        void Rtx_Draw(List<classDrawGraphicsInfo> lstInfo, string strSignature)
        {
            // With nothing to draw, the box is repainted once to wipe marks drawn before, and the
            // state is reset.
            if (lstInfo.Count == 0)
            {
                if (bolOverlay_Drawn) rtx.Refresh();
                bolOverlay_Drawn = false;
                strOverlay_Signature = "";
                return;
            }
            // The box is repainted only when the marks moved; otherwise they are drawn again over
            // themselves.
            if (bolOverlay_Drawn && strSignature != strOverlay_Signature) rtx.Refresh();
            strOverlay_Signature = strSignature;
            // Drawing goes straight to the screen, so the box's next own paint erases it until the
            // next refresh.
            Graphics g = rtx.CreateGraphics();
            DrawGraphics(ref g, lstInfo);
            g.Dispose();
            bolOverlay_Drawn = true;
        }

        void DrawGraphics(ref Graphics g, List<classDrawGraphicsInfo> lstInfo)
        {
            // Each delegate runs in its own try, so one failing drawing does not stop the rest.
            for (int i = 0; i < lstInfo.Count; i++)
            {
                classDrawGraphicsInfo cInfo = lstInfo[i];
                try
                {
                    cInfo.Delegate(ref g, ref cInfo.Tag);
                }
                catch (Exception)
                {
                }
            }
        }

        bool DrawGraphics_EncapText(ref Graphics g, ref object obj)
        {
            // Polygons with fewer than two points are skipped; a two-point polygon shows as a
            // line.
            List<List<Point>> lstPolygons = (List<List<Point>>)obj;
            using (Pen p = new Pen(Color.SteelBlue, 1.5f))
            {
                foreach (List<Point> lstPts in lstPolygons)
                    if (lstPts.Count > 1) g.DrawPolygon(p, lstPts.ToArray());
            }
            return true;
        }

        bool DrawGraphics_HighlightWord(ref Graphics g, ref object obj)
        {
            // Both sides are upper-cased, and the word boundary test uses char.IsLetter, so digits
            // count as boundaries: "cat" is marked inside "cat2".
            string strWord = ((string)obj).ToUpper();
            string strText = rtx.Text.ToUpper();
            int intFirst = rtx.GetCharIndexFromPosition(new Point(0, 0));
            int intLast = rtx.GetCharIndexFromPosition(new Point(rtx.Width, rtx.Height));
            // The search starts at the first visible character, and the loop stops after the last
            // visible one.
            int intFind = strText.IndexOf(strWord, intFirst);
            // Yellow at alpha 90 keeps the word readable; a red frame goes around it.
            using (Brush br = new SolidBrush(Color.FromArgb(90, Color.Yellow)))
            {
                while (intFind >= 0 && intFind <= intLast)
                {
                    bool bolWholeWord = (intFind == 0 || !char.IsLetter(strText[intFind - 1]))
                        && (intFind + strWord.Length >= strText.Length || !char.IsLetter(strText[intFind + strWord.Length]));
                    if (bolWholeWord)
                    {
                        Rectangle rec = Rectangle_Text(intFind, strWord.Length);
                        g.FillRectangle(br, rec);
                        g.DrawRectangle(Pens.Red, rec);
                    }
                    // The search resumes one character after the match, so overlapping matches are
                    // tested too.
                    intFind = strText.IndexOf(strWord, intFind + 1);
                }
            }
            return true;
        }

        bool DrawGraphics_SequentialSearch(ref Graphics g, ref object obj)
        {
            List<groupboxDefinitionPortsList.classSequentialSearchItem> lstItems = (List<groupboxDefinitionPortsList.classSequentialSearchItem>)obj;
            for (int i = 0; i < lstItems.Count; i++)
            {
                groupboxDefinitionPortsList.classSequentialSearchItem cItem = lstItems[i];
                // Items outside the current text, such as marks left after text was removed, are
                // skipped.
                if (cItem.intIndexStart < 0 || cItem.intIndexEnd > rtx.TextLength || cItem.intIndexEnd <= cItem.intIndexStart) continue;
                Rectangle rec = Rectangle_Text(cItem.intIndexStart, cItem.intIndexEnd - cItem.intIndexStart);
                g.DrawRectangle(cItem.p, rec);
                // A second line one pixel below the frame underlines the word.
                g.DrawLine(cItem.p, rec.Left, rec.Bottom + 1, rec.Right, rec.Bottom + 1);
            }
            return true;
        }

        /// <summary>
        /// rectangle around some text on one line
        /// </summary>
        Rectangle Rectangle_Text(int intStart, int intLength)
        {
            // Positions of the first character and the one after the range give the width.
            // Example: "cat" at (10, 20) with the next character at (34, 20) gives the rectangle
            // (9, 20, 26, font height).
            Point pt0 = rtx.GetPositionFromCharIndex(intStart);
            Point pt1 = rtx.GetPositionFromCharIndex(intStart + intLength);
            Font fnt = rtx.Font;
            // The height is the box's base font height, so text in a larger font gets a frame of
            // the base height.
            int intHeight = fnt.Height;
            // When the next character is on another line, or not to the right, the width is
            // measured with TextRenderer in the box's font instead.
            if (pt1.Y != pt0.Y || pt1.X <= pt0.X)
            {
                // Math.Min keeps the substring inside the text near its end.
                string strText = rtx.Text.Substring(intStart, Math.Min(intLength, rtx.TextLength - intStart));
                pt1 = new Point(pt0.X + TextRenderer.MeasureText(strText, fnt).Width, pt0.Y);
            }
            return new Rectangle(pt0.X - 1, pt0.Y, pt1.X - pt0.X + 2, intHeight);
        }

        bool DrawGraphics_Images(ref Graphics g, ref object obj)
        {
            List<_RichTextBox.classImageEntry> lstEntries = (List<_RichTextBox.classImageEntry>)obj;
            // The hit-test set is rebuilt on every draw, so it knows only the buttons of the
            // latest refresh.
            rtx.cSP.lstElements.Clear();
            rtx.cSP.Reset();
            // Buttons are 10 x 10 pixels.
            Size szButton = new Size(10, 10);
            for (int i = 0; i < lstEntries.Count; i++)
            {
                _RichTextBox.classImageEntry p = lstEntries[i];
                if (p.bmp == null) continue;
                Point pt = rtx.GetPositionFromCharIndex(p.intIndexStart);
                // The picture's rectangle starts at the position of its tag's first character and
                // has the entry's size.
                Rectangle rec = new Rectangle(pt, p.size);
                if (p.ToggleDraw)
                {
                    // A white box over the tag's own text hides it before the picture is drawn
                    // over it.
                    g.FillRectangle(Brushes.White, Rectangle_Text(p.intIndexStart, p.intIndexStop - p.intIndexStart));   // the tag's text
                    p.recSource = new Rectangle(0, 0, p.bmp.Width, p.bmp.Height);
                    p.recDest = rec;
                    g.FillRectangle(Brushes.White, rec);
                    g.DrawImage(p.bmp, p.recDest, p.recSource, GraphicsUnit.Pixel);
                }
                // The frame is drawn even when the picture is switched off, so the image and its
                // buttons stay findable.
                g.DrawRectangle(Pens.Black, rec);

                p.cSPButton_Image.rec = rec;
                Rectangle recGrab, recResize, recToggle;
                // The grab button's place depends on the format, and resize and toggle follow to
                // its right. Example with TopRight on a picture whose right edge is 300: grab at
                // 270, resize at 280, toggle at 290, ending at the edge.
                switch (eRtxButton_Format)
                {
                    case enuRtxMouseActionButton_Format.BottomLeft:
                        recGrab = new Rectangle(rec.Left, rec.Bottom - szButton.Height, szButton.Width, szButton.Height);
                        break;
                    case enuRtxMouseActionButton_Format.TopRight:
                        recGrab = new Rectangle(rec.Right - 3 * szButton.Width, rec.Top, szButton.Width, szButton.Height);
                        break;
                    case enuRtxMouseActionButton_Format.BottomRight:
                        recGrab = new Rectangle(rec.Right - 3 * szButton.Width, rec.Bottom - szButton.Height, szButton.Width, szButton.Height);
                        break;
                    default:
                        recGrab = new Rectangle(rec.Location, szButton);
                        break;
                }
                recResize = new Rectangle(recGrab.Right, recGrab.Top, szButton.Width, szButton.Height);
                recToggle = new Rectangle(recResize.Right, recGrab.Top, szButton.Width, szButton.Height);
                p.cSPButton_Grab.rec = recGrab;
                p.cSPButton_Resize.rec = recResize;
                p.cSPButton_ToggleDraw.rec = recToggle;

                // None never shows the buttons; MouseDown shows them while a mouse button is held
                // or the mouse is over an element of this picture; the other formats always show
                // them.
                bool bolShowButtons = eRtxButton_Format != enuRtxMouseActionButton_Format.None
                    && (eRtxButton_Format != enuRtxMouseActionButton_Format.MouseDown || Control.MouseButtons != MouseButtons.None || (rtx.cSPEleUnderMouse != null && rtx.cSPEleUnderMouse.tag == p));
                for (int j = 0; j < p.lstSPButtons.Count; j++)
                {
                    classSweepAndPrune.classElement cElement = p.lstSPButtons[j];
                    // Every element, shown or not, joins the hit-test set, so clicks find the
                    // buttons even when they are not painted.
                    rtx.cSP.Add(ref cElement);
                    // The last element is the picture itself (lstSPButtons order), so it is not
                    // painted as a button.
                    if (j < p.lstSPButtons.Count - 1 && bolShowButtons)
                    {
                        // The button under the mouse is drawn black with a yellow frame.
                        g.FillRectangle(cElement == rtx.cSPEleUnderMouse ? Brushes.Black : Brushes.LightGray, cElement.rec);
                        g.DrawRectangle(cElement == rtx.cSPEleUnderMouse ? Pens.Yellow : Pens.Black, cElement.rec);
                    }
                }
            }
            return true;
        }

        bool DrawGraphics_Animations(ref Graphics g, ref object obj)
        {
            _RichTextBox rtxAnim = (_RichTextBox)obj;
            for (int i = 0; i < rtxAnim.lstAnimations.Count; i++)
                rtxAnim.lstAnimations[i].Draw(ref g, rtxAnim);
            return true;
        }

        classScrollMessage cScrollMessage_Showing = null;
        classScrollMessage ScrollMessage_Current()
        {
            lock (objScrollMessage_Lock)
            {
                if (cScrollMessage_Showing != null)
                {
                    // The message starts at the right edge and moves left at 220 pixels per
                    // second; it is done once its right end passes 0. Example: a 600-pixel box and
                    // 200-pixel text finish after (600 + 200) / 220, about 3.6 seconds.
                    float fltX = rtx.Width - (float)DateTime.Now.Subtract(cScrollMessage_Showing.dtStart).TotalSeconds * conScrollMessage_PixelsPerSecond;
                    Size szText = TextRenderer.MeasureText(cScrollMessage_Showing.Text, fntScrollMessage);
                    if (fltX + szText.Width < 0) cScrollMessage_Showing = null;
                }
                // The next message is taken only when none is showing, and dtStart is set now so
                // it enters at the right edge.
                if (cScrollMessage_Showing == null && lstScrollMessages.Count > 0)
                {
                    cScrollMessage_Showing = lstScrollMessages[0];
                    lstScrollMessages.RemoveAt(0);
                    cScrollMessage_Showing.dtStart = DateTime.Now;
                    // With the flash toggle on, the background takes the message's back colour for
                    // a moment when it starts.
                    if (Toggle_PanelFlash) Flash(cScrollMessage_Showing.clrBack);
                }
                return cScrollMessage_Showing;
            }
        }

        /// <summary>
        /// One shared font for all editors' messages.
        /// </summary>
        static Font fntScrollMessage = new Font("arial", 10f, FontStyle.Bold);
        bool DrawGraphics_ScrollMessage(ref Graphics g, ref object obj)
        {
            classScrollMessage cMsg = (classScrollMessage)obj;
            float fltX = rtx.Width - (float)DateTime.Now.Subtract(cMsg.dtStart).TotalSeconds * conScrollMessage_PixelsPerSecond;
            Size szText = TextRenderer.MeasureText(cMsg.Text, fntScrollMessage);
            // Drawn at y = 2, across the top of the text box.
            Rectangle rec = new Rectangle((int)fltX, 2, szText.Width, szText.Height);
            using (Brush brBack = new SolidBrush(cMsg.clrBack))
            using (Brush brFore = new SolidBrush(cMsg.clrFore))
            {
                g.FillRectangle(brBack, rec);
                g.DrawString(cMsg.Text, fntScrollMessage, brFore, rec.Location);
            }
            return true;
        }

        #region flash
        Color clrFlash_Restore = Color.White;
        bool bolFlashing = false;
        classEventController.classEventTicket cEventTicket_Flash = null;

        /// <summary>
        /// the text's background takes this colour for a moment
        /// </summary>
        void Flash(Color clr)
        {
            // A flash already running would make clrFlash_Restore the flash colour itself, so a
            // second flash is ignored; none happens while the word column is on.
            if (bolFlashing || cWordTab.Toggle) return;
            bolFlashing = true;
            clrFlash_Restore = rtx.BackColor;
            rtx.BackColor = clr;
            // The ticket restores the colour after 300 ms.
            cEventTicket_Flash.Reschedule();
        }

        void tmrFlash_Tick(object sender, EventArgs e)
        {
            // A tick without a running flash changes nothing.
            if (!bolFlashing) return;
            rtx.BackColor = clrFlash_Restore;
            bolFlashing = false;
        }
        #endregion
        #endregion

        #region highlighter
        /// <summary>
        /// index in lstHighlighterItems of the colours at the caret, -1 if none
        /// </summary>
        public int Highlighter_ColorSelected()
        {
            // Matches the colours at the caret or selection against the list; -1 when no item
            // matches.
            classHighlighterColorItem cItem = HighLighterItem_Get(rtx.SelectionBackColor, rtx.SelectionColor);
            return cItem != null ? lstHighlighterItems.IndexOf(cItem) : -1;
        }

        public classHighlighterColorItem Highlighter_Color_ScrollUp(int intRank)
        {
            // pictureboxEditor_UI picks the new rank; a rank outside the list gives null.
            int intNew = pictureboxEditor_UI.HighlighterItems_ScrollUp(intRank);
            return (intNew >= 0 && intNew < lstHighlighterItems.Count) ? lstHighlighterItems[intNew] : null;
        }

        public classHighlighterColorItem Highlighter_Color_ScrollDown(int intRank)
        {
            int intNew = pictureboxEditor_UI.HighlighterItems_ScrollDown(intRank);
            return (intNew >= 0 && intNew < lstHighlighterItems.Count) ? lstHighlighterItems[intNew] : null;
        }

        /// <summary>
        /// recolours the clause of this type at the caret to the previous/next highlighter colour
        /// </summary>
        public void Highlight_Scroll(enuClause_Types eType, bool bolUp)
        {
            if (cGrammar == null) return;
            // With a selection, the selected text is recoloured instead and eType is not used; the
            // MouseEventArgs passed carry only a delta of +1 or -1.
            if (rtx.SelectionLength > 0)
            {
                if (bolUp) HighlighterSelectedText_ScrollUp_Click(this, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 1));
                else HighlighterSelectedText_ScrollDown_Click(this, new MouseEventArgs(MouseButtons.None, 0, 0, 0, -1));
                return;
            }
            // The type is recorded before the recolouring, so the UI strip shows the clause type
            // just used.
            cGrammar.eType = eType;
            if (bolUp) cGrammar.ScrollUp(eType);
            else cGrammar.ScrollDown(eType);
            picUI.NeedsRefreshing = true;
        }

        /// <summary>
        /// recolours every word of the selected text to its previous highlighter colour
        /// </summary>
        public void HighlighterSelectedText_ScrollUp_Click(object sender, MouseEventArgs e)
        {
            // Without a selection there is nothing to recolour.
            if (cGrammar == null || rtx.SelectionLength == 0) return;
            cGrammar.cGrammar_SelectedText.ScrollUp(enuClause_Types.SelectedText);
            picUI.NeedsRefreshing = true;
        }

        /// <summary>
        /// recolours every word of the selected text to its next highlighter colour
        /// </summary>
        public void HighlighterSelectedText_ScrollDown_Click(object sender, MouseEventArgs e)
        {
            if (cGrammar == null || rtx.SelectionLength == 0) return;
            cGrammar.cGrammar_SelectedText.ScrollDown(enuClause_Types.SelectedText);
            picUI.NeedsRefreshing = true;
        }

        static groupboxHighlighterColor_UI grbHighlighterColor_UI = null;
        /// <summary>
        /// the box that edits the highlighter colours
        /// </summary>
        public void groupboxHighlighterColor_UI_Show()
        {
            // One box is shared by all editors; it is created again only when there is none or it
            // was disposed.
            if (grbHighlighterColor_UI == null || grbHighlighterColor_UI.IsDisposed)
                grbHighlighterColor_UI = new groupboxHighlighterColor_UI();
            // When another editor holds the box, it is moved into this one.
            if (grbHighlighterColor_UI.Parent != this)
            {
                if (grbHighlighterColor_UI.Parent != null) grbHighlighterColor_UI.Parent.Controls.Remove(grbHighlighterColor_UI);
                Controls.Add(grbHighlighterColor_UI);
            }
            grbHighlighterColor_UI.pnlEditor = this;
            // Placed at the right, left of the word map and below the UI strip, and never left of
            // x = 0.
            grbHighlighterColor_UI.Location = new Point(Math.Max(0, Width - grbHighlighterColor_UI.Width - vScrBarWordMap._Width), picUI.Bottom);
            // Reload selects the colours at this editor's caret.
            grbHighlighterColor_UI.Reload();
            grbHighlighterColor_UI.Show();
            grbHighlighterColor_UI.BringToFront();
        }

        /// <summary>
        /// lists the highlighter colours; each can be renamed, recoloured and made (in)valid
        /// </summary>
        class groupboxHighlighterColor_UI : GroupBox
        {
            /// <summary>
            /// The editor the box works for, set on each show.
            /// </summary>
            public panelEditor pnlEditor = null;
            ListBox lbx = new ListBox();
            TextBox txtName = new TextBox();
            CheckBox chxValid = new CheckBox();
            System.Windows.Forms.Button btnFore = new System.Windows.Forms.Button();
            System.Windows.Forms.Button btnBack = new System.Windows.Forms.Button();
            System.Windows.Forms.Button btnClose = new System.Windows.Forms.Button();
            /// <summary>
            /// Raised while code fills the controls, so their change events do not write back into
            /// the items.
            /// </summary>
            bool bolLoading = false;

            public groupboxHighlighterColor_UI()
            {
                Text = "highlighter colours";
                Size = new Size(220, 230);
                BackColor = Color.WhiteSmoke;

                // Owner drawing paints each row in its own colours.
                lbx.DrawMode = DrawMode.OwnerDrawFixed;
                lbx.ItemHeight = 16;
                lbx.Bounds = new Rectangle(6, 18, 208, 130);
                lbx.DrawItem += Lbx_DrawItem;
                lbx.SelectedIndexChanged += Lbx_SelectedIndexChanged;
                Controls.Add(lbx);

                txtName.Bounds = new Rectangle(6, 152, 140, 20);
                txtName.TextChanged += TxtName_TextChanged;
                Controls.Add(txtName);

                chxValid.Text = "valid";
                chxValid.Bounds = new Rectangle(152, 152, 62, 20);
                chxValid.CheckedChanged += ChxValid_CheckedChanged;
                Controls.Add(chxValid);

                btnFore.Text = "fore";
                btnFore.Bounds = new Rectangle(6, 178, 60, 22);
                btnFore.Click += BtnFore_Click;
                Controls.Add(btnFore);

                btnBack.Text = "back";
                btnBack.Bounds = new Rectangle(70, 178, 60, 22);
                btnBack.Click += BtnBack_Click;
                Controls.Add(btnBack);

                btnClose.Text = "close";
                btnClose.Bounds = new Rectangle(154, 178, 60, 22);
                btnClose.Click += BtnClose_Click;
                Controls.Add(btnClose);
            }

            public void Reload()
            {
                bolLoading = true;
                int intSelected = lbx.SelectedIndex;
                lbx.Items.Clear();
                for (int i = 0; i < lstHighlighterItems.Count; i++) lbx.Items.Add(lstHighlighterItems[i].Text);
                // With an editor, the selection follows the colours at its caret; no match selects
                // the first item.
                if (pnlEditor != null) intSelected = pnlEditor.Highlighter_ColorSelected();
                if (intSelected < 0 && lbx.Items.Count > 0) intSelected = 0;
                // An index beyond the list selects nothing.
                lbx.SelectedIndex = intSelected < lbx.Items.Count ? intSelected : -1;
                bolLoading = false;
                // The guard suppressed the selection event during the reload, so the detail fields
                // are filled by this direct call.
                Lbx_SelectedIndexChanged(lbx, new EventArgs());
            }

            classHighlighterColorItem cItemSelected
            {
                get
                {
                    int i = lbx.SelectedIndex;
                    // Null while nothing is selected, so the edit handlers do nothing then.
                    return (i >= 0 && i < lstHighlighterItems.Count) ? lstHighlighterItems[i] : null;
                }
            }

            private void Lbx_DrawItem(object sender, DrawItemEventArgs e)
            {
                // Indices outside the colour list draw nothing.
                if (e.Index < 0 || e.Index >= lstHighlighterItems.Count) return;
                classHighlighterColorItem cItem = lstHighlighterItems[e.Index];
                using (Brush brBack = new SolidBrush(cItem.clrBack))
                using (Brush brFore = new SolidBrush(cItem.clrFore))
                {
                    e.Graphics.FillRectangle(brBack, e.Bounds);
                    // Invalid items are shown with a "(x) " prefix.
                    e.Graphics.DrawString((cItem.valid ? "" : "(x) ") + cItem.Text, e.Font, brFore, e.Bounds.Location);
                }
                // The selected row gets a black frame instead of the system highlight.
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                    e.Graphics.DrawRectangle(Pens.Black, new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1));
            }

            private void Lbx_SelectedIndexChanged(object sender, EventArgs e)
            {
                if (bolLoading) return;
                classHighlighterColorItem cItem = cItemSelected;
                // The guard is raised while the name box and check box are filled, so their
                // handlers do not write the same values back.
                bolLoading = true;
                txtName.Text = cItem != null ? cItem.Text : "";
                chxValid.Checked = cItem != null && cItem.valid;
                bolLoading = false;
            }

            private void TxtName_TextChanged(object sender, EventArgs e)
            {
                if (bolLoading || cItemSelected == null) return;
                // The shared static item is renamed, so every editor sees the new name.
                cItemSelected.Text = txtName.Text;
                lbx.Invalidate();
                if (pnlEditor != null) pnlEditor.picUI.NeedsRefreshing = true;
            }

            private void ChxValid_CheckedChanged(object sender, EventArgs e)
            {
                if (bolLoading || cItemSelected == null) return;
                // The valid flag is written straight into the shared item.
                cItemSelected.valid = chxValid.Checked;
                lbx.Invalidate();
            }

            void Color_Pick(bool bolFore)
            {
                classHighlighterColorItem cItem = cItemSelected;
                if (cItem == null) return;
                using (ColorDialog dlg = new ColorDialog())
                {
                    dlg.Color = bolFore ? cItem.clrFore : cItem.clrBack;
                    // Cancelling the dialog keeps the colour.
                    if (dlg.ShowDialog() != DialogResult.OK) return;
                    if (bolFore) cItem.clrFore = dlg.Color;
                    else cItem.clrBack = dlg.Color;
                }
                lbx.Invalidate();
                if (pnlEditor != null) pnlEditor.picUI.NeedsRefreshing = true;
            }

            private void BtnFore_Click(object sender, EventArgs e) { Color_Pick(true); }
            private void BtnBack_Click(object sender, EventArgs e) { Color_Pick(false); }

            private void BtnClose_Click(object sender, EventArgs e)
            {
                // Closing only hides the box and returns the focus to the editor's text.
                Hide();
                if (pnlEditor != null) pnlEditor.rtx.Focus();
            }
        }
        #endregion

        #region words
        /// <summary>
        /// start and end (exclusive) of the word at intIndex; false if there is none
        /// </summary>
        bool Word_Bounds(int intIndex, out int intStart, out int intEnd)
        {
            // Word characters follow CharValid; an index right after a word belongs to that word.
            // Example in "the cat.": index 7 ('.') steps back to 6 and gives 4..7, "cat"; index 3
            // (the space) gives "the".
            string strText = rtx.Text;
            intStart = intEnd = intIndex;
            // On false, both out values hold the index passed in.
            if (intIndex < 0 || intIndex > strText.Length) return false;
            if ((intIndex == strText.Length || !CharValid(strText[intIndex])) && intIndex > 0 && CharValid(strText[intIndex - 1]))
                intIndex--;
            // An index between two non-word characters has no word.
            if (intIndex >= strText.Length || !CharValid(strText[intIndex])) return false;
            intStart = intIndex;
            while (intStart > 0 && CharValid(strText[intStart - 1])) intStart--;
            intEnd = intIndex;
            while (intEnd < strText.Length && CharValid(strText[intEnd])) intEnd++;
            return true;
        }

        /// <summary>
        /// the word at intIndex, "" if none
        /// </summary>
        public string getWordAtSelection(int intIndex)
        {
            // Empty when no word is at the index.
            int intStart, intEnd;
            if (!Word_Bounds(intIndex, out intStart, out intEnd)) return "";
            return rtx.Text.Substring(intStart, intEnd - intStart);
        }

        /// <summary>
        /// the word at the caret
        /// </summary>
        public string WordUnderCursor()
        {
            return getWordAtSelection(rtx.SelectionStart);
        }

        /// <summary>
        /// "Toggle Word Capitalizations" : the word at the caret gets or loses its capital; in the Polish table
        /// its entry keeps that as a forced capital, which the collapse follows
        /// </summary>
        public void WordCapitalization_Toggle()
        {
            int intStart, intEnd;
            // Nothing happens in a read-only box or without a word at the caret.
            if (rtx.ReadOnly || !Word_Bounds(rtx.SelectionStart, out intStart, out intEnd)) return;
            string strWord = rtx.Text.Substring(intStart, intEnd - intStart);
            // A first letter that is not upper case is raised, an upper one lowered: "cat" becomes
            // "Cat" and "Cat" becomes "cat"; a digit stays as it is but counts as capitalised.
            bool bolCapital = !char.IsUpper(strWord[0]);
            strWord = (bolCapital ? char.ToUpper(strWord[0]) : char.ToLower(strWord[0])) + strWord.Substring(1);
            int intCaret = rtx.SelectionStart;
            // Only the first character is replaced, so the rest of the word keeps its formatting,
            // and the caret returns to where it was.
            rtx.Select(intStart, 1);
            rtx.SelectedText = strWord.Substring(0, 1);
            rtx.Select(intCaret, 0);
            // In the Polish table the entry records the capital as forced or lowered for
            // Clause_Collapse.
            if (IAmPolishTable && groupboxPolishTable.cEntryLoaded != null) groupboxPolishTable.cEntryLoaded.ForceCap_Set(strWord, bolCapital);
        }

        /// <summary>
        /// deletes the word at the caret (and one space beside it) and puts it into the text trash bin
        /// </summary>
        public void WordUnderCursor_Delete()
        {
            if (rtx.ReadOnly) return;
            int intStart, intEnd;
            // A selection is deleted as it is, in place of the word at the caret.
            if (rtx.SelectionLength > 0)
            {
                intStart = rtx.SelectionStart;
                intEnd = intStart + rtx.SelectionLength;
            }
            else if (!Word_Bounds(rtx.SelectionStart, out intStart, out intEnd)) return;

            string strWord = rtx.Text.Substring(intStart, intEnd - intStart);
            string strText = rtx.Text;
            enuWUC_Delete_CharTypes eBefore = intStart > 0 ? rtx.WUC_Delete_CharType_Get(strText[intStart - 1]) : enuWUC_Delete_CharTypes.Other;
            enuWUC_Delete_CharTypes eAfter = intEnd < strText.Length ? rtx.WUC_Delete_CharType_Get(strText[intEnd]) : enuWUC_Delete_CharTypes.Other;
            // The types of the characters before and after are combined as before * 3 + after and
            // read as an enuWUC_Delete_Combs value; only SS, OS and SO widen the range by one
            // character, and other combinations delete just the word.
            enuWUC_Delete_Combs eComb = (enuWUC_Delete_Combs)((int)eBefore * 3 + (int)eAfter);
            switch (eComb)
            {
                case enuWUC_Delete_Combs.SS:
                case enuWUC_Delete_Combs.OS:
                    intEnd++;           // "a word b" -> "a b"
                    break;
                case enuWUC_Delete_Combs.SO:
                    intStart--;         // "a word." -> "a."
                    break;
            }

            rtx.Select(intStart, intEnd - intStart);
            rtx.SelectedText = "";
            // The trash bin gets the word without the extra space taken with it.
            classRtxTrashBin.AppendFile(strWord);
            Message.Send("deleted : " + strWord);
        }

        /// <summary>
        /// puts strWord in place of the word at the caret (or of the selection)
        /// </summary>
        public void Word_Replace(string strWord)
        {
            // Forwards to the text box's Word_Replace.
            rtx.Word_Replace(strWord);
        }

        List<string> lstWordSuggestions = new List<string>();
        /// <summary>
        /// the editor's suggested words (the definition tracker's picks), newest first
        /// </summary>
        public void WordSuggestion_AddWordToList(string strWord)
        {
            // The word is trimmed, cleaned at its ends and lower-cased; words shorter than two
            // characters are not kept.
            strWord = classStringLibrary.clean_nonAlpha_Ends(strWord.Trim()).ToLower();
            if (strWord.Length < 2) return;
            // A word already listed moves to the front instead of appearing twice.
            lstWordSuggestions.Remove(strWord);
            lstWordSuggestions.Insert(0, strWord);
            // The list holds 64 words; a 65th pushes out the oldest.
            if (lstWordSuggestions.Count > 64) lstWordSuggestions.RemoveAt(lstWordSuggestions.Count - 1);
        }

        /// <summary>
        /// Polish table "save" : its verse, collapsed back into a sentence, takes the place of the sentence in
        /// the project editor
        /// </summary>
        public void Clause_Collapse()
        {
            // Without the grammar wrapper nothing is collapsed.
            if (cGrammar == null) return;
            // all the entry's lines, each verse collapsed into its sentence
            string strSentence = "";
            // Only the text above the keep-text is collapsed.
            foreach (string strVerse in lstVerses_Get(rtx.Text_AboveKeepText))
            {
                // Without a novel formatter a verse is its trimmed lines joined by spaces: "The
                // cat" and "  sat down" give "The cat sat down".
                if (groupboxNovelFormatter.instance != null)
                    strSentence += " " + groupboxNovelFormatter.instance.Clause_Collapse(strVerse);
                else
                    strSentence += " " + string.Join(" ", lstLines_Get(strVerse).Select(s => s.Trim()).ToArray());
            }
            // An empty result changes nothing in the manuscript.
            strSentence = strSentence.Trim();
            if (strSentence.Length == 0) return;
            // the entry's forced capitals : kept or lowered wherever the word stands after the sentence's first
            if (IAmPolishTable && groupboxPolishTable.cEntryLoaded != null)
                foreach (classPolishTableItem.classForcedCapitalized cCap in groupboxPolishTable.cEntryLoaded.lstForcedCapitalized)
                    strSentence = System.Text.RegularExpressions.Regex.Replace(strSentence, @"(?<=\W)" + System.Text.RegularExpressions.Regex.Escape(cCap.Word) + @"\b",
                        m => (cCap.Force ? char.ToUpper(m.Value[0]) : char.ToLower(m.Value[0])) + m.Value.Substring(1), System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            // From the Polish table the target is the recall editor, else the focused editor; from
            // any other editor the target is itself, and the method returns.
            panelEditor pnlTarget = IAmPolishTable ? (pnlEd_ProjectRecall ?? pnlEditor_Focused) : this;
            if (pnlTarget == null || pnlTarget == this) return;
            // the entry's sentence : where it was found (its sentence clause), or where the last collapse put it
            classPolishTableItem cEntry = groupboxPolishTable.cEntryLoaded;
            // The entry's range must lie inside the target's text with SourceIndex_End below its
            // length, since the character at SourceIndex_End is read below.
            if (cEntry == null || cEntry.SourceIndex_Start < 0 || cEntry.SourceIndex_End >= pnlTarget.rtx.TextLength || cEntry.SourceIndex_End < cEntry.SourceIndex_Start) return;
            int intLength = cEntry.SourceIndex_End - cEntry.SourceIndex_Start;
            string strOld = pnlTarget.rtx.Text.Substring(cEntry.SourceIndex_Start, intLength);
            // The old span's leading and trailing whitespace is kept around the new sentence: "
            // the cat sat " gives a leading " " and a trailing " ".
            string strLeading = strOld.Substring(0, strOld.Length - strOld.TrimStart().Length);
            string strTrailing = strOld.Substring(strOld.TrimEnd().Length);
            // the sentence clause stops before its full stop : the manuscript's own stop stays
            if (".!?".IndexOf(pnlTarget.rtx.Text[cEntry.SourceIndex_End]) >= 0) strSentence = strSentence.TrimEnd('.');
            int intCaret = pnlTarget.rtx.SelectionStart;
            pnlTarget.rtx.Select(cEntry.SourceIndex_Start, intLength);
            pnlTarget.rtx.SelectedText = strLeading + strSentence + strTrailing;
            // SourceIndex_End moves to the end of the new text, so a second collapse replaces this
            // sentence and not the old range.
            cEntry.SourceIndex_End = cEntry.SourceIndex_Start + (strLeading + strSentence + strTrailing).Length;
            pnlTarget.rtx.Select(intCaret, 0);      // the manuscript's caret stays : its grammar does not move the table to another sentence
            // The save button is unlit: there is nothing left to save.
            ToolBar.btnPolishTable_Save.Toggled = false;
            // Edit recall records the changed manuscript.
            classEditRecall_Capture.CaptureImage();
        }

        int _intMultiSearchCommand = 0;
        /// <summary>
        /// starts a search of the definition ports : &gt;= 0 = the word at that index in every port,
        /// &lt; 0 = the words from index -value on, one per port
        /// </summary>
        public int MultiSearchCommand
        {
            get { return _intMultiSearchCommand; }
            set
            {
                // Fills the heading box of each visible port from the text, then starts the search
                // of the first port.
                _intMultiSearchCommand = value;
                List<panelDefinitionPort> lstPorts = groupboxDefinitionPortsList._lstDefPorts_Visible;
                if (lstPorts.Count == 0) return;
                // Negative values and 0 with the SequentialWords type give one word per port;
                // positive values and 0 with SingleWord give the same word in every port.
                bool bolSequential = value < 0 || (value == 0 && groupboxDefinitionPortsList.eMultiPanelSearchType == groupboxDefinitionPortsList.enuMultPanelSearchTypes.SequentialWords);
                // Example in "a quick brown fox" with -2: index 2 gives "quick" (2..7), index 8
                // gives "brown" and index 14 gives "fox"; with 2, every port gets "quick".
                int intIndex = Math.Abs(value);
                for (int i = 0; i < lstPorts.Count; i++)
                {
                    int intStart, intEnd;
                    // An index outside a word steps right over non-word characters; when no word
                    // is left, the loop stops and the remaining ports keep their old text.
                    if (!Word_Bounds(intIndex, out intStart, out intEnd))
                    {
                        // next word to the right
                        while (intIndex < rtx.TextLength && !CharValid(rtx.Text[intIndex])) intIndex++;
                        if (!Word_Bounds(intIndex, out intStart, out intEnd)) break;
                    }
                    lstPorts[i].cmbHeadings.Text = rtx.Text.Substring(intStart, intEnd - intStart);
                    // The next search starts one character past the word's end.
                    if (bolSequential) intIndex = intEnd + 1;
                }
                bolMultiWordSearch = true;
                // Only the first port searches here; its search starts the sequential chain.
                lstPorts[0].cmbHeadings_SearchText();
            }
        }
        #endregion

        #region images
        /// <summary>
        /// saves the picture beside the project and puts its tag at the caret
        /// </summary>
        public void InsertImage(Bitmap bmp)
        {
            // A null bitmap inserts nothing.
            if (bmp == null) return;
            // Pictures go into an Images folder beside the project, or in the current directory
            // when there is no project root.
            string strRoot = formWordinator.cProject != null && formWordinator.cProject.RootDirectory != null && formWordinator.cProject.RootDirectory.Length > 0
                ? formWordinator.cProject.RootDirectory
                : Directory.GetCurrentDirectory();
            string strDirectory = Path.Combine(strRoot, "Images");
            if (!Directory.Exists(strDirectory)) Directory.CreateDirectory(strDirectory);
            // The file name is the current time down to milliseconds, with a .png extension.
            string strFilename = Path.Combine(strDirectory, DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".png");
            bmp.Save(strFilename, System.Drawing.Imaging.ImageFormat.Png);
            // The tag replaces the selection; the picture shows over it from the next refresh on.
            rtx.SelectedText = _RichTextBox.classImageEntry.Tag_Make(strFilename);
            Graphics_Refresh();
        }
        #endregion

        #region focus
        private void Rtx_Enter(object sender, EventArgs e)
        {
            // Pop-ups do not take part in the focus bookkeeping.
            if (IAmPopUp) return;
            if (IAmPolishTable)
            {
                // The Polish table only records that it keeps the focus; the focused editor stays
                // the previous one.
                groupboxPolishTable.PolishTable_RetainsFocus = true;
                return;
            }
            // The debugger editor never becomes the focused editor.
            if (IAmDebugger) return;
            groupboxPolishTable.PolishTable_RetainsFocus = false;
            formWordinator.pnlEditor_Focused = this;
            // The recall editor becomes the cached one, and edit recall and the Polish table
            // follow its note.
            if (IAmProjectRecallEditor)
            {
                _pnlEd_ProjectRecall = this;
                if (classEditRecall_Capture.cNoteLoaded != _cNoteLoaded) classEditRecall_Capture.cNoteLoaded = _cNoteLoaded;
                if (classPolishTable.cNoteLoaded != _cNoteLoaded)
                {
                    classPolishTable.cNoteLoaded = _cNoteLoaded;
                    // The grammar is reset at the caret only when the Polish table's note changed.
                    cGrammar.Reset(rtx.SelectionStart);     // the Polish table shows this note's entry of the sentence
                }
            }
            // The word map stops marking the selected note, and the UI strip redraws.
            vScrBarWordMap.bolDrawNoteSelected = false;
            picUI.NeedsRefreshing = true;
        }
        #endregion

        #region text events

        /// <summary>
        /// the text holds an image tag
        /// </summary>
        bool bolImages_InText = false;

        private void Rtx_TextChanged(object sender, EventArgs e)
        {
            // Checked before the ignore test, so loading text also updates it.
            bolImages_InText = rtx.Text.Contains(_RichTextBox.classImageEntry.strTag_Start);
            // Text set while the flag is raised, as by Note_Load, is not a user change.
            if (rtx.bolTextChange_Ignore) return;
            if (IAmPopUp) return;
            // Marks the text as unsaved for the note switch and save logic.
            rtx.TextHasChangedSinceLoad = true;
            // Only typing in the focused note or Polish table editor is reported to edit recall.
            if (rtx.Focused && (IAmNoteEditor || IAmPolishTable)) classEditRecall_Capture.UserIsTyping(true);
            SelectionStart_Changed_Reschedule();
            // Only flags the overlays for redrawing; no drawing happens here.
            NeedsRefresh = true;
        }

        private void Rtx_SelectionChanged(object sender, EventArgs e)
        {
            SelectionStart_Changed_Reschedule();
            // The debugger's tracker is reset only when a note's own editor moves its caret.
            if (IAmNoteEditor && panelDebugger.instance != null) panelDebugger.RtfTracker_Reset();
            // The definition tracker restarts its timer on each caret move.
            groupboxDefinitionTracker.tmrDefinitionTracker_Reset();
            picUI.NeedsRefreshing = true;
        }

        /// <summary>
        /// the caret moved : the update waits until it rests (a pending update is not put off)
        /// </summary>
        void SelectionStart_Changed_Reschedule()
        {
            classEventController.classEventTicket cTicket = rtx.cEventTicket_RtxSelectionStart_Changed;
            // Only an idle ticket is rescheduled, and a pending one keeps its time, so during
            // steady typing the tick fires about every 400 ms instead of waiting for the typing to
            // stop.
            if (!cTicket.Valid || cTicket.Quit) cTicket.Reschedule();
        }

        /// <summary>
        /// the word map marks the word at the caret, the UI strip shows the caret's state
        /// </summary>
        void tmrSelectionStart_Changed_Tick(object sender, EventArgs e)
        {
            if (IsDisposed || IAmPopUp) return;
            // Words of one character are not sent to the word map.
            string strWord = WordUnderCursor();
            if (strWord.Length > 1) vScrBarWordMap.Word = strWord;
            picUI.NeedsRefreshing = true;
            // F11 : the Polish table's caret follows this one within the sentence
            if (IAmProjectRecallEditor && groupboxPolishTable.Toggled) groupboxPolishTable.FindSelStart_Expand(rtx.SelectionStart);
        }

        private void Rtx_VScroll(object sender, EventArgs e)
        {
            // Scrolling only flags a redraw, and the UI strip docks again.
            NeedsRefresh = true;
            picUI.DockSet();
        }
        #endregion

        #region mouse
        private void Rtx_MouseMove(object sender, MouseEventArgs e)
        {
            // The hit test runs while images are shown, and also while an element is still under
            // the mouse, so the hover clears after the images are gone.
            if (lstImageEntries.Count > 0 || rtx.cSPEleUnderMouse != null)
                rtx.cSPEleUnderMouse = rtx.cSP.Search(e.Location);
            // The hand cursor shows while a clause is being dragged.
            if (rtx.cTextGrabber.Active) rtx.Cursor = Cursors.Hand;
            // The picture's size follows the mouse from its tag's position, at least 10 x 10: a
            // tag at (50, 40) and the mouse at (250, 140) give 200 x 100.
            if (cImageEntry_Resize != null)
            {
                Point pt = rtx.GetPositionFromCharIndex(cImageEntry_Resize.intIndexStart);
                cImageEntry_Resize.size = new Size(Math.Max(10, e.X - pt.X), Math.Max(10, e.Y - pt.Y));
                Graphics_Refresh();
            }
        }

        /// <summary>
        /// Set by a press on a picture's resize or grab button and cleared by the mouse-up that
        /// ends the drag.
        /// </summary>
        _RichTextBox.classImageEntry cImageEntry_Resize = null;
        _RichTextBox.classImageEntry cImageEntry_Grab = null;

        private void Rtx_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the left button acts on pictures and clause grabbing.
            if (e.Button != MouseButtons.Left) return;
            classSweepAndPrune.classElement cEle = rtx.cSPEleUnderMouse;
            // Picture buttons carry their enuRtx_Buttons value in obj and their image entry in
            // tag; a press on the picture itself falls through to the clause grabber.
            if (cEle != null && cEle.obj is enuRtx_Buttons)
            {
                _RichTextBox.classImageEntry cEntry = cEle.tag as _RichTextBox.classImageEntry;
                switch ((enuRtx_Buttons)cEle.obj)
                {
                    case enuRtx_Buttons.Resize:
                        cImageEntry_Resize = cEntry;
                        return;
                    case enuRtx_Buttons.Grab:
                        cImageEntry_Grab = cEntry;
                        return;
                    case enuRtx_Buttons.ToggleDraw:
                        // ToggleDraw switches between showing the picture and showing its tag
                        // text.
                        if (cEntry != null) cEntry.ToggleDraw = !cEntry.ToggleDraw;
                        Graphics_Refresh();
                        return;
                }
            }
            // Without a picture button, the press may start grabbing the outlined clause.
            rtx.cTextGrabber.MouseDown(e.Location);
        }

        private void Rtx_MouseUp(object sender, MouseEventArgs e)
        {
            // Ending a resize changes no text; the new size is already set.
            if (cImageEntry_Resize != null)
            {
                cImageEntry_Resize = null;
                return;
            }
            if (cImageEntry_Grab != null)
            {
                _RichTextBox.classImageEntry cEntry = cImageEntry_Grab;
                cImageEntry_Grab = null;
                // The whole tag moves to the drop place; Text_Move ignores a drop inside the tag
                // itself.
                int intDrop = rtx.GetCharIndexFromPosition(e.Location);
                rtx.Text_Move(cEntry.intIndexStart, cEntry.intIndexStop - cEntry.intIndexStart, intDrop);
                Graphics_Refresh();
                return;
            }
            // Ends a clause drag, if one is active.
            rtx.cTextGrabber.MouseUp(e.Location);
        }

        private void Rtx_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            // Idle and actions not listed do nothing on a click.
            switch (eMouseClickAction)
            {
                case enuMouseClickAction.InsertWord:
                    if (MouseClickAction_Word.Length > 0) rtx.Word_Insert(MouseClickAction_Word);
                    break;
                case enuMouseClickAction.ReplaceWord:
                    if (MouseClickAction_Word.Length > 0) rtx.Word_Replace(MouseClickAction_Word);
                    break;
                case enuMouseClickAction.Delete:
                    WordUnderCursor_Delete();
                    break;
                case enuMouseClickAction.SearchWordAnalyzer:
                    if (groupboxWordAnalyzer.instance != null)
                    {
                        string strWord = WordUnderCursor();
                        if (strWord.Length > 0) groupboxWordAnalyzer.instance.Search(strWord);
                    }
                    break;
            }
        }
        #endregion

        #region keys
        private void Rtx_KeyUp(object sender, KeyEventArgs e)
        {
            // The UI strip redraws after each key.
            picUI.NeedsRefreshing = true;
        }

        private void Rtx_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.SuppressKeyPress || e.Handled) return;   // the word column took it
            // A used key is suppressed, so the box does not also type it.
            if (KeyCommand(e.KeyCode, e.Shift, e.Alt, e.Control))
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// performs a key on this editor as if typed (the on-screen keyboard)
        /// </summary>
        public void KeyStroke_Send(panelKeyboard.classKey cKey, bool bolShift, bool bolAlt, bool bolCtrl)
        {
            if (cKey == null) return;
            // Focus goes to the text first; commands are tried before typing.
            rtx.Focus();
            if (KeyCommand(cKey.key, bolShift, bolAlt, bolCtrl)) return;
            // A Ctrl or Alt combination that is no command is dropped, not typed.
            if (bolCtrl || bolAlt) return;
            if (rtx.ReadOnly) return;
            switch (cKey.key)
            {
                case Keys.Back:
                    // Back deletes the selection, or the character before the caret.
                    if (rtx.SelectionLength == 0 && rtx.SelectionStart > 0) rtx.Select(rtx.SelectionStart - 1, 1);
                    rtx.SelectedText = "";
                    return;
                case Keys.Delete:
                    // Delete removes the selection, or the character after the caret.
                    if (rtx.SelectionLength == 0 && rtx.SelectionStart < rtx.TextLength) rtx.Select(rtx.SelectionStart, 1);
                    rtx.SelectedText = "";
                    return;
                case Keys.Return:
                    rtx.SelectedText = "\n";
                    return;
                case Keys.Tab:
                    rtx.SelectedText = "\t";
                    return;
                case Keys.Space:
                    rtx.SelectedText = " ";
                    return;
                case Keys.Left:
                    if (rtx.SelectionStart > 0) rtx.Select(rtx.SelectionStart - 1, 0);
                    return;
                case Keys.Right:
                    if (rtx.SelectionStart < rtx.TextLength) rtx.Select(rtx.SelectionStart + 1, 0);
                    return;
                case Keys.Up:
                    rtx.Cursor_MoveUp();
                    return;
                case Keys.Down:
                    rtx.Cursor_MoveDown();
                    return;
                case Keys.Home:
                    // Home goes to the start of the caret's line as the box lays it out.
                    rtx.Select(rtx.GetFirstCharIndexOfCurrentLine(), 0);
                    return;
                case Keys.End:
                    {
                        // End goes to the character before the next line's first, its line break;
                        // GetFirstCharIndexFromLine gives -1 past the last line, so there the
                        // caret goes to the end of the text. Example: "ab\ncd" with the caret at 1
                        // ends at 2.
                        int intLine = rtx.GetLineFromCharIndex(rtx.SelectionStart);
                        int intNext = rtx.GetFirstCharIndexFromLine(intLine + 1);
                        rtx.Select(intNext > 0 ? intNext - 1 : rtx.TextLength, 0);
                    }
                    return;
            }
            // Other keys become a character, upper-case with Shift; keys with no character give
            // '\0' and type nothing.
            char chr = classStringLibrary.KeyEventArgs_GetChar(new KeyEventArgs(cKey.key | (bolShift ? Keys.Shift : Keys.None)));
            if (chr != '\0') rtx.SelectedText = chr.ToString();
        }

        /// <summary>
        /// the editor's key commands (as panelKeyboard's legend lists them); true when the key was used
        /// </summary>
        public bool KeyCommand(Keys key, bool bolShift, bool bolAlt, bool bolCtrl)
        {
            // Dispatch is by the exact set of modifiers, largest sets first; Shift alone is never
            // a command, so capitals are typed.
            if (bolCtrl && bolShift && bolAlt) return Keys_CtrlShiftAlt(key);
            if (bolCtrl && bolShift) return Keys_CtrlShift(key);
            if (bolCtrl && bolAlt) return Keys_CtrlAlt(key);
            if (bolShift && bolAlt) return Keys_ShiftAlt(key);
            if (bolCtrl) return Keys_Ctrl(key);
            if (bolAlt) return Keys_Alt(key);
            if (bolShift) return false;
            return Keys_Plain(key);
        }

        bool Keys_Plain(Keys key)
        {
            // In the keyboard action state, W and X act; any other key ends the state and returns
            // false, so that key, F keys included, is handled as an ordinary key.
            if (panelKeyboard.eState == panelKeyboard.enuKeyboard_States.KeyboardAction)
            {
                switch (key)
                {
                    case Keys.W:
                        rtx.WordUnderCursor_MoveRight();
                        break;
                    case Keys.X:
                        WordUnderCursor_Delete();
                        break;
                    default:
                        panelKeyboard.eState = panelKeyboard.enuKeyboard_States.idle;
                        return false;
                }
                panelKeyboard.eState = panelKeyboard.enuKeyboard_States.idle;
                return true;
            }

            switch (key)
            {
                case Keys.F2:
                    FindReplace(false);     // find word
                    return true;
                case Keys.F3:
                    // Switched through the button, so ToolBar_ToggleChanged keeps the word column
                    // and the button in step.
                    ToolBar.btnWordColumn_Toggle.Toggled = !cWordTab.Toggle;
                    return true;
                case Keys.F4:
                    ToolBar.btnEncapText_Toggle.Toggled = !ToolBar.btnEncapText_Toggle.Toggled;
                    return true;
                case Keys.F5:
                    // defined words : the definition tracker shows the word at the caret
                    if (groupboxDefinitionTracker.instance != null)
                    {
                        if (classTabPageManager.ck_TabPage.tbPg_Definition_Tracker != null) classTabPageManager.ck_TabPage.tbPg_Definition_Tracker.BringToFront();
                        string strWord = WordUnderCursor();
                        if (strWord.Length > 0) groupboxDefinitionTracker.instance.JumpTo(strWord);
                        rtx.Focus();
                    }
                    return true;
                case Keys.F6:
                    ToolBar.btnCopyCutter_Toggle.Toggled = !ToolBar.btnCopyCutter_Toggle.Toggled;
                    return true;
                case Keys.F9:
                    // F9 and F10 act only while the Polish table has an editor, but always consume
                    // the key.
                    if (groupboxPolishTable.pnlEditor != null) groupboxPolishTable.btnPolishTable_Save_Click(this, new EventArgs());
                    return true;
                case Keys.F10:
                    if (groupboxPolishTable.pnlEditor != null) groupboxPolishTable.btnPolishTable_Reload_Click(this, new EventArgs());
                    return true;
                case Keys.F11:
                    // With a recall editor the Polish table is switched directly; otherwise this
                    // editor's Polish table button is.
                    if (pnlEd_ProjectRecall != null) groupboxPolishTable.Toggled = !groupboxPolishTable.Toggled;
                    else ToolBar.btnPolishTable_Toggled.Toggled = !ToolBar.btnPolishTable_Toggled.Toggled;
                    return true;
            }
            return false;
        }

        bool Keys_Ctrl(Keys key)
        {
            switch (key)
            {
                case Keys.A: rtx.SelectAll(); return true;
                case Keys.B: FontStyle_Toggle(FontStyle.Bold); return true;
                case Keys.I: FontStyle_Toggle(FontStyle.Italic); return true;
                case Keys.U: FontStyle_Toggle(FontStyle.Underline); return true;
                case Keys.K: FontStyle_Toggle(FontStyle.Strikeout); return true;
                case Keys.C: rtx.Copy(); return true;
                // Cut and paste respect the read-only state; copy does not need to.
                case Keys.X: if (!rtx.ReadOnly) rtx.Cut(); return true;
                case Keys.V: if (!rtx.ReadOnly) rtx.Paste(); return true;
                case Keys.E: rtx.SelectionAlignment = HorizontalAlignment.Center; return true;
                case Keys.L: rtx.SelectionAlignment = HorizontalAlignment.Left; return true;
                case Keys.R: rtx.SelectionAlignment = HorizontalAlignment.Right; return true;
                case Keys.F: FindReplace(false); return true;
                case Keys.H: FindReplace(true); return true;
                case Keys.S:
                    // The Polish table saves through its own handler; other editors save their
                    // note.
                    if (IAmPolishTable) groupboxPolishTable.btnPolishTable_Save_Click(this, new EventArgs());
                    else Note_Save();
                    return true;
                case Keys.Z: rtx.Undo(); return true;
                // The explicit Invalidate repaints the text after Redo.
                case Keys.Y: rtx.Redo(); rtx.Invalidate(); return true;     // Mono's Redo does not repaint the text it puts back
                case Keys.Q:
                    if (tbPage != null) tbPage.FindMouse();
                    return true;
                // Ctrl+plus lowers the text by 4 pixels, or sets it back to 0 when it is already
                // lowered: 0 gives -4, -4 gives 0, and 4 gives -4.
                case Keys.Oemplus: rtx.SelectionCharOffset = rtx.SelectionCharOffset < 0 ? 0 : -4; return true;
                // Ctrl+minus zooms out; Ctrl+Shift+minus zooms in.
                case Keys.OemMinus: Zoom(false); return true;
                case Keys.Delete: WordUnderCursor_Delete(); return true;
                // Searches the notes for the first words of the selection or the word at the
                // caret.
                case Keys.F1: classNoteSearch.Search(getFirstWords(Word_OrSelection())); return true;
            }
            return false;
        }

        bool Keys_CtrlShift(Keys key)
        {
            // dictionary look-up : Ctrl+Shift+<fast key of a dictionary selector>
            if (key >= Keys.A && key <= Keys.Z)
            {
                // A dictionary selector with the letter's fast key takes the key first, so the
                // letters below (A, Z, Q, W, L) act only when no selector uses them.
                char chrKey = (char)('A' + (key - Keys.A));
                if (DictionarySearch(chrKey)) return true;
            }
            switch (key)
            {
                // Ctrl+Shift+plus raises the text by 4 pixels, or sets it back to 0 when it is
                // already raised.
                case Keys.Oemplus: rtx.SelectionCharOffset = rtx.SelectionCharOffset > 0 ? 0 : 4; return true;
                case Keys.OemMinus: Zoom(true); return true;
                case Keys.F1: classNotesInfo.Search(Word_OrSelection()); return true;
                case Keys.Q:
                    groupboxDefinitionPortsList.eMultiPanelSearchType = groupboxDefinitionPortsList.enuMultPanelSearchTypes.SequentialWords;
                    return true;
                case Keys.W:
                    groupboxDefinitionPortsList.eMultiPanelSearchType = groupboxDefinitionPortsList.enuMultPanelSearchTypes.SingleWord;
                    return true;
                case Keys.A: groupboxDefinitionPortsList.pnlDefPort_SearchResults_ScrollUp(); return true;
                case Keys.Z: groupboxDefinitionPortsList.pnlDefPort_SearchResults_ScrollDown(); return true;
                case Keys.L: rtx.SelectionBullet = !rtx.SelectionBullet; return true;
                case Keys.Delete:
                    {
                        string strWord = WordUnderCursor();
                        // The word goes to the clipboard before it is deleted; an empty word is
                        // not copied.
                        if (strWord.Length > 0) Clipboard.SetText(strWord);
                        WordUnderCursor_Delete();
                        return true;
                    }
            }
            if (key >= Keys.D1 && key <= Keys.D9)
            {
                // Digits 1 to 9 set how many definition ports are visible: D3 shows three.
                groupboxDefinitionPortsList.DefPorts_Visible = key - Keys.D0;
                return true;
            }
            return false;
        }

        /// <summary>
        /// searches the word at the caret in the dictionaries whose selector has this fast key
        /// </summary>
        bool DictionarySearch(char chrKey)
        {
            // A letter no selector uses returns false, so the key goes on to the other Ctrl+Shift
            // handling.
            if (!groupboxDictionarySelection.instance.lstPnlSelector.Exists(pnlSelector => pnlSelector.FastKey == chrKey)) return false;

            string strWord = rtx.SelectionLength > 0 ? rtx.SelectedText.Trim() : WordUnderCursor();
            // With nothing to search, the key is still consumed.
            if (strWord.Length == 0) return true;
            // A selection is split into its first words, while the caret gives one word.
            List<string> lstWords = rtx.SelectionLength > 0 ? classStringLibrary.getFirstWords(strWord) : new List<string> { strWord };
            strClickedWord = strWord;
            // The engine takes the text box by ref, so a local is passed.
            RichTextBox rtxCalling = rtx;
            classDictionarySearchEngine.Search(lstWords, ref rtxCalling, chrKey, IAmPolishTable ? enuSearchRequestor.PolishTable : enuSearchRequestor.main);
            return true;
        }

        bool Keys_Alt(Keys key)
        {
            if (key >= Keys.D0 && key <= Keys.D9)
            {
                // Alt plus a digit stores the selection in that memory cell; the key is consumed
                // even without a selection.
                int intIndex = MemoryCell_Index(key);
                if (intIndex >= 0 && groupboxMemoryRestore.instance != null && rtx.SelectionLength > 0)
                    groupboxMemoryRestore.instance.Store(intIndex);
                return true;
            }
            switch (key)
            {
                case Keys.Oemtilde:
                    // Alt+` switches the keyboard action state on and off.
                    panelKeyboard.eState = panelKeyboard.eState == panelKeyboard.enuKeyboard_States.KeyboardAction
                        ? panelKeyboard.enuKeyboard_States.idle
                        : panelKeyboard.enuKeyboard_States.KeyboardAction;
                    return true;
                case Keys.X: rtx.LeadingSpaceChars_Add(); return true;
                case Keys.Z: rtx.LeadingSpaceChars_Remove(); return true;
                case Keys.End: Clause_Jump(true); return true;
                case Keys.Home: Clause_Jump(false); return true;
            }
            return false;
        }

        bool Keys_ShiftAlt(Keys key)
        {
            switch (key)
            {
                case Keys.D: rtx.WordHighlightScroll_Exact(true); return true;
                case Keys.Q: if (panelFindReplace.instance != null) panelFindReplace.instance.FindNext(); return true;
                case Keys.C: rtx.WordHighlightScroll_Exact(false); return true;
                case Keys.F: rtx.WordHighlightScroll_NotExact(true); return true;
                case Keys.V: rtx.WordHighlightScroll_NotExact(false); return true;
                case Keys.B: rtx.LeadingSpaceChars_Add(); return true;
                case Keys.G: rtx.LeadingSpaceChars_Remove(); return true;
                case Keys.H: rtx.Cursor_MoveUp(); return true;
                case Keys.N: rtx.Cursor_MoveDown(); return true;
                case Keys.Left: rtx.WordUnderCursor_MoveLeft(); return true;
                case Keys.Right: rtx.WordUnderCursor_MoveRight(); return true;
                case Keys.Up: rtx.WordUnderCursor_MoveUp(); return true;
                case Keys.Down: rtx.WordUnderCursor_MoveDown(); return true;
                case Keys.E: FontStyle_Toggle(FontStyle.Underline); return true;
                case Keys.Return:
                    // The word analyzer's chosen word is inserted cleaned and lower-cased.
                    if (groupboxWordAnalyzer.cWordSelected != null) rtx.Word_Insert(classStringLibrary.clean_nonAlpha_Ends(groupboxWordAnalyzer.cWordSelected.Word).ToLower());
                    return true;
                case Keys.Home:
                // Shift+Alt+Home and Shift+Alt+2 both toggle the capital of the word at the caret.
                case Keys.D2: WordCapitalization_Toggle(); return true;
            }
            return false;
        }

        /// <summary>
        /// the definition tracker's keys
        /// </summary>
        bool Keys_CtrlAlt(Keys key)
        {
            groupboxDefinitionTracker grb = groupboxDefinitionTracker.instance;
            // Without a definition tracker these keys are not consumed.
            if (grb == null) return false;
            switch (key)
            {
                case Keys.Q:
                case Keys.Return:
                case Keys.X:
                    // The tracker's chosen heading is inserted with its ends cleaned and its case
                    // kept.
                    if (grb.cSelected != null) rtx.Word_Insert(classStringLibrary.clean_nonAlpha_Ends(grb.cSelected.strHeading));
                    return true;
                case Keys.D:
                    // Ctrl+Alt+D swaps the tracker's order between alphabetical and reverse.
                    groupboxDefinitionTracker.eOrderStyle = groupboxDefinitionTracker.eOrderStyle == groupboxDefinitionTracker.enuOrderStyle.Alphabetical
                        ? groupboxDefinitionTracker.enuOrderStyle.ReverseAlphabetical
                        : groupboxDefinitionTracker.enuOrderStyle.Alphabetical;
                    return true;
                case Keys.A: grb.Scroll_Up(); return true;
                case Keys.Z: grb.Scroll_Down(); return true;
            }
            return false;
        }

        bool Keys_CtrlShiftAlt(Keys key)
        {
            if (key >= Keys.D0 && key <= Keys.D9)
            {
                // With a selection the digit stores it; without one it deletes that memory cell.
                int intIndex = MemoryCell_Index(key);
                if (intIndex >= 0 && groupboxMemoryRestore.instance != null)
                {
                    if (rtx.SelectionLength > 0) groupboxMemoryRestore.instance.Store(intIndex);
                    else groupboxMemoryRestore.lstMemoryCells[intIndex].Delete();
                }
                return true;
            }
            switch (key)
            {
                // The letters form rows by clause type from word to verse: G F D S A recolour up,
                // B V C X Z down, and T R E W Q select.
                case Keys.G: Highlight_Scroll(enuClause_Types.Word, true); return true;
                case Keys.F: Highlight_Scroll(enuClause_Types.subClause, true); return true;
                case Keys.D: Highlight_Scroll(enuClause_Types.Sentence, true); return true;
                case Keys.S: Highlight_Scroll(enuClause_Types.Paragraph, true); return true;
                case Keys.A: Highlight_Scroll(enuClause_Types.Verse, true); return true;
                case Keys.B: Highlight_Scroll(enuClause_Types.Word, false); return true;
                case Keys.V: Highlight_Scroll(enuClause_Types.subClause, false); return true;
                case Keys.C: Highlight_Scroll(enuClause_Types.Sentence, false); return true;
                case Keys.X: Highlight_Scroll(enuClause_Types.Paragraph, false); return true;
                case Keys.Z: Highlight_Scroll(enuClause_Types.Verse, false); return true;
                case Keys.T: Clause_Select(enuClause_Types.Word); return true;
                case Keys.R: Clause_Select(enuClause_Types.subClause); return true;
                case Keys.E: Clause_Select(enuClause_Types.Sentence); return true;
                case Keys.W: Clause_Select(enuClause_Types.Paragraph); return true;
                case Keys.Q: Clause_Select(enuClause_Types.Verse); return true;
                // Up and down step the grammar's clause type, wrapping round.
                case Keys.Up: ClauseType_Step(true); return true;
                case Keys.Down: ClauseType_Step(false); return true;
                case Keys.Home: Clause_Jump(false); return true;
                case Keys.End: Clause_Jump(true); return true;
                // Return selects the clause of the current type.
                case Keys.Return: Clause_Select(cGrammar.eType); return true;
            }
            return false;
        }

        /// <summary>
        /// cell index of a digit key : 1..9 are the first cells, 0 the last
        /// </summary>
        int MemoryCell_Index(Keys key)
        {
            int intCount = groupboxMemoryRestore.lstMemoryCells.Count;
            // Digits 1 to 9 give cells 0 to 8, and 0 gives the last cell: with 10 cells, D0 gives
            // 9; with 5 cells, D7 gives 6, which is out of range and yields -1.
            int intIndex = key == Keys.D0 ? intCount - 1 : key - Keys.D1;
            return (intIndex >= 0 && intIndex < intCount) ? intIndex : -1;
        }

        void FontStyle_Toggle(FontStyle eStyle)
        {
            if (rtx.ReadOnly) return;
            // SelectionFont is null when the selection holds more than one font; the box's font is
            // used then, so the whole selection takes that font's family and size.
            Font fnt = rtx.SelectionFont;
            if (fnt == null) fnt = rtx.Font;
            // The style bit is flipped on the font found: Bold | Italic toggled by Bold becomes
            // Italic.
            FontStyle eNew = (fnt.Style & eStyle) == eStyle ? fnt.Style & ~eStyle : fnt.Style | eStyle;
            rtx.SelectionFont = new Font(fnt, eNew);
            picUI.NeedsRefreshing = true;
        }

        string Word_OrSelection()
        {
            // The selection when there is one, otherwise the word at the caret.
            return rtx.SelectionLength > 0 ? rtx.SelectedText : WordUnderCursor();
        }

        /// <summary>
        /// The runtime is identified by whether the type Mono.Runtime exists.
        /// </summary>
        static bool bolMono { get { return Type.GetType("Mono.Runtime") != null; } }

        /// <summary>
        /// Ctrl+F, F2 : the next place of the selected text (or word at the caret); Ctrl+H : find and replace it
        /// </summary>
        void FindReplace(bool bolReplace)
        {
            // Replace is called even with an empty string; find needs some text.
            if (panelFindReplace.instance == null) return;
            string strFind = rtx.SelectionLength > 0 ? rtx.SelectedText : WordUnderCursor();
            if (bolReplace) panelFindReplace.instance.Replace(strFind);
            else if (strFind.Length > 0) panelFindReplace.instance.FindNext(strFind);
        }

        /// <summary>
        /// selects the clause of this type at the caret
        /// </summary>
        void Clause_Select(enuClause_Types eType)
        {
            if (cGrammar == null) return;
            // The grammar wrapper supplies the clause of the type at the caret.
            classGrammar_Wrapper.classGrammarClause cClause = cGrammar.cClauseByType(eType);
            if (cClause == null) return;
            if (!cClause.Valid)
            {
                // An invalid clause only switches the grammar's type and selects nothing.
                cGrammar.eType = eType;
                return;
            }
            rtx.Select(cClause.Start, cClause.End - cClause.Start);
        }

        /// <summary>
        /// caret to the start/end of the current clause
        /// </summary>
        void Clause_Jump(bool bolEnd)
        {
            if (cGrammar == null || !cGrammar.Valid) return;
            int intIndex = bolEnd ? cGrammar.End : cGrammar.Start;
            // An out-of-range clause edge leaves the caret, but the view still scrolls to it.
            if (intIndex >= 0 && intIndex <= rtx.TextLength) rtx.Select(intIndex, 0);
            rtx.ScrollToCaret();
        }

        void ClauseType_Step(bool bolUp)
        {
            if (cGrammar == null) return;
            int intType = (int)cGrammar.eType;
            // The selected-text type is not stepped.
            if (cGrammar.eType == enuClause_Types.SelectedText) return;
            intType += bolUp ? 1 : -1;
            // Types wrap within the enum range from Word to Verse: Verse stepped up gives Word,
            // Word stepped down gives Verse.
            if (intType < (int)enuClause_Types.Word) intType = (int)enuClause_Types.Verse;
            if (intType > (int)enuClause_Types.Verse) intType = (int)enuClause_Types.Word;
            cGrammar.eType = (enuClause_Types)intType;
            picUI.NeedsRefreshing = true;
        }
        #endregion

        #region nested types
        /// <summary>
        /// fore/back colour pair of the highlighter
        /// </summary>
        public class classHighlighterColorItem
        {
            /// <summary>
            /// The fore and back colours a highlight rank applies.
            /// </summary>
            public Color clrFore = Color.Black;
            public Color clrBack = Color.White;
            /// <summary>
            /// Shown as "(x)" in the colour box when false.
            /// </summary>
            public bool valid = true;
            public string Text = "";
        }

        /// <summary>
        /// a drawing to do over the text, and its data
        /// </summary>
        public class classDrawGraphicsInfo
        {
            /// <summary>
            /// The drawing and its data; DrawGraphics passes Tag by ref, so a delegate could
            /// replace it.
            /// </summary>
            public DrawGraphicsDelegate Delegate = null;
            public object Tag = null;

            public classDrawGraphicsInfo(DrawGraphicsDelegate Delegate, ref object Tag)
            {
                this.Delegate = Delegate;
                this.Tag = Tag;
            }
        }

        /// <summary>
        /// buttons drawn over the text (image buttons); the clause search waits while the mouse is over one
        /// </summary>
        public enum enuRtx_Buttons
        {
            /// <summary>
            /// Rtx_MouseDown acts only on Grab, Resize and ToggleDraw; a press on Image falls
            /// through to the clause grabber.
            /// </summary>
            Null,
            Image,
            Grab,
            Resize,
            ToggleDraw,
            MS_Window,
            Notes_Window
        }

        /// <summary>
        /// where the image buttons show
        /// </summary>
        public enum enuRtxMouseActionButton_Format
        {
            /// <summary>
            /// DrawGraphics_Images has no case for TopLeft, so it uses the default top-left place
            /// like MouseDown and None.
            /// </summary>
            None,
            MouseDown,
            BottomLeft,
            BottomRight,
            TopLeft,
            TopRight
        }

        /// <summary>
        /// a shrinking, turning circle that draws the eye to a place in the text
        /// </summary>
        public class classAnimation
        {
            /// <summary>
            /// The circle turns by pi/5 radians per draw; the speed drops 1% on each draw, and
            /// since it is static it is shared by all animations until VelocityRadian_Reset
            /// restores it.
            /// </summary>
            const double conVelocityRadian_Default = Math.PI / 5;
            static double dblVelocityRadian = conVelocityRadian_Default;
            /// <summary>
            /// Each animation lasts 1.5 seconds.
            /// </summary>
            const double conDuration_Milliseconds = 1500;

            public int intIndex = 0;
            DateTime dtStart = DateTime.Now;
            double dblRadian = 0;

            public classAnimation(int intIndex)
            {
                this.intIndex = intIndex;
            }

            public static void VelocityRadian_Reset()
            {
                dblVelocityRadian = conVelocityRadian_Default;
            }

            public bool Expired
            {
                // Expired animations are removed in DrawGraphics_List.
                get { return DateTime.Now.Subtract(dtStart).TotalMilliseconds > conDuration_Milliseconds; }
            }

            public void Draw(ref Graphics g, RichTextBox rtx)
            {
                // Progress runs from 0 to 1 over the duration; past 1 nothing is drawn.
                double dblProgress = DateTime.Now.Subtract(dtStart).TotalMilliseconds / conDuration_Milliseconds;
                if (dblProgress > 1) return;
                if (intIndex < 0 || intIndex > rtx.TextLength) return;
                Point pt = rtx.GetPositionFromCharIndex(intIndex);
                // The centre sits half a font height below the top of the marked character.
                pt.Y += rtx.Font.Height / 2;
                // The radius shrinks from 44 pixels to 4: at progress 0.5 it is 24.
                int intRadius = (int)(40 * (1 - dblProgress)) + 4;
                // The angle grows per draw, not per time, so the turning speed depends on how
                // often the editor refreshes.
                dblRadian += dblVelocityRadian;
                dblVelocityRadian *= 0.99;
                using (Pen p = new Pen(Color.OrangeRed, 2f))
                {
                    g.DrawEllipse(p, pt.X - intRadius, pt.Y - intRadius, 2 * intRadius, 2 * intRadius);
                    // A small dot on the circle shows the turning.
                    Point ptDot = new Point(pt.X + (int)(intRadius * Math.Cos(dblRadian)), pt.Y + (int)(intRadius * Math.Sin(dblRadian)));
                    g.FillEllipse(Brushes.OrangeRed, ptDot.X - 3, ptDot.Y - 3, 6, 6);
                }
            }
        }

        /// <summary>
        /// the editor's text box
        /// </summary>
        public class _RichTextBox : RichTextBox
        {
            panelEditor _pnlEditor = null;
            public panelEditor pnlEditor { get { return _pnlEditor; } }

            public _RichTextBox(ref panelEditor pnlEditor)
            {
                // The veneer is only set up here; panelEditor adds it to its own controls.
                _pnlEditor = pnlEditor;
                picVeneer.BackColor = Color.White;
                picVeneer.SizeMode = PictureBoxSizeMode.Normal;
                _cTextGrabber = new classTextGrabber(this);
                TextChanged += _RichTextBox_TextChanged;
                MouseWheel += _RichTextBox_MouseWheel;
            }

            private void _RichTextBox_TextChanged(object sender, EventArgs e)
            {
                // Records the last text change for TextChanged_TimeSpanSinceMostRecent.
                dtTextChanged_MostRecent = DateTime.Now;
            }

            /// <summary>
            /// the selection's length in chars (Mono's text box counts each line break in it twice)
            /// </summary>
            public new int SelectionLength
            {
                // The getter counts SelectedText, the setter passes through; as a new member it is
                // used only through a _RichTextBox reference, while calls through a RichTextBox
                // reference reach the base property.
                get { return SelectedText.Length; }
                set { base.SelectionLength = value; }
            }

            /// <summary>
            /// as in .NET, a negative index has no position (Mono's text box throws)
            /// </summary>
            public new Point GetPositionFromCharIndex(int index)
            {
                // A negative index gives Point.Empty, that is (0, 0).
                return index < 0 ? Point.Empty : base.GetPositionFromCharIndex(index);
            }

            /// <summary>
            /// as in .NET, any point gives the char there, also outside the visible text (Mono's text box answers
            /// only within it) : the char found by the chars' positions
            /// </summary>
            public new int GetCharIndexFromPosition(Point pt)
            {
                // Points inside the client area, or an empty text, use the base method.
                if (ClientRectangle.Contains(pt) || TextLength == 0) return base.GetCharIndexFromPosition(pt);
                // A binary search finds the last character whose top is at or above the point;
                // then the index steps left along that line while characters lie right of the
                // point.
                int intLo = 0, intHi = TextLength - 1;
                while (intLo < intHi)
                {
                    // The upper middle (+1) makes the range shrink on every pass: with intLo = 4
                    // and intHi = 5 the middle is 5, so the loop cannot repeat the same range.
                    int intMid = (intLo + intHi + 1) / 2;
                    if (GetPositionFromCharIndex(intMid).Y <= pt.Y) intLo = intMid; else intHi = intMid - 1;
                }
                int intLineY = GetPositionFromCharIndex(intLo).Y;
                int intIndex = intLo;
                while (intIndex > 0 && GetPositionFromCharIndex(intIndex - 1).Y == intLineY && GetPositionFromCharIndex(intIndex).X > pt.X) intIndex--;
                return intIndex;
            }

            /// <summary>
            /// Mono gives the wheel to the focused text box : over the UI strip or the word map it is theirs
            /// </summary>
            protected override void WndProc(ref System.Windows.Forms.Message m)
            {
                // The Windows mouse wheel message.
                const int WM_MOUSEWHEEL = 0x020A;
                if (m.Msg == WM_MOUSEWHEEL && pnlEditor != null)
                {
                    foreach (Control ctl in new Control[] { pnlEditor.picUI, pnlEditor.vScrBarWordMap })
                    {
                        // A wheel over the visible UI strip or word map goes to that control, with
                        // the point in its own coordinates.
                        Point pt = ctl.PointToClient(MousePosition);
                        if (!ctl.Visible || !ctl.ClientRectangle.Contains(pt)) continue;
                        // The wheel delta is the high word of WParam read as a signed 16-bit
                        // value: 0xFF880000 gives -120.
                        MouseEventArgs e = new MouseEventArgs(MouseButtons.None, 0, pt.X, pt.Y, (short)((long)m.WParam >> 16));
                        if (ctl == pnlEditor.picUI) pnlEditor.picUI.pictureboxEditor_UI_MouseWheel(ctl, e);
                        else pnlEditor.vScrBarWordMap.vScrBar_MouseWheel(ctl, e);
                        // A forwarded wheel is not passed on, so the text does not scroll too.
                        return;
                    }
                }
                base.WndProc(ref m);
            }

            #region veneer
            /// <summary>
            /// picture over the text (pop-up editor, word column)
            /// </summary>
            public PictureBox picVeneer = new PictureBox();

            /// <summary>
            /// the picture the veneer shows
            /// </summary>
            public Bitmap bmpVeneer = null;

            /// <summary>
            /// Converts through screen coordinates when both windows exist; otherwise by the
            /// difference of their locations in the parent.
            /// </summary>
            public Point ptConvert_PicVeneerToRtx(Point pt)
            {
                if (picVeneer.IsHandleCreated && IsHandleCreated)
                    return PointToClient(picVeneer.PointToScreen(pt));
                return new Point(pt.X + picVeneer.Left - Left, pt.Y + picVeneer.Top - Top);
            }

            public void Graphics_Refresh()
            {
                // Lets code that holds only the text box refresh the editor's overlays.
                if (pnlEditor != null) pnlEditor.Graphics_Refresh();
            }

            string _strPopUp_HighlightWord = "";
            /// <summary>
            /// the word the pop-up marks
            /// </summary>
            public string PopUp_HighlightWord
            {
                get { return _strPopUp_HighlightWord; }
                // Null is stored as "", so DrawGraphics_List can trim it without a check.
                set { _strPopUp_HighlightWord = value == null ? "" : value; }
            }

            public List<classAnimation> lstAnimations = new List<classAnimation>();

            /// <summary>
            /// an animation that marks this place of the text
            /// </summary>
            public void Animations_Add(int intIndex)
            {
                // A new animation redraws at once.
                lstAnimations.Add(new classAnimation(intIndex));
                Graphics_Refresh();
            }

            /// <summary>
            /// the words a sequential multi-word search looked up
            /// </summary>
            public List<groupboxDefinitionPortsList.classSequentialSearchItem> lstSequentialSearch_DrawGraphics = new List<groupboxDefinitionPortsList.classSequentialSearchItem>();

            /// <summary>
            /// buttons drawn over the text (image buttons)
            /// </summary>
            public classSweepAndPrune cSP = new classSweepAndPrune();

            classSweepAndPrune.classElement _cSPEleUnderMouse = null;
            public classSweepAndPrune.classElement cSPEleUnderMouse
            {
                get { return _cSPEleUnderMouse; }
                set
                {
                    // An unchanged element does no work; a new one changes the cursor and redraws
                    // the button highlight.
                    if (_cSPEleUnderMouse == value) return;
                    _cSPEleUnderMouse = value;
                    Cursor = _cSPEleUnderMouse != null ? Cursors.Hand : Cursors.IBeam;
                    Graphics_Refresh();
                }
            }
            #endregion

            #region state
            /// <summary>
            /// Raised while code loads text, so the editor's TextChanged handler returns early.
            /// </summary>
            public bool bolTextChange_Ignore = false;
            /// <summary>
            /// Set by user edits, cleared by Note_Load and Note_Save.
            /// </summary>
            public bool TextHasChangedSinceLoad = false;
            /// <summary>
            /// Raised by rtxZoomFactor after it changes the zoom.
            /// </summary>
            public EventHandler ZoomFactor_Changed = null;
            public classNotesInfo vScrBarWordMap_NotePreview = null;

            /// <summary>
            /// rescheduled whenever the caret moves (set by whoever wants to hear of it)
            /// </summary>
            public classEventController.classEventTicket cEventTicket_RtxSelectionStart_Changed = null;

            /// <summary>
            /// Time of the last text change.
            /// </summary>
            DateTime dtTextChanged_MostRecent = DateTime.Now;
            public TimeSpan TextChanged_TimeSpanSinceMostRecent()
            {
                return DateTime.Now.Subtract(dtTextChanged_MostRecent);
            }

            /// <summary>
            /// gives the focus back to the text after a word was taken from the dictionaries
            /// </summary>
            public void rtxRefocus_Because_WFT()
            {
                // Focus returns to the text and the caret is scrolled into view.
                Focus();
                ScrollToCaret();
            }

            classTextGrabber _cTextGrabber = null;
            public classTextGrabber cTextGrabber { get { return _cTextGrabber; } }

            /// <summary>
            /// drag the outlined clause to another place (when the toolbar's grab toggle is on)
            /// </summary>
            public class classTextGrabber
            {
                /// <summary>
                /// The text box it moves text in.
                /// </summary>
                _RichTextBox rtx = null;
                /// <summary>
                /// Outline of the current clause, set by GrabInfo.
                /// </summary>
                List<Point> lstPoints = new List<Point>();
                /// <summary>
                /// The clause captured on mouse-down; -1 until then.
                /// </summary>
                int intStart = -1;
                int intLength = 0;
                bool bolActive = false;

                public classTextGrabber(_RichTextBox rtx)
                {
                    this.rtx = rtx;
                }

                /// <summary>
                /// the clause is being dragged
                /// </summary>
                public bool Active { get { return bolActive; } }

                /// <summary>
                /// outline of the current clause
                /// </summary>
                public void GrabInfo(List<Point> lstPoints)
                {
                    // The points are copied, so later changes to the caller's list do not move the
                    // outline.
                    this.lstPoints = new List<Point>(lstPoints);
                }

                bool PointIsInside(Point pt)
                {
                    // Fewer than three points enclose no area, so no press is inside.
                    if (lstPoints.Count < 3) return false;
                    using (GraphicsPath gp = new GraphicsPath())
                    {
                        gp.AddPolygon(lstPoints.ToArray());
                        return gp.IsVisible(pt);
                    }
                }

                public void MouseDown(Point pt)
                {
                    // A press starts a drag only with the grab toggle on, a valid clause, the
                    // point inside the outline and a non-empty clause.
                    bolActive = false;
                    panelEditor pnl = rtx.pnlEditor;
                    if (pnl == null || !pnl.Toggle_GrabButton || pnl.cGrammar == null || !pnl.cGrammar.Valid) return;
                    if (!PointIsInside(pt)) return;
                    intStart = pnl.cGrammar.Start;
                    intLength = pnl.cGrammar.End - pnl.cGrammar.Start;
                    bolActive = intLength > 0;
                }

                public void MouseUp(Point pt)
                {
                    if (!bolActive) return;
                    bolActive = false;
                    rtx.Cursor = Cursors.IBeam;
                    int intDrop = rtx.GetCharIndexFromPosition(pt);
                    // Dropping inside the clause itself changes nothing.
                    if (intDrop >= intStart && intDrop <= intStart + intLength) return;
                    rtx.Text_Move(intStart, intLength, intDrop);
                }
            }

            /// <summary>
            /// moves text to another index
            /// </summary>
            public void Text_Move(int intStart, int intLength, int intDrop)
            {
                // A range outside the text, or an empty one, is ignored.
                if (intStart < 0 || intLength <= 0 || intStart + intLength > TextLength) return;
                if (intDrop >= intStart && intDrop <= intStart + intLength) return;
                string strMove = Text.Substring(intStart, intLength);
                Select(intStart, intLength);
                SelectedText = "";
                // A drop after the removed text moves left by its length. Example: in "abc def
                // ghi", moving "abc " (0, length 4) to 8 removes it, drops at 4 and gives "def abc
                // ghi".
                if (intDrop > intStart) intDrop -= intLength;
                // A drop past the end goes to the end.
                if (intDrop > TextLength) intDrop = TextLength;
                Select(intDrop, 0);
                SelectedText = strMove;
                // The moved text ends up selected.
                Select(intDrop, strMove.Length);
            }
            #endregion

            #region text
            /// <summary>
            /// index of the last strFind that starts before intIndex, -1 if none
            /// </summary>
            public int IndexOfPrev(string strFind, int intIndex)
            {
                // A non-positive index or an empty search string gives -1; indices past the end
                // are clamped, and the comparison is ordinal.
                if (intIndex <= 0 || strFind.Length == 0) return -1;
                if (intIndex > TextLength) intIndex = TextLength;
                return Text.LastIndexOf(strFind, intIndex - 1, StringComparison.Ordinal);
            }

            /// <summary>
            /// start of the keep-text (the first line that begins with "-"), -1 if none
            /// </summary>
            public int KeepTextIndex
            {
                get
                {
                    string strText = Text;
                    // Text that starts with "-" is all keep-text.
                    if (strText.StartsWith("-")) return 0;
                    // The index returned is that of the line break before the "-" line, so the
                    // text above it excludes the break: "a\nb\n-c" gives 3 and "a\nb".
                    return strText.IndexOf("\n-");
                }
            }

            /// <summary>
            /// the text above the keep-text (in the Polish table : the loaded entry's lines)
            /// </summary>
            public string Text_AboveKeepText
            {
                get { return KeepTextIndex >= 0 ? Text.Substring(0, KeepTextIndex) : Text; }
            }

            public enuWUC_Delete_CharTypes WUC_Delete_CharType_Get(char chr)
            {
                // Spaces and tabs, letters and digits, and everything else are the three character
                // kinds.
                if (chr == ' ' || chr == '\t') return enuWUC_Delete_CharTypes.Space;
                if (char.IsLetterOrDigit(chr)) return enuWUC_Delete_CharTypes.LetterOrNumeral;
                return enuWUC_Delete_CharTypes.Other;
            }

            /// <summary>
            /// inserts a word at the caret, with a space on each side where needed
            /// </summary>
            public void Word_Insert(string strWord)
            {
                Word_Insert(strWord, "");
            }

            public void Word_Insert(string strWord, string strLeftSpace)
            {
                // A read-only box, null or empty word inserts nothing.
                if (ReadOnly || strWord == null || strWord.Length == 0) return;
                int intIndex = SelectionStart;
                string strText = Text;
                string strLeft = strLeftSpace;
                // Spaces are added only next to word characters: with the caret between "the" and
                // "cat" in "thecat", inserting "big" gives "the big cat".
                if (strLeft.Length == 0 && intIndex > 0 && CharValid(strText[intIndex - 1])) strLeft = " ";
                // A space goes right of the word only when a word character follows.
                string strRight = (intIndex < strText.Length && CharValid(strText[intIndex])) ? " " : "";
                SelectedText = strLeft + strWord + strRight;
            }

            /// <summary>
            /// puts strWord in place of the selection or the word at the caret
            /// </summary>
            public void Word_Replace(string strWord)
            {
                if (ReadOnly || strWord == null) return;
                // Without a selection, the word at the caret is selected and replaced; when no
                // word is there, strWord is inserted at the caret.
                if (SelectionLength == 0)
                {
                    int intStart, intEnd;
                    if (pnlEditor != null && pnlEditor.Word_Bounds(SelectionStart, out intStart, out intEnd))
                        Select(intStart, intEnd - intStart);
                }
                int intSelect = SelectionStart;
                SelectedText = strWord;
                // The caret ends after the new word.
                Select(intSelect + strWord.Length, 0);
            }
            #endregion

            #region images
            /// <summary>
            /// true if intIndex lies inside an image tag
            /// </summary>
            public bool IndexIsInsideImageInfo(int intIndex)
            {
                string strText = Text;
                if (intIndex < 0 || intIndex >= strText.Length) return false;
                // The backward search bound lets a tag that starts exactly at intIndex be found.
                int intTagStart = strText.LastIndexOf(classImageEntry.strTag_Start, Math.Min(intIndex + classImageEntry.strTag_Start.Length - 1, strText.Length - 1), StringComparison.Ordinal);
                if (intTagStart < 0) return false;
                int intTagEnd = strText.IndexOf(classImageEntry.strTag_End, intTagStart, StringComparison.Ordinal);
                // Inside when the index is before the end of the closing marker.
                return intTagEnd >= 0 && intIndex < intTagEnd + classImageEntry.strTag_End.Length;
            }

            public bool CursorIsInsideImageData()
            {
                return IndexIsInsideImageInfo(SelectionStart);
            }

            /// <summary>
            /// the text without its image tags
            /// </summary>
            public static string TextWithoutImages(string strText)
            {
                // Null gives "".
                if (strText == null) return "";
                int intStart = strText.IndexOf(classImageEntry.strTag_Start, StringComparison.Ordinal);
                while (intStart >= 0)
                {
                    int intEnd = strText.IndexOf(classImageEntry.strTag_End, intStart, StringComparison.Ordinal);
                    // A start marker without an end marker stops the removal, and the rest is
                    // kept.
                    if (intEnd < 0) break;
                    strText = strText.Remove(intStart, intEnd + classImageEntry.strTag_End.Length - intStart);
                    // The search resumes at the same index, since the text after it moved left.
                    intStart = strText.IndexOf(classImageEntry.strTag_Start, intStart, StringComparison.Ordinal);
                }
                return strText;
            }

            /// <summary>
            /// a picture in the text : its tag "(*+-]" + file name + "[-+*)" stands where it shows
            /// </summary>
            public class classImageEntry
            {
                public const string strTag_Start = "(*+-]";
                public const string strTag_End = "[-+*)";
                /// <summary>
                /// Wider pictures are scaled down to 320 pixels with the same proportions: 640 x
                /// 480 shows as 320 x 240.
                /// </summary>
                const int conWidth_Max = 320;

                /// <summary>
                /// One bitmap per file name for all editors; failed loads are cached as null too,
                /// so a file that appears later under that name is not read again in this run.
                /// </summary>
                static Dictionary<string, Bitmap> dicBitmaps = new Dictionary<string, Bitmap>();

                public string strFilename = "";
                public int intIndexStart = 0;
                public int intIndexStop = 0;

                public Bitmap bmp = null;
                /// <summary>
                /// The size shown in the text, changed by resizing.
                /// </summary>
                public Size size = new Size();
                public bool ToggleDraw = true;
                /// <summary>
                /// part of the picture's width shown
                /// </summary>
                public float fltFocus = 1f;
                /// <summary>
                /// centre of the part of the picture shown
                /// </summary>
                public PointF ptfFocus = new PointF();
                /// <summary>
                /// Set when the picture is drawn.
                /// </summary>
                public Rectangle recSource = new Rectangle();
                public Rectangle recDest = new Rectangle();

                public classSweepAndPrune.classElement cSPButton_Image = new classSweepAndPrune.classElement();
                public classSweepAndPrune.classElement cSPButton_Grab = new classSweepAndPrune.classElement();
                public classSweepAndPrune.classElement cSPButton_Resize = new classSweepAndPrune.classElement();
                public classSweepAndPrune.classElement cSPButton_ToggleDraw = new classSweepAndPrune.classElement();
                /// <summary>
                /// the buttons, the picture itself last
                /// </summary>
                public List<classSweepAndPrune.classElement> lstSPButtons = new List<classSweepAndPrune.classElement>();

                public classImageEntry(string strFilename, int intIndexStart, int intIndexStop)
                {
                    this.strFilename = strFilename;
                    this.intIndexStart = intIndexStart;
                    this.intIndexStop = intIndexStop;
                    bmp = Bitmap_Get(strFilename);
                    if (bmp != null)
                    {
                        size = bmp.Size;
                        // Scaled height is computed in float and truncated.
                        if (size.Width > conWidth_Max) size = new Size(conWidth_Max, (int)((float)bmp.Height * conWidth_Max / bmp.Width));
                        // The centre of the picture.
                        ptfFocus = new PointF(bmp.Width / 2f, bmp.Height / 2f);
                    }
                    cSPButton_Grab.obj = enuRtx_Buttons.Grab;
                    cSPButton_Resize.obj = enuRtx_Buttons.Resize;
                    cSPButton_ToggleDraw.obj = enuRtx_Buttons.ToggleDraw;
                    cSPButton_Image.obj = enuRtx_Buttons.Image;
                    lstSPButtons.Add(cSPButton_Grab);
                    lstSPButtons.Add(cSPButton_Resize);
                    lstSPButtons.Add(cSPButton_ToggleDraw);
                    lstSPButtons.Add(cSPButton_Image);
                    // Every element points back to this entry, so a hit test on any button finds
                    // its picture.
                    foreach (classSweepAndPrune.classElement cEle in lstSPButtons) cEle.tag = this;
                }

                static Bitmap Bitmap_Get(string strFilename)
                {
                    Bitmap bmp;
                    // Cached file names, including failed ones, return at once.
                    if (dicBitmaps.TryGetValue(strFilename, out bmp)) return bmp;
                    bmp = null;
                    try
                    {
                        if (File.Exists(strFilename))
                        {
                            // Copying the file's bitmap and disposing the original releases the
                            // file, which GDI+ keeps open while a bitmap made from it lives.
                            using (Bitmap bmpFile = new Bitmap(strFilename))
                                bmp = new Bitmap(bmpFile);
                        }
                    }
                    catch (Exception)
                    {
                        bmp = null;
                    }
                    dicBitmaps[strFilename] = bmp;
                    return bmp;
                }

                /// <summary>
                /// the tag text of a picture file
                /// </summary>
                public static string Tag_Make(string strFilename)
                {
                    // The start marker, the file name, then the end marker.
                    return strTag_Start + strFilename + strTag_End;
                }

                /// <summary>
                /// the tag of this picture in the text, with its first index and the index after it
                /// </summary>
                public string Tag_InRtx(ref int intStart, ref int intStop)
                {
                    // Reports the entry's stored indices and rebuilds the tag text from its file
                    // name.
                    intStart = intIndexStart;
                    intStop = intIndexStop;
                    return Tag_Make(strFilename);
                }

                /// <summary>
                /// the pictures whose tags lie (partly) between the two indices; entries already in the list are kept
                /// </summary>
                public static void ImagesFromRtx(ref List<classImageEntry> lst, ref RichTextBox rtx, int fromIndex, int toIndex)
                {
                    string strText = rtx.Text;
                    // A negative start becomes 0, and an end before the start, or past the text,
                    // becomes the text's end.
                    if (fromIndex < 0) fromIndex = 0;
                    if (toIndex < fromIndex) toIndex = strText.Length;
                    if (toIndex > strText.Length) toIndex = strText.Length;
                    List<classImageEntry> lstNew = new List<classImageEntry>();

                    int intSearch = fromIndex;
                    // A tag that starts before fromIndex but reaches into the range is found by
                    // looking back for the start marker.
                    int intBefore = strText.Length > 0 ? strText.LastIndexOf(strTag_Start, Math.Min(fromIndex + strTag_Start.Length - 1, strText.Length - 1), StringComparison.Ordinal) : -1;
                    if (intBefore >= 0) intSearch = intBefore;
                    int intTagStart = intSearch < strText.Length ? strText.IndexOf(strTag_Start, intSearch, StringComparison.Ordinal) : -1;
                    while (intTagStart >= 0 && intTagStart <= toIndex)
                    {
                        int intTagEnd = strText.IndexOf(strTag_End, intTagStart + strTag_Start.Length, StringComparison.Ordinal);
                        if (intTagEnd < 0) break;
                        int intStop = intTagEnd + strTag_End.Length;
                        // Tags that end before fromIndex are skipped.
                        if (intStop >= fromIndex)
                        {
                            string strFilename = strText.Substring(intTagStart + strTag_Start.Length, intTagEnd - intTagStart - strTag_Start.Length);
                            // Entries are reused by file name, so size and ToggleDraw survive; the
                            // indices are updated to where the tag is now.
                            classImageEntry cEntry = lst.Find(c => c.strFilename == strFilename);
                            if (cEntry == null) cEntry = new classImageEntry(strFilename, intTagStart, intStop);
                            cEntry.intIndexStart = intTagStart;
                            cEntry.intIndexStop = intStop;
                            // Pictures whose file could not be loaded are dropped.
                            if (cEntry.bmp != null) lstNew.Add(cEntry);
                        }
                        intTagStart = intStop < strText.Length ? strText.IndexOf(strTag_Start, intStop, StringComparison.Ordinal) : -1;
                    }
                    // The caller's list is replaced in place, so it holds only pictures in range.
                    lst.Clear();
                    lst.AddRange(lstNew);
                }
            }
            #endregion

            #region moving by keys and wheel
            /// <summary>
            /// the wheel over the text (or forwarded by the on-screen keyboard) : what it does depends on the
            /// editor's click action, else it scrolls
            /// </summary>
            public void _MouseWheel(object sender, MouseEventArgs e)
            {
                bool bolUp = e.Delta > 0;
                // The editor's click action takes the wheel first; otherwise it scrolls.
                if (MouseWheel_Action(bolUp)) return;
                // One notch of 120 with three lines per notch scrolls three lines; at least one
                // line scrolls.
                int intLines = (int)Math.Round(Math.Abs(e.Delta) / 120f * SystemInformation.MouseWheelScrollLines);
                if (intLines < 1) intLines = 1;
                int intMin, intValue, intMax;
                GetVerticalScrollBarInfo(this, out intMin, out intValue, out intMax);
                // Lines become pixels by the base font height: three lines at a 15-pixel font
                // scroll 45 pixels.
                SetVerticalScrollBarValue(this, intValue + (bolUp ? -1 : 1) * intLines * Font.Height);
            }

            /// <summary>
            /// the wheel over the text box itself : the click action, if any (the box scrolls by itself)
            /// </summary>
            void _RichTextBox_MouseWheel(object sender, MouseEventArgs e)
            {
                // The return value is not used: the box scrolls by itself either way.
                MouseWheel_Action(e.Delta > 0);
            }

            /// <summary>
            /// what the wheel does for the editor's click action; false when it should just scroll
            /// </summary>
            bool MouseWheel_Action(bool bolUp)
            {
                enuMouseClickAction eAction = pnlEditor != null ? pnlEditor.eMouseClickAction : enuMouseClickAction.Idle;
                switch (eAction)
                {
                    // The wheel up removes a leading space and down adds one.
                    case enuMouseClickAction.MoveLine_LeftRight:
                        if (bolUp) LeadingSpaceChars_Remove(); else LeadingSpaceChars_Add();
                        return true;
                    case enuMouseClickAction.MoveCursor_UpDown:
                        if (bolUp) Cursor_MoveUp(); else Cursor_MoveDown();
                        return true;
                    case enuMouseClickAction.MoveLine_UpDown:
                        if (bolUp) WordUnderCursor_MoveUp(); else WordUnderCursor_MoveDown();
                        return true;
                    case enuMouseClickAction.MoveWord_LeftRight:
                        if (bolUp) WordUnderCursor_MoveLeft(); else WordUnderCursor_MoveRight();
                        return true;
                    case enuMouseClickAction.ScrollHighlightClause:
                        // Recolours the clause of the grammar's current type.
                        if (pnlEditor != null && pnlEditor.cGrammar != null) pnlEditor.Highlight_Scroll(pnlEditor.cGrammar.eType, bolUp);
                        return true;
                }
                return false;
            }

            /// <summary>
            /// lines of the selection (or the caret's line) : first char of the first line and end of the last
            /// </summary>
            void Lines_Selected(out int intStart, out int intEnd)
            {
                string strText = Text;
                int intSelStart = SelectionStart;
                int intSelEnd = SelectionStart + SelectionLength;
                // The start is the character after the last line break before the selection.
                intStart = intSelStart > 0 ? strText.LastIndexOf('\n', intSelStart - 1) + 1 : 0;
                // A selection ending just after a line break does not take in the next line:
                // selecting "ab\n" in "ab\ncd" covers only "ab".
                if (SelectionLength > 0 && intSelEnd > intStart && strText[intSelEnd - 1] == '\n') intSelEnd--;
                intEnd = strText.IndexOf('\n', intSelEnd);
                if (intEnd < 0) intEnd = strText.Length;
            }

            /// <summary>
            /// one more leading space on each selected line
            /// </summary>
            public void LeadingSpaceChars_Add()
            {
                LeadingSpaceChars_Change(true);
            }

            /// <summary>
            /// one leading space less on each selected line
            /// </summary>
            public void LeadingSpaceChars_Remove()
            {
                LeadingSpaceChars_Change(false);
            }

            void LeadingSpaceChars_Change(bool bolAdd)
            {
                if (ReadOnly) return;
                int intStart, intEnd;
                Lines_Selected(out intStart, out intEnd);
                int intCaret = SelectionStart;
                int intCaretLength = SelectionLength;
                // The selected lines are rewritten as one string and put back as one replacement.
                string strLines = Text.Substring(intStart, intEnd - intStart);
                string[] arrLines = strLines.Split('\n');
                int intCaretShift = 0;
                for (int i = 0; i < arrLines.Length; i++)
                {
                    // Removing takes one space only from lines that start with a space; other
                    // lines stay.
                    if (bolAdd) arrLines[i] = " " + arrLines[i];
                    else if (arrLines[i].StartsWith(" ")) arrLines[i] = arrLines[i].Substring(1);
                    else continue;
                    // The caret moves only with the first line's change.
                    if (i == 0) intCaretShift = bolAdd ? 1 : -1;
                }
                string strNew = string.Join("\n", arrLines);
                // No change, no replacement, so no undo step is added.
                if (strNew == strLines) return;
                Select(intStart, intEnd - intStart);
                SelectedText = strNew;
                // A selection gets the whole changed block selected; a caret moves with the first
                // line but not before its start. Example: caret at 5 on the first line, adding a
                // space gives 6.
                if (intCaretLength > 0) Select(intStart, strNew.Length);
                else Select(Math.Max(intStart, intCaret + intCaretShift), 0);
            }

            /// <summary>
            /// selects the previous/next occurrence of the word at the caret, as a whole word of the same case
            /// </summary>
            public void WordHighlightScroll_Exact(bool bolUp)
            {
                WordHighlightScroll(bolUp, true);
            }

            /// <summary>
            /// selects the previous/next text that holds the word at the caret, in any case
            /// </summary>
            public void WordHighlightScroll_NotExact(bool bolUp)
            {
                WordHighlightScroll(bolUp, false);
            }

            void WordHighlightScroll(bool bolUp, bool bolExact)
            {
                if (pnlEditor == null) return;
                // The selection, or the word at the caret.
                string strWord = SelectionLength > 0 ? SelectedText : pnlEditor.WordUnderCursor();
                if (strWord.Length == 0) return;
                // Exact mode keeps case; the other mode upper-cases both sides.
                string strText = bolExact ? Text : Text.ToUpper();
                string strFind = bolExact ? strWord : strWord.ToUpper();
                int intCaret = SelectionStart;
                int intFound = -1;
                // The search starts one character from the caret, in the chosen direction.
                int intFrom = bolUp ? intCaret - 1 : intCaret + 1;
                // Two passes: the second starts at the far end, so the search wraps round once.
                for (int intPass = 0; intPass < 2 && intFound < 0; intPass++)
                {
                    int intIndex = bolUp
                        ? (intFrom >= 0 ? strText.LastIndexOf(strFind, Math.Min(intFrom, strText.Length - 1), StringComparison.Ordinal) : -1)
                        : (intFrom <= strText.Length ? strText.IndexOf(strFind, intFrom, StringComparison.Ordinal) : -1);
                    while (intIndex >= 0)
                    {
                        // Whole-word matching, by CharValid, applies only in exact mode.
                        bool bolWhole = !bolExact
                            || ((intIndex == 0 || !CharValid(strText[intIndex - 1]))
                                && (intIndex + strFind.Length >= strText.Length || !CharValid(strText[intIndex + strFind.Length])));
                        // On the wrap pass the search can come back to the caret's own occurrence,
                        // which is skipped.
                        if (bolWhole && intIndex != intCaret)
                        {
                            intFound = intIndex;
                            break;
                        }
                        intIndex = bolUp
                            ? (intIndex > 0 ? strText.LastIndexOf(strFind, intIndex - 1, StringComparison.Ordinal) : -1)
                            : strText.IndexOf(strFind, intIndex + 1, StringComparison.Ordinal);
                    }
                    intFrom = bolUp ? strText.Length - 1 : 0;      // wrap around
                }
                if (intFound < 0) return;
                // The match is selected and scrolled into view.
                Select(intFound, strFind.Length);
                ScrollToCaret();
            }

            /// <summary>
            /// caret one line up, at about the same x
            /// </summary>
            public void Cursor_MoveUp()
            {
                Cursor_MoveLine(-1);
            }

            public void Cursor_MoveDown()
            {
                Cursor_MoveLine(1);
            }

            void Cursor_MoveLine(int intStep)
            {
                // No line before the first or after the last: nothing moves.
                int intLine = GetLineFromCharIndex(SelectionStart) + intStep;
                if (intLine < 0 || intLine >= Lines.Length) return;
                int intX = GetPositionFromCharIndex(SelectionStart).X;
                int intLineStart = GetFirstCharIndexFromLine(intLine);
                if (intLineStart < 0) return;
                // A line ends before the next line's first character, or at the text's end for the
                // last line.
                int intLineEnd = intLine + 1 < Lines.Length ? GetFirstCharIndexFromLine(intLine + 1) - 1 : TextLength;
                int intIndex = intLineStart;
                while (intIndex < intLineEnd && GetPositionFromCharIndex(intIndex + 1).X <= intX && GetLineFromCharIndex(intIndex + 1) == intLine) intIndex++;
                Select(intIndex, 0);
                ScrollToCaret();
            }

            /// <summary>
            /// swaps the word at the caret with the word before it
            /// </summary>
            public void WordUnderCursor_MoveLeft()
            {
                WordUnderCursor_Swap(false);
            }

            /// <summary>
            /// swaps the word at the caret with the word after it
            /// </summary>
            public void WordUnderCursor_MoveRight()
            {
                WordUnderCursor_Swap(true);
            }

            void WordUnderCursor_Swap(bool bolRight)
            {
                // Needs a writable box and a word at the caret.
                if (ReadOnly || pnlEditor == null) return;
                string strText = Text;
                int intStart, intEnd;
                if (!pnlEditor.Word_Bounds(SelectionStart, out intStart, out intEnd)) return;
                int intOtherStart, intOtherEnd;
                if (bolRight)
                {
                    int i = intEnd;
                    while (i < strText.Length && !CharValid(strText[i]) && strText[i] != '\n') i++;
                    if (i >= strText.Length || strText[i] == '\n') return;
                    if (!pnlEditor.Word_Bounds(i, out intOtherStart, out intOtherEnd)) return;
                }
                else
                {
                    int i = intStart - 1;
                    while (i >= 0 && !CharValid(strText[i]) && strText[i] != '\n') i--;
                    if (i < 0 || strText[i] == '\n') return;
                    if (!pnlEditor.Word_Bounds(i, out intOtherStart, out intOtherEnd)) return;
                }
                // The two words are ordered by position, and the text between them is kept.
                // Example: "red, blue" with the caret in "red", moving right, gives "blue, red"
                // with the caret at 6, the start of "red".
                int intFirstStart = Math.Min(intStart, intOtherStart);
                int intFirstEnd = intFirstStart == intStart ? intEnd : intOtherEnd;
                int intSecondStart = Math.Max(intStart, intOtherStart);
                int intSecondEnd = intSecondStart == intStart ? intEnd : intOtherEnd;
                string strFirst = strText.Substring(intFirstStart, intFirstEnd - intFirstStart);
                string strBetween = strText.Substring(intFirstEnd, intSecondStart - intFirstEnd);
                string strSecond = strText.Substring(intSecondStart, intSecondEnd - intSecondStart);
                Select(intFirstStart, intSecondEnd - intFirstStart);
                SelectedText = strSecond + strBetween + strFirst;
                // The caret follows the moved word.
                int intCaret = bolRight ? intFirstStart + strSecond.Length + strBetween.Length : intFirstStart;
                Select(intCaret, 0);
            }

            /// <summary>
            /// swaps the caret's line with the line above
            /// </summary>
            public void WordUnderCursor_MoveUp()
            {
                Line_Swap(false);
            }

            /// <summary>
            /// swaps the caret's line with the line below
            /// </summary>
            public void WordUnderCursor_MoveDown()
            {
                Line_Swap(true);
            }

            void Line_Swap(bool bolDown)
            {
                if (ReadOnly) return;
                string strText = Text;
                int intCaret = SelectionStart;
                // The caret's line runs from after the previous line break to the next one.
                int intStart = intCaret > 0 ? strText.LastIndexOf('\n', intCaret - 1) + 1 : 0;
                int intEnd = strText.IndexOf('\n', intCaret);
                if (intEnd < 0) intEnd = strText.Length;
                int intOtherStart, intOtherEnd;
                if (bolDown)
                {
                    // The last line cannot move down, and the first cannot move up.
                    if (intEnd >= strText.Length) return;
                    intOtherStart = intEnd + 1;
                    intOtherEnd = strText.IndexOf('\n', intOtherStart);
                    if (intOtherEnd < 0) intOtherEnd = strText.Length;
                }
                else
                {
                    if (intStart == 0) return;
                    intOtherEnd = intStart - 1;
                    intOtherStart = intOtherEnd > 0 ? strText.LastIndexOf('\n', intOtherEnd - 1) + 1 : 0;
                }
                string strLine = strText.Substring(intStart, intEnd - intStart);
                string strOther = strText.Substring(intOtherStart, intOtherEnd - intOtherStart);
                int intBlockStart = Math.Min(intStart, intOtherStart);
                int intBlockEnd = Math.Max(intEnd, intOtherEnd);
                Select(intBlockStart, intBlockEnd - intBlockStart);
                // The two lines swap inside one replacement, joined by one line break.
                SelectedText = bolDown ? strOther + "\n" + strLine : strLine + "\n" + strOther;
                int intNewLineStart = bolDown ? intBlockStart + strOther.Length + 1 : intBlockStart;
                // The caret keeps its column: in "a\nbc" with the caret at 3, moving up gives
                // "bc\na" with the caret at 1.
                Select(intNewLineStart + (intCaret - intStart), 0);
            }
            #endregion

            #region scrolling
            /// <summary>
            /// Reflection reads the text box's private "vscroll" field; when it is not found, this
            /// is null and both helpers use character positions instead.
            /// </summary>
            static FieldInfo fiVScroll = typeof(TextBoxBase).GetField("vscroll", BindingFlags.NonPublic | BindingFlags.Instance);

            /// <summary>
            /// vertical scroll range and position of the text box, in pixels
            /// </summary>
            public static void GetVerticalScrollBarInfo(RichTextBox rtx, out int intMin, out int intValue, out int intMax)
            {
                ScrollBar vsb = fiVScroll != null ? fiVScroll.GetValue(rtx) as ScrollBar : null;
                if (vsb != null)
                {
                    intMin = vsb.Minimum;
                    intValue = vsb.Value;
                    // The highest value scrolling can reach is Maximum - LargeChange + 1: 1000 and
                    // 200 give 801.
                    intMax = Math.Max(vsb.Minimum, vsb.Maximum - vsb.LargeChange + 1);
                    return;
                }
                // Without the scroll bar, the position is how far the first character is above the
                // top, and the range runs to the last character's top.
                Point ptFirst = rtx.GetPositionFromCharIndex(0);
                Point ptLast = rtx.GetPositionFromCharIndex(Math.Max(0, rtx.TextLength - 1));
                intMin = 0;
                intValue = -ptFirst.Y;
                intMax = Math.Max(0, ptLast.Y - ptFirst.Y);
            }

            /// <summary>
            /// scrolls the text box to this position (pixels from the top of the text)
            /// </summary>
            public static void SetVerticalScrollBarValue(RichTextBox rtx, int intValue)
            {
                ScrollBar vsb = fiVScroll != null ? fiVScroll.GetValue(rtx) as ScrollBar : null;
                if (vsb != null)
                {
                    int intMax = Math.Max(vsb.Minimum, vsb.Maximum - vsb.LargeChange + 1);
                    // The value is clamped to the reachable range.
                    vsb.Value = Math.Max(vsb.Minimum, Math.Min(intValue, intMax));
                    return;
                }
                // Without the scroll bar, the caret goes to the character at the bottom of the
                // wanted view and is scrolled into view, then the old selection returns; these
                // calls go through the RichTextBox type and reach the base methods, not
                // _RichTextBox's versions.
                int intSelStart = rtx.SelectionStart;
                int intSelLength = rtx.SelectionLength;
                Point ptFirst = rtx.GetPositionFromCharIndex(0);
                int intIndex = rtx.GetCharIndexFromPosition(new Point(1, ptFirst.Y + intValue + rtx.Height - 1));
                rtx.Select(intIndex, 0);
                rtx.ScrollToCaret();
                rtx.Select(intSelStart, intSelLength);
            }
            #endregion
        }

        /// <summary>
        /// the editor's toolbar : IxnoBex buttons in an SPContainer
        /// </summary>
        public class classToolBar : IxnoBex.SPContainer
        {
            /// <summary>
            /// Button order: arrText, arrToggle and lstButtons are indexed by these values, so all
            /// of them must change together; _num is the count, 32.
            /// </summary>
            public enum enuToolBar_Buttons
            {
                Undo,
                Redo,
                Save,
                Bold,
                Italic,
                Underline,
                StrikeOut,
                AlignLeft,
                AlignCenter,
                AlignRight,
                Ruler,
                TrashBin,
                ZoomOut,
                ZoomIn,
                EncapText,
                WordColumn,
                FindReplace,
                CopyCutter,
                Highlighter,
                PanelFlash,
                DeleteWord,
                AltSpellingsList,
                LeadSpace_Add,
                WordsNeverSearchedList,
                Grab,
                Debug,
                PolishTable_Toggled,
                PolishTable_New,
                PolishTable_Reload,
                LeadSpace_Remove,
                PolishTable_Save,
                PolishTable_Backup,
                _num
            }

            /// <summary>
            /// One label per button, in enum order.
            /// </summary>
            static string[] arrText = new string[]
            {
                "Undo", "Redo", "Save", "B", "I", "U", "S", "<=", "==", "=>", "Ruler", "Trash", "Zm-", "Zm+",
                "Encap", "Col", "Find", "CopyCut", "Hilite", "Flash", "DelWrd", "AltSpl", "Lead+", "NvrSrch", "Grab",
                "Debug", "Polish", "New", "Reload", "Lead-", "PSave", "Backup"
            };

            /// <summary>
            /// Whether each button, in enum order, can be toggled.
            /// </summary>
            static bool[] arrToggle = new bool[]
            {
                false, false, false, false, false, false, false, false, false, false, true, false, false, false,
                true, true, false, true, false, true, false, true, false, true, true,
                true, true, false, false, false, true, false
            };

            /// <summary>
            /// One small font for every toolbar's buttons.
            /// </summary>
            public static Font fntButtons = new Font("arial", 7f);

            public List<IxnoBex.Button> lstButtons = new List<IxnoBex.Button>();
            public IxnoBex.Button btnCopyCutter_Toggle = null;
            public IxnoBex.Button btnEncapText_Toggle = null;
            public IxnoBex.Button btnPolishTable_Toggled = null;
            public IxnoBex.Button btnPolishTable_Save = null;
            public IxnoBex.Button btnPolishTable_Backup = null;
            public IxnoBex.Button btnDebug_Toggle = null;
            public IxnoBex.Button btnRuler_Toggle = null;
            public IxnoBex.Button btnWordColumn_Toggle = null;
            public IxnoBex.Button btnPanelFlash_Toggle = null;
            public IxnoBex.Button btnAltSpellingsList_Toggle = null;
            public IxnoBex.Button btnWordsNeverSearchedList_Toggle = null;
            public IxnoBex.Button btnGrab_Toggle = null;

            panelEditor pnlEditor = null;

            /// <summary>
            /// The container's name comes from the editor's unique Name.
            /// </summary>
            public classToolBar(ref panelEditor pnlEditor)
                : base(pnlEditor.Name + "_ToolBar")
            {
                this.pnlEditor = pnlEditor;
                BackColor = Color.DimGray;
                ToolTip_Enabled = false;
                Height = 16;

                IxnoBex.SPContainer cParent = this;
                // One button per enum value; Tag holds the value so the handlers know the button.
                for (int i = 0; i < (int)enuToolBar_Buttons._num; i++)
                {
                    enuToolBar_Buttons eButton = (enuToolBar_Buttons)i;
                    IxnoBex.Button btn = new IxnoBex.Button(ref cParent);
                    btn.Font = fntButtons;
                    btn.Text = arrText[i];
                    btn.AutoSize = true;
                    btn.CanBeToggled = arrToggle[i];
                    btn.Tag = eButton;
                    btn.BackColor_Dull = Color.LightGray;
                    btn.ForeColor_Dull = Color.Black;
                    btn.BackColor_Highlight = Color.Yellow;
                    btn.ForeColor_Highlight = Color.Black;
                    btn.DrawBorder = true;
                    btn.MouseClick = btn_MouseClick;
                    btn.eventHandler_ToggleChanged = btn_ToggleChanged;
                    lstButtons.Add(btn);
                }
                btnRuler_Toggle = lstButtons[(int)enuToolBar_Buttons.Ruler];
                btnEncapText_Toggle = lstButtons[(int)enuToolBar_Buttons.EncapText];
                btnWordColumn_Toggle = lstButtons[(int)enuToolBar_Buttons.WordColumn];
                btnCopyCutter_Toggle = lstButtons[(int)enuToolBar_Buttons.CopyCutter];
                btnPanelFlash_Toggle = lstButtons[(int)enuToolBar_Buttons.PanelFlash];
                btnAltSpellingsList_Toggle = lstButtons[(int)enuToolBar_Buttons.AltSpellingsList];
                btnWordsNeverSearchedList_Toggle = lstButtons[(int)enuToolBar_Buttons.WordsNeverSearchedList];
                btnGrab_Toggle = lstButtons[(int)enuToolBar_Buttons.Grab];
                btnDebug_Toggle = lstButtons[(int)enuToolBar_Buttons.Debug];
                btnPolishTable_Toggled = lstButtons[(int)enuToolBar_Buttons.PolishTable_Toggled];
                btnPolishTable_Save = lstButtons[(int)enuToolBar_Buttons.PolishTable_Save];
                btnPolishTable_Backup = lstButtons[(int)enuToolBar_Buttons.PolishTable_Backup];

                // the Polish table's own buttons show only in its editor
                for (int i = (int)enuToolBar_Buttons.PolishTable_New; i <= (int)enuToolBar_Buttons.PolishTable_Backup; i++)
                    if (i != (int)enuToolBar_Buttons.LeadSpace_Remove) lstButtons[i].Visible = false;
                // The loop above hides New, Reload, PolishTable_Save and Backup but leaves
                // LeadSpace_Remove, which sits among them in the enum; the debug button shows only
                // when the form's Debug setting is on when the toolbar is built.
                btnDebug_Toggle.Visible = formWordinator.Debug;

                // Ends the initial build, so the container can draw.
                Building_Complete();
            }

            /// <summary>
            /// true while a click of the user toggles a button
            /// </summary>
            public bool bolClicking = false;

            void btn_MouseClick(object sender, MouseEventArgs e)
            {
                IxnoBex.Button btn = (IxnoBex.Button)sender;
                enuToolBar_Buttons eButton = (enuToolBar_Buttons)btn.Tag;
                // the Polish table's save button is lit while there is something to save : a click saves
                if (btn.CanBeToggled && eButton != enuToolBar_Buttons.PolishTable_Save)
                {
                    // The flag is up only during the user's toggle, so ToolBar_ToggleChanged can
                    // tell clicks from code.
                    bolClicking = true;
                    btn.Toggled = !btn.Toggled;
                    bolClicking = false;
                }
                else pnlEditor.ToolBar_Click(eButton);
                // Focus returns to the text after each click.
                if (pnlEditor.rtx != null && !pnlEditor.rtx.IsDisposed) pnlEditor.rtx.Focus();
            }

            void btn_ToggleChanged(object sender, EventArgs e)
            {
                IxnoBex.Button btn = (IxnoBex.Button)sender;
                // Only buttons that can be toggled report changes.
                if (btn.CanBeToggled) pnlEditor.ToolBar_ToggleChanged((enuToolBar_Buttons)btn.Tag, btn.Toggled);
            }

            /// <summary>
            /// lays the visible buttons out in rows across the toolbar and redraws it
            /// </summary>
            public void Buttons_Draw()
            {
                // The building state is kept, so a call made inside an outer build does not finish
                // it.
                bool bolBuilding = BuildingInProgress;
                Building_Start();
                int intX = 0;
                int intY = 0;
                int intRowHeight = 0;
                for (int i = 0; i < lstButtons.Count; i++)
                {
                    IxnoBex.Button btn = lstButtons[i];
                    if (!btn.Visible) continue;
                    // A button that does not fit starts a new row, unless it is first in its row:
                    // in a 100-pixel toolbar with 40-pixel buttons, the third starts row two.
                    if (intX > 0 && intX + btn.Width > Width)
                    {
                        intX = 0;
                        intY += intRowHeight;
                        intRowHeight = 0;
                    }
                    btn.Location = new Point(intX, intY);
                    intX += btn.Width;
                    if (btn.Height > intRowHeight) intRowHeight = btn.Height;
                }
                int intHeight = intY + intRowHeight;
                // The toolbar keeps a height of at least 4 pixels, even with no visible buttons.
                if (intHeight < 4) intHeight = 4;
                if (Height != intHeight) Height = intHeight;
                NeedsToBeRedrawn = true;
                // The build is finished only when this call started it.
                if (!bolBuilding) Building_Complete();
            }
        }

        /// <summary>
        /// the ruler over the text : a slide ruler whose tabs are the tab stops of the selection
        /// </summary>
        public class classRuler : IxnoBex.SPContainer
        {
            panelEditor pnlEditor = null;
            IxnoBex.SlideRuler sldRuler = null;
            /// <summary>
            /// Six tabs of 48 pixels.
            /// </summary>
            const int conTabs = 6;
            const int conTabWidth = 48;

            public classRuler(ref panelEditor pnlEditor)
                : base(pnlEditor.Name + "_Ruler")
            {
                this.pnlEditor = pnlEditor;
                ToolTip_Enabled = false;
                Height = 14;
                BackColor = Color.White;

                IxnoBex.SPContainer cParent = this;
                sldRuler = new IxnoBex.SlideRuler(ref cParent);
                sldRuler.Location = new Point(0, 0);
                // The ruler starts at least 10 pixels wide, since the container may have no width
                // yet.
                sldRuler.Size = new Size(Math.Max(Width, 10), Height);
                sldRuler.BackColor = Color.WhiteSmoke;
                for (int i = 0; i < conTabs; i++)
                {
                    IxnoBex.SlideRuler.Tab tab = new IxnoBex.SlideRuler.Tab(ref sldRuler);
                    tab.Width = conTabWidth;
                }
                sldRuler.TabsChanged = sldRuler_TabsChanged;
                SizeChanged += ClassRuler_SizeChanged;
                Building_Complete();
            }

            private void ClassRuler_SizeChanged(object sender, EventArgs e)
            {
                // The ruler follows the container's width once it is over 10 pixels.
                if (Width > 10) sldRuler.Size = new Size(Width, Height);
            }

            void sldRuler_TabsChanged(object sender, EventArgs e)
            {
                if (pnlEditor == null || pnlEditor.rtx == null) return;
                try
                {
                    // The tabs' x positions become the tab stops of the text's selection;
                    // exceptions from setting them are ignored.
                    pnlEditor.rtx.SelectionTabs = sldRuler.lstTabs.Select(t => t.X).ToArray();
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion
    }
}
