/*
 * Shows dictionary entries in a read-only RichTextBox under a strip of back, forward and
 * alternate-spelling buttons, a heading box and a label. Result lists arrive through Reset, which
 * restarts the history, or through Jump, which extends it. Both filter the list with Results_Valid
 * and hand it to Queue_Add, which drops any forward history, appends one queue item and calls
 * Queue_Show. Queue_Show refills the heading box and calls ShowDefinition for the item's chosen
 * heading; ShowDefinition resolves the entry to a file, loads it as plain text or RTF, then loads
 * alternate spellings, marks searched words and rewrites the label. Static fields are shared by
 * every port: the port last under the mouse, the port whose heading search is running, and whether
 * a multi-word search found anything.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using StringLibrary;

namespace Wordinator
{
    /// <summary>
    /// Shows dictionary entries: a button strip (back, forward, alternate spellings, the list of headings found, the dictionary)
    /// over a RichTextBox holding the entry.
    /// Left click on a word of the entry looks it up in the same dictionary (Ctrl+click inserts it into the editor,
    /// Shift+click replaces the editor's word with it); back and forward walk through the entries shown.
    /// </summary>
    public class panelDefinitionPort : Panel
    {
        #region statics
        /// <summary>
        /// height of a definition port (kept in formSave_DefPorts.txt)
        /// </summary>
        public static int Height_Default = 50;
        /// <summary>
        /// Set by rtx_MouseEnter, rtx_MouseMove and the panel's own MouseEnter; nothing in this
        /// class clears it, so it keeps the last port the mouse entered even after the mouse has
        /// left every port.
        /// </summary>
        public static panelDefinitionPort pnlDefPort_UnderMouse = null;
        /// <summary>
        /// the port whose heading search is running (chain of a sequential multi-word search)
        /// </summary>
        public static panelDefinitionPort pnlDefPort_Caller = null;

        /// <summary>
        /// Two-state flag type for eMultiWordSearchResult; Reset(list) sets Found, and
        /// cmbHeadings_SearchText sets Found_None when the first visible port starts a search.
        /// </summary>
        public enum enuSearchResult { Found_None, Found };
        /// <summary>
        /// Found when a port of the running multi-word search got results
        /// </summary>
        public static enuSearchResult eMultiWordSearchResult = enuSearchResult.Found_None;

        /// <summary>
        /// icon of a mouse-click action on a white background
        /// </summary>
        public static Bitmap MouseClickImage(enuMouseClickAction eMouseClickAction)
        {
            // White is the default background, so the icon's frame and letter are drawn on white.
            return MouseClickImage(eMouseClickAction, Color.White);
        }

        /// <summary>
        /// icon of a mouse-click action: a letter in a frame (I insert, R replace, A word analyzer, D definition) on clrBackground
        /// </summary>
        public static Bitmap MouseClickImage(enuMouseClickAction eMouseClickAction, Color clrBackground)
        {
            // The frame is drawn at (1,1) with width and height 13; since DrawRectangle covers
            // width + 1 pixels, the outline runs from pixel 1 to pixel 14 and stays inside the
            // 16-pixel image.
            const int intSize = 16;
            Bitmap bmp = new Bitmap(intSize, intSize);
            // Any action not listed in the switch keeps the letter empty, so the bitmap is only
            // cleared to the background colour and carries no frame or letter.
            string strLetter = "";
            Color clrAction = Color.Black;
            switch (eMouseClickAction)
            {
                case enuMouseClickAction.InsertWord:
                    strLetter = "I";
                    clrAction = Color.Green;
                    break;
                case enuMouseClickAction.ReplaceWord:
                    strLetter = "R";
                    clrAction = Color.Red;
                    break;
                case enuMouseClickAction.SearchWordAnalyzer:
                    strLetter = "A";
                    clrAction = Color.Purple;
                    break;
                case enuMouseClickAction.DisplayDefinition:
                    strLetter = "D";
                    clrAction = Color.Blue;
                    break;
            }
            // The Graphics is disposed here, but the bitmap itself is returned undisposed, so
            // disposing it falls to the caller.
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(clrBackground);
                if (strLetter.Length > 0)
                {
                    using (Pen pen = new Pen(clrAction))
                        g.DrawRectangle(pen, 1, 1, intSize - 3, intSize - 3);
                    using (Font fnt = new Font("Arial", 8, FontStyle.Bold))
                    using (Brush br = new SolidBrush(clrAction))
                    {
                        // Centring both ways inside the full 16 x 16 rectangle puts the letter in
                        // the middle of the frame whatever its width.
                        StringFormat sf = new StringFormat();
                        sf.Alignment = sf.LineAlignment = StringAlignment.Center;
                        g.DrawString(strLetter, fnt, br, new RectangleF(0, 0, intSize, intSize), sf);
                    }
                }
            }
            return bmp;
        }
        #endregion

        #region controls
        /// <summary>
        /// The strip that holds the buttons, the heading box and the label; Init docks it at the
        /// top and pnlButtons_Place positions its children whenever its size changes.
        /// </summary>
        public Panel pnlButtons = new Panel();
        /// <summary>
        /// Its text is what cmbHeadings_SearchText looks up and what SequentialSearch_WordHighlight
        /// reads back from every port, so it holds the port's search word as well as the chosen
        /// heading.
        /// </summary>
        public ComboBox cmbHeadings = new ComboBox();
        public RichTextBox rtx = new RichTextBox();
        Button btnBack = new Button();
        Button btnForward = new Button();
        Button btnAltSpelling = new Button();
        Label lblHeading = new Label();
        #endregion

        #region constructors
        /// <summary>
        /// A port built this way has no entry and no dictionary; it stays empty until cDictionary
        /// is set or results are passed to Reset or Jump.
        /// </summary>
        public panelDefinitionPort()
        {
            Init();
        }

        /// <summary>
        /// The ref argument is only read. The result becomes the entry shown and supplies the
        /// port's dictionary, but its file is not loaded here, because ShowDefinition is not
        /// called; only the label is written.
        /// </summary>
        public panelDefinitionPort(ref classSearchResult cSearchResult)
        {
            Init();
            _cSearchResult = cSearchResult;
            if (cSearchResult != null) _cDictionary = cSearchResult.cDictionary;
            Heading_Set();
        }

        /// <summary>
        /// Builds the child controls and wires their events; both constructors call it before
        /// anything else, so every control exists before a result or dictionary is stored.
        /// </summary>
        void Init()
        {
            // Height_Default is read only here, so changing it affects only ports created
            // afterwards.
            Height = Height_Default;
            BorderStyle = BorderStyle.FixedSingle;

            // Read-only is the browsing state: EditRtf switches it off for editing, and
            // rtx_MouseUp ignores clicks on words while it is off.
            rtx.ReadOnly = true;
            rtx.BackColor = Color.White;
            rtx.BorderStyle = BorderStyle.None;
            // Link detection is off, so text that looks like a web address gets no link formatting
            // and is clicked like any other word.
            rtx.DetectUrls = false;
            rtx.Dock = DockStyle.Fill;
            // The text box carries its port in Tag, so code that holds only the text box can reach
            // the port.
            rtx.Tag = this;
            rtx.MouseUp += rtx_MouseUp;
            rtx.MouseMove += rtx_MouseMove;
            rtx.MouseEnter += rtx_MouseEnter;
            rtx.MouseLeave += rtx_MouseLeave;

            pnlButtons.Dock = DockStyle.Top;
            // With a 24-pixel strip the buttons are 20 pixels high and sit at y = 2
            // (pnlButtons_Place), leaving a 2-pixel margin above and below them.
            pnlButtons.Height = 24;
            pnlButtons.BackColor = Color.Blue;
            pnlButtons.SizeChanged += pnlButtons_SizeChanged;

            btnBack.Text = "<";
            btnForward.Text = ">";
            btnAltSpelling.Text = "alt";
            foreach (Button btn in new Button[] { btnBack, btnForward, btnAltSpelling })
            {
                btn.FlatStyle = FlatStyle.Flat;
                btn.BackColor = Color.LightGray;
                btn.ForeColor = Color.Black;
                // The button height is taken from the strip's height at this moment, so later
                // changes of the strip's height do not resize the buttons.
                btn.Size = new Size(24, pnlButtons.Height - 4);
                pnlButtons.Controls.Add(btn);
            }
            btnBack.Click += btnBack_Click;
            btnForward.Click += btnForward_Click;
            btnAltSpelling.Click += btnAltSpelling_Click;
            // The alternate-spelling button starts hidden; AltSpellings_Load shows it only when
            // the loaded entry has alternate spellings.
            btnAltSpelling.Hide();

            // DropDown style lets the user type a word as well as pick a heading; Return in the
            // box then runs cmbHeadings_SearchText through cmbHeadings_KeyDown.
            cmbHeadings.DropDownStyle = ComboBoxStyle.DropDown;
            cmbHeadings.SelectedIndexChanged += cmbHeadings_SelectedIndexChanged;
            cmbHeadings.KeyDown += cmbHeadings_KeyDown;
            // Hiding or showing the heading box changes where the label must start, so the strip
            // is laid out again on each visibility change.
            cmbHeadings.VisibleChanged += (s, e) => pnlButtons_Place();
            pnlButtons.Controls.Add(cmbHeadings);

            lblHeading.AutoSize = true;
            lblHeading.ForeColor = Color.White;
            pnlButtons.Controls.Add(lblHeading);

            Controls.Add(rtx);
            Controls.Add(pnlButtons);
            // The text box is kept at the front of the z-order, so the top-docked strip is laid
            // out first and the fill-docked text box takes only the space left below it.
            rtx.BringToFront();

            // The panel's own MouseEnter uses the text box's handler, so entering the button strip
            // also makes this port the one under the mouse.
            MouseEnter += rtx_MouseEnter;
            // The dictionary and the entry can change while the port is hidden, so the label is
            // rewritten each time the port becomes visible.
            VisibleChanged += (s, e) => { if (Visible) Heading_Set(); };
            // With an empty history and Queue_Index 0, Buttons_Enable leaves both back and forward
            // disabled.
            pnlButtons_Place();
            Buttons_Enable();
        }
        #endregion

        #region properties
        private classDictionary _cDictionary = null;
        /// <summary>
        /// Setting the dictionary rewrites the label but does not reload the entry; ShowDefinition
        /// also replaces the backing field directly when it shows an entry from another dictionary.
        /// </summary>
        public classDictionary cDictionary
        {
            get { return _cDictionary; }
            set
            {
                _cDictionary = value;
                Heading_Set();
            }
        }

        private classSearchResult _cSearchResult = null;
        /// <summary>
        /// the entry shown
        /// </summary>
        public classSearchResult cSearchResult
        {
            // Read-only from outside; it is set by the constructor and by each ShowDefinition
            // call, and Heading_Set and Copy read it.
            get { return _cSearchResult; }
        }

        /// <summary>
        /// history of the results shown (back / forward)
        /// </summary>
        public List<classQueueItem> lstQueue = new List<classQueueItem>();
        /// <summary>
        /// Index of the queue item shown; it is -1 between Reset(list) clearing the history and
        /// Queue_Add, and 0 with an empty history after Reset().
        /// </summary>
        public int Queue_Index { get; set; } = 0;

        /// <summary>
        /// One step of the back/forward history: the whole result list of a search plus the heading
        /// chosen in it, so going back returns to the same heading and not to the first one.
        /// </summary>
        public class classQueueItem
        {
            public List<classSearchResult> lstSearchResults = new List<classSearchResult>();
            /// <summary>
            /// the heading chosen in this item's list
            /// </summary>
            public int intSelected = 0;
            public classQueueItem(List<classSearchResult> lstSearchResults)
            {
                // A null list leaves the empty default in place, so Queue_Show can count the
                // results without a null check.
                if (lstSearchResults != null) this.lstSearchResults = lstSearchResults;
            }
        }

        /// <summary>
        /// true: showing an entry brings the port (and its tab page) to the front
        /// </summary>
        public bool Bar_PopUpAtLoadWord { get; set; } = true;

        /// <summary>
        /// Write-only colour hooks for the strip: the back colour goes to the strip panel, the fore
        /// colour to the label only.
        /// </summary>
        public Color Heading_BackColor
        {
            set { pnlButtons.BackColor = value; }
        }
        public Color Heading_ForeColor
        {
            set { lblHeading.ForeColor = value; }
        }

        /// <summary>
        /// Its setter marks the searched words at once; because ShowDefinition marks them again
        /// after each load, the type and the words can be set before or after an entry is shown.
        /// </summary>
        private enuSearchType _eSearchType = enuSearchType.Heading;
        /// <summary>
        /// type of the search that found the entries; content searches highlight the searched words in the entry
        /// </summary>
        public enuSearchType eSearchType
        {
            get { return _eSearchType; }
            set
            {
                _eSearchType = value;
                SearchWords_Highlight();
            }
        }
        /// <summary>
        /// Kept with its own setter so a new word list is marked in the entry at once.
        /// </summary>
        private List<string> _lstSearchWords = new List<string>();
        public List<string> lstSearchWords
        {
            get { return _lstSearchWords; }
            set
            {
                // A null list is stored as an empty one, so SearchWords_Highlight never meets null
                // through this setter.
                _lstSearchWords = value ?? new List<string>();
                SearchWords_Highlight();
            }
        }

        /// <summary>
        /// the neighbours in the definition ports list (circular); null when the port is not in it
        /// </summary>
        public panelDefinitionPort Previous
        {
            get
            {
                // Both neighbours are read from the ports list's visible ports; a port that is not
                // in that list has no neighbours.
                List<panelDefinitionPort> lst = groupboxDefinitionPortsList._lstDefPorts_Visible;
                int intIndex = lst.IndexOf(this);
                if (intIndex < 0) return null;
                // Adding lst.Count keeps the left operand non-negative, because C#'s % keeps the
                // sign of the dividend: with three ports and this one at index 0, (0 - 1 + 3) % 3
                // = 2, the last port.
                return lst[(intIndex - 1 + lst.Count) % lst.Count];
            }
        }
        public panelDefinitionPort Next
        {
            get
            {
                List<panelDefinitionPort> lst = groupboxDefinitionPortsList._lstDefPorts_Visible;
                int intIndex = lst.IndexOf(this);
                if (intIndex < 0) return null;
                // The last port wraps to the first: with three ports and this one at index 2, (2 +
                // 1) % 3 = 0.
                return lst[(intIndex + 1) % lst.Count];
            }
        }

        /// <summary>
        /// The last zoom accepted by ZoomFactor_New.
        /// </summary>
        private float fltZoomFactor = 1;
        public float ZoomFactor_New
        {
            set
            {
                // RichTextBox accepts zoom factors only strictly between 1/64 and 64, so values
                // outside that range are dropped before they are stored.
                if (value <= 0.015625f || value >= 64f) return;
                fltZoomFactor = value;
                // The box is set to 1 and then to the new factor; any exception from the text box
                // is swallowed, and fltZoomFactor keeps the new value even then.
                try
                {
                    rtx.ZoomFactor = 1;
                    rtx.ZoomFactor = fltZoomFactor;
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// the word of the entry under the mouse (string); null when none
        /// </summary>
        public object cWordUnderMouse = null;

        /// <summary>
        /// The result list of the queue item shown (the same list object, not a copy); its indices
        /// match the items of the heading box, which the selection handler relies on.
        /// </summary>
        List<classSearchResult> lstResults = new List<classSearchResult>();
        /// <summary>
        /// Full path of the entry file loaded last, or "" when the load failed; EditRtf refuses to
        /// edit and AltSpellings_Load reads nothing while it is empty.
        /// </summary>
        string strFileName_Shown = "";
        /// <summary>
        /// Raised while code refills the heading box, so the SelectedIndexChanged that the refill
        /// fires does not load an entry on its own.
        /// </summary>
        bool bolHeadingsFilling = false;
        #endregion

        #region showing entries
        /// <summary>
        /// forgets the history and the list of headings (the entry stays on view)
        /// </summary>
        public void Reset()
        {
            // The text box keeps its contents; only the history and the heading box are emptied,
            // and with Queue_Index 0 and no items both buttons become disabled.
            lstQueue.Clear();
            Queue_Index = 0;
            lstResults = new List<classSearchResult>();
            bolHeadingsFilling = true;
            cmbHeadings.Items.Clear();
            cmbHeadings.Text = "";
            bolHeadingsFilling = false;
            Buttons_Enable();
        }

        /// <summary>
        /// new results: history restarts with them, the first is shown
        /// </summary>
        public void Reset(List<classSearchResult> lstSearchResults)
        {
            lstQueue.Clear();
            // With the history just cleared, -1 makes Queue_Add's trim test (0 < 0) fail, and the
            // new item becomes index 0.
            Queue_Index = -1;
            List<classSearchResult> lst = Results_Valid(lstSearchResults);
            // Only the port recorded as the caller of the running heading search reports a hit,
            // and only for a non-empty list; the flag is not set back to Found_None here.
            if (this == pnlDefPort_Caller && lst.Count > 0) eMultiWordSearchResult = enuSearchResult.Found;
            // Unlike Jump, an empty list still becomes a queue item, so the port clears its text
            // box instead of keeping the previous entry.
            Queue_Add(lst);
        }

        /// <summary>
        /// goes to these results, keeping the history (back returns)
        /// </summary>
        public void Jump(List<classSearchResult> lstSearchResults)
        {
            List<classSearchResult> lst = Results_Valid(lstSearchResults);
            // An empty list changes nothing, so the entry and the history stay as they were.
            if (lst.Count == 0) return;
            Queue_Add(lst);
        }

        /// <summary>
        /// Returns a new list with the results that have a non-blank strFileName; null results are
        /// dropped, the input list is not changed, and null input gives an empty list.
        /// </summary>
        static List<classSearchResult> Results_Valid(List<classSearchResult> lstSearchResults)
        {
            List<classSearchResult> lst = new List<classSearchResult>();
            if (lstSearchResults != null)
                lst.AddRange(lstSearchResults.FindAll(c => c != null && c.strFileName != null && c.strFileName.Trim().Length > 0));
            return lst;
        }

        void Queue_Add(List<classSearchResult> lst)
        {
            // Forward history is dropped before the new item is added: with four items and
            // Queue_Index 1, RemoveRange(2, 2) removes items 2 and 3, the new item becomes index
            // 2, and the forward button is disabled.
            if (Queue_Index + 1 < lstQueue.Count)
                lstQueue.RemoveRange(Queue_Index + 1, lstQueue.Count - Queue_Index - 1);
            lstQueue.Add(new classQueueItem(lst));
            Queue_Index = lstQueue.Count - 1;
            Queue_Show();
        }

        void Queue_Show()
        {
            // An index outside the history leaves the port as it is.
            if (Queue_Index < 0 || Queue_Index >= lstQueue.Count) return;
            classQueueItem cItem = lstQueue[Queue_Index];
            lstResults = cItem.lstSearchResults;

            // Setting SelectedIndex below fires SelectedIndexChanged; the flag makes that handler
            // return, so the entry is loaded once, by ShowDefinition further down, and not twice.
            bolHeadingsFilling = true;
            cmbHeadings.Items.Clear();
            for (int i = 0; i < lstResults.Count; i++)
                cmbHeadings.Items.Add(lstResults[i].Heading.Trim());
            // A stored choice outside the current list falls back to the first heading.
            if (cItem.intSelected < 0 || cItem.intSelected >= lstResults.Count) cItem.intSelected = 0;
            if (lstResults.Count > 0) cmbHeadings.SelectedIndex = cItem.intSelected;
            else cmbHeadings.Text = "";
            bolHeadingsFilling = false;

            // An item without results clears the text box instead of showing a stale entry.
            if (lstResults.Count > 0) ShowDefinition(lstResults[cItem.intSelected]);
            else rtx.Clear();
            Buttons_Enable();
        }

        /// <summary>
        /// loads the entry into the RichTextBox; its strFileName is an entry name (8 characters) or a full path with extension
        /// </summary>
        public void ShowDefinition(classSearchResult cResult)
        {
            // A null result is ignored and the entry on view stays.
            if (cResult == null) return;
            _cSearchResult = cResult;
            // The port and the result share one dictionary: a result without a dictionary takes
            // the port's, otherwise the port takes the result's, without rewriting the label until
            // Heading_Set at the end.
            if (cResult.cDictionary == null) cResult.cDictionary = cDictionary;
            else _cDictionary = cResult.cDictionary;      // the port's dictionary is the one of the entry shown
            classDictionary cResultDictionary = cResult.cDictionary;

            string strPath = (cResult.strFileName ?? "").Trim();
            // A value with no directory part is an entry name:
            // classFileContent.getFileNameAndDirectory builds the path from the dictionary's
            // source directory, and the name of its eFileExtension value is appended as extension.
            if (Path.GetFileName(strPath) == strPath && cResultDictionary != null)      // an entry name, not a path
                strPath = classFileContent.getFileNameAndDirectory(cResultDictionary.strSourceDirectory, strPath) + "." + cResultDictionary.eFileExtension.ToString();

            try
            {
                // The extension is compared with ".txt" case-insensitively, so ".TXT" loads as
                // plain text, and any other extension, or none, is loaded as RTF.
                if (string.Compare(Path.GetExtension(strPath), "." + enuFileExtensions.txt.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
                    rtx.LoadFile(strPath, RichTextBoxStreamType.PlainText);
                else
                    rtx.LoadFile(strPath, RichTextBoxStreamType.RichText);
                // Recorded only after a successful load, so strFileName_Shown always names the
                // file the text box shows.
                strFileName_Shown = strPath;
            }
            catch (Exception)
            {
                // A missing or unreadable file shows a one-line message with the path and clears
                // strFileName_Shown, which keeps EditRtf and the alternate spellings from using
                // that path.
                rtx.Clear();
                rtx.Text = "entry not found : " + strPath;
                strFileName_Shown = "";
            }

            // Order matters: the alternate spellings need strFileName_Shown from the load, the
            // marking needs the loaded text, and the label needs the new _cSearchResult.
            AltSpellings_Load(cResultDictionary, strPath);
            SearchWords_Highlight();
            Heading_Set();

            if (Bar_PopUpAtLoadWord)
            {
                // Climbs the parents to the first tab page holding the port and brings that page
                // to the front; the loop ends at the first one found.
                for (Control ctl = Parent; ctl != null; ctl = ctl.Parent)
                {
                    if (ctl is classTabPageManager.ck_TabPage)
                    {
                        ((classTabPageManager.ck_TabPage)ctl).BringToFront();
                        break;
                    }
                }
            }
        }

        List<string> lstAltSpellings = new List<string>();
        /// <summary>
        /// Reads the heading part of the entry through classFileContent, by the file name without
        /// extension, and shows the button only when spellings were found.
        /// </summary>
        void AltSpellings_Load(classDictionary cResultDictionary, string strPath)
        {
            lstAltSpellings.Clear();
            // Nothing is read for a failed load or a port without a dictionary, so the button is
            // hidden in both cases.
            if (cResultDictionary != null && strFileName_Shown.Length > 0)
            {
                classFileContent cFileContent = new classFileContent(cResultDictionary.strSourceDirectory, Path.GetFileNameWithoutExtension(strPath), classFileContent.enuComponentsRequested.Heading);
                lstAltSpellings.AddRange(cFileContent.lstAltSpellings);
            }
            btnAltSpelling.Visible = lstAltSpellings.Count > 0;
            pnlButtons_Place();
        }

        /// <summary>
        /// Hiding the button moves the heading box left, so the strip is laid out again.
        /// </summary>
        public void btnAltSpelling_Hide()
        {
            btnAltSpelling.Hide();
            pnlButtons_Place();
        }

        /// <summary>
        /// marks the searched words in the entry when the entry was found by its content
        /// </summary>
        void SearchWords_Highlight()
        {
            // Heading-only searches leave the entry unmarked; the searched words were in the
            // heading, not the text.
            if (eSearchType != enuSearchType.Content && eSearchType != enuSearchType.Both_Heading_And_Content) return;
            if (lstSearchWords == null || lstSearchWords.Count == 0 || rtx.TextLength == 0) return;

            // A lower-cased copy of the text is searched, and its indices are used directly on the
            // text box.
            string strText = rtx.Text.ToLower();
            int intFirst = -1;
            for (int i = 0; i < lstSearchWords.Count; i++)
            {
                string strWord = lstSearchWords[i].Trim().ToLower();
                if (strWord.Length == 0) continue;
                int intIndex = strText.IndexOf(strWord);
                while (intIndex >= 0)
                {
                    int intEnd = intIndex + strWord.Length;
                    // Only whole words are marked: searching "art" in "party art." skips index 1,
                    // which follows the letter 'p', and marks index 6, which follows a space and
                    // is followed by '.'.
                    bool bolWholeWord = (intIndex == 0 || !char.IsLetterOrDigit(strText[intIndex - 1]))
                                        && (intEnd >= strText.Length || !char.IsLetterOrDigit(strText[intEnd]));
                    if (bolWholeWord)
                    {
                        rtx.Select(intIndex, strWord.Length);
                        rtx.SelectionColor = Color.Red;
                        // A failure to set the back colour is ignored, so the red fore colour
                        // alone marks the word then.
                        try { rtx.SelectionBackColor = Color.Yellow; } catch (Exception) { }
                        // The words are scanned one after another and a later word may stand
                        // earlier in the text, so the smallest marked index is kept across all
                        // words.
                        if (intFirst < 0 || intIndex < intFirst) intFirst = intIndex;
                    }
                    // The next search starts after the end of the match, so overlapping matches
                    // are not found: "aa" in "aaa" is found at 0 only.
                    intIndex = strText.IndexOf(strWord, intEnd);
                }
            }
            // The caret is collapsed at the first mark and scrolled into view; with nothing
            // marked, the selection from the last mark (if any) is left as it was.
            if (intFirst >= 0)
            {
                rtx.Select(intFirst, 0);
                rtx.ScrollToCaret();
            }
        }

        /// <summary>
        /// writes the dictionary and the entry shown in the button strip
        /// </summary>
        public void Heading_Set()
        {
            // The label holds the dictionary heading; while the heading box is hidden the entry
            // heading comes first, so entry "cat" in a dictionary headed "Words" gives "cat  -
            // Words".
            string strText = cDictionary != null ? cDictionary.Heading.Trim() : "";
            if (!cmbHeadings.Visible && cSearchResult != null && cSearchResult.Heading.Trim().Length > 0)
                strText = cSearchResult.Heading.Trim() + (strText.Length > 0 ? "  -  " + strText : "");
            lblHeading.Text = strText;
            pnlButtons_Place();
        }
        #endregion

        #region searching
        /// <summary>
        /// looks up the text of the heading box in this port's dictionary
        /// </summary>
        public void cmbHeadings_SearchText()
        {
            // A blank box or a port without a dictionary starts no search.
            string strText = cmbHeadings.Text.Trim();
            if (strText.Length == 0 || cDictionary == null) return;

            // Only the first visible port resets the multi-word flag, so a hit from any earlier
            // port of the same chain is not lost when the next port searches.
            if (groupboxDefinitionPortsList._lstDefPorts_Visible.IndexOf(this) == 0)
                eMultiWordSearchResult = enuSearchResult.Found_None;
            // Recording the caller lets Reset(list) on this port report Found when the results
            // come back.
            pnlDefPort_Caller = this;

            // A property cannot be passed by ref, so the dictionary and the word list go into
            // locals before the search parameters are built.
            classDictionary cSearchDictionary = cDictionary;
            List<string> lstWords = new List<string>();
            lstWords.Add(strText);
            List<classSearchParameters> lstSearchParameters = new List<classSearchParameters>();
            lstSearchParameters.Add(new classSearchParameters(ref cSearchDictionary, ref lstWords, enuSearchType.Heading));
            // The searched text is published on the ports list before the engine starts.
            groupboxDefinitionPortsList.SearchText = strText;
            // Results are not returned here; the engine delivers them to the ports itself.
            classDictionarySearchEngine.Search(ref lstSearchParameters, enuSearchRequestor.DefinitionPort_Heading_Click);
        }

        /// <summary>
        /// end of a sequential multi-word search: the words the ports looked up are marked in the editor
        /// (green when found, red when not) until the ports list erases the marks
        /// </summary>
        public void SequentialSearch_WordHighlight()
        {
            // The marks go to the Polish table's editor while it keeps the focus, otherwise to the
            // editor focused last.
            panelEditor pnlEditor = groupboxPolishTable.PolishTable_RetainsFocus ? groupboxPolishTable.pnlEditor : formWordinator.pnlEditor_Focused;
            if (pnlEditor == null || groupboxDefinitionPortsList.instance == null) return;

            string strText = pnlEditor.rtx.Text.ToLower();
            int intPosition = pnlEditor.rtx.SelectionStart;
            // A caret outside the text starts the scan at 0.
            if (intPosition < 0 || intPosition > strText.Length) intPosition = 0;
            // Marks from the previous search are removed before the new ones are added.
            pnlEditor.rtx.lstSequentialSearch_DrawGraphics.Clear();
            List<panelDefinitionPort> lst = groupboxDefinitionPortsList._lstDefPorts_Visible;
            for (int i = 0; i < lst.Count; i++)
            {
                string strWord = lst[i].cmbHeadings.Text.Trim().ToLower();
                if (strWord.Length == 0) continue;
                // Each port's word is searched after the end of the previous word found, so the
                // marks follow the text: in "the cat sat" with ports "cat" and "sat", "cat" is
                // found at 4..7 and "sat" is searched from 7 and found at 8..11; a word not found
                // is skipped without moving the position.
                int intIndex = strText.IndexOf(strWord, intPosition);
                if (intIndex < 0) continue;
                groupboxDefinitionPortsList.classSequentialSearchItem cItem = new groupboxDefinitionPortsList.classSequentialSearchItem();
                cItem.intIndexStart = intIndex;
                cItem.intIndexEnd = intIndex + strWord.Length;
                // Green means the port holds results for its word, red means it holds none.
                cItem.bolWordValid = lst[i].lstResults.Count > 0;
                cItem.p = cItem.bolWordValid ? Pens.Green : Pens.Red;
                pnlEditor.rtx.lstSequentialSearch_DrawGraphics.Add(cItem);
                intPosition = cItem.intIndexEnd;
            }
            // Restarts the timer that later erases the marks.
            groupboxDefinitionPortsList.instance.SequentialSearch_EraseAnimation_TimerReset();
        }
        #endregion

        #region other
        /// <summary>
        /// a port for the same dictionary and entry
        /// </summary>
        public panelDefinitionPort Copy()
        {
            // Without an entry shown, the copy gets a new empty result tied to this port's
            // dictionary.
            classDictionary cCopyDictionary = cDictionary;
            classSearchResult cCopyResult = cSearchResult != null ? cSearchResult.Copy() : new classSearchResult(ref cCopyDictionary, "");
            panelDefinitionPort pnlCopy = new panelDefinitionPort(ref cCopyResult);
            // The dictionary is set again after construction, which rewrites the copy's label; the
            // copy shares this port's dictionary object but none of its history.
            pnlCopy.cDictionary = cDictionary;
            return pnlCopy;
        }

        /// <summary>
        /// first call: the entry shown can be edited; next call: the edited entry is written back to its file
        /// </summary>
        public void EditRtf()
        {
            if (rtx.ReadOnly)
            {
                // Without a loaded file there is nothing to save into, so the port stays
                // read-only.
                if (strFileName_Shown.Length == 0) return;
                rtx.ReadOnly = false;
                // The light-yellow background marks the edit state until the next call.
                rtx.BackColor = Color.LightYellow;
            }
            else
            {
                try
                {
                    // The save format follows the same ".txt" rule as the load, so a file goes
                    // back in the format it was read in.
                    if (string.Compare(Path.GetExtension(strFileName_Shown), "." + enuFileExtensions.txt.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
                        rtx.SaveFile(strFileName_Shown, RichTextBoxStreamType.PlainText);
                    else
                        rtx.SaveFile(strFileName_Shown, RichTextBoxStreamType.RichText);
                }
                catch (Exception x)
                {
                    // A failed save is reported in red; the box still returns to read-only, and
                    // the edits stay only in the box.
                    Message.Send("entry not saved : " + x.Message, groupboxMessages.classMessage.enuMessageTypeNew.normal, Color.Red, Color.Pink);
                }
                // Back to read-only, which also re-enables word clicks in rtx_MouseUp.
                rtx.ReadOnly = true;
                rtx.BackColor = Color.White;
            }
        }
        #endregion

        #region events
        void pnlButtons_SizeChanged(object sender, EventArgs e)
        {
            pnlButtons_Place();
        }

        void pnlButtons_Place()
        {
            // Example with 24-pixel buttons and a gap of 2: back at x = 2, forward at 28, the
            // alternate button at 54 when shown, and the heading box at 80, or at 54 when the
            // alternate button is hidden.
            int intGap = 2;
            int intLeft = intGap;
            foreach (Control ctl in new Control[] { btnBack, btnForward, btnAltSpelling })
            {
                // Back and forward are always placed, even when hidden; only the
                // alternate-spelling button is skipped while hidden.
                if (!ctl.Visible && ctl != btnBack && ctl != btnForward) continue;
                ctl.Location = new Point(intLeft, intGap);
                intLeft = ctl.Right + intGap;
            }
            cmbHeadings.Location = new Point(intLeft, intGap);
            // The heading box takes two fifths of the strip but at least 60 pixels: a 400-pixel
            // strip gives 160, a 100-pixel strip gives 60.
            cmbHeadings.Width = Math.Max(60, pnlButtons.Width * 2 / 5);
            // A child's Visible is false while the strip itself is hidden, so the second test
            // keeps the label after the heading box in that case; only a box hidden in a shown
            // strip gives its place to the label.
            if (cmbHeadings.Visible || !pnlButtons.Visible) intLeft = cmbHeadings.Right + intGap;
            // Centres the label vertically in the strip.
            lblHeading.Location = new Point(intLeft, (pnlButtons.Height - lblHeading.Height) / 2);
        }

        void Buttons_Enable()
        {
            // Example with three items: at index 2, back is enabled and forward disabled; at index
            // 0, back is disabled and forward enabled.
            btnBack.Enabled = Queue_Index > 0 && Queue_Index < lstQueue.Count;
            btnForward.Enabled = Queue_Index >= 0 && Queue_Index < lstQueue.Count - 1;
        }

        void btnBack_Click(object sender, EventArgs e)
        {
            // Steps back one item; at the first item the click does nothing.
            if (Queue_Index <= 0 || Queue_Index > lstQueue.Count) return;
            Queue_Index--;
            Queue_Show();
        }

        void btnForward_Click(object sender, EventArgs e)
        {
            // Steps forward one item; at the last item the click does nothing.
            if (Queue_Index < 0 || Queue_Index >= lstQueue.Count - 1) return;
            Queue_Index++;
            Queue_Show();
        }

        void btnAltSpelling_Click(object sender, EventArgs e)
        {
            // A new menu is built on each click, one item per spelling of the entry shown, and
            // opens just below the button.
            ContextMenu cmnu = new ContextMenu();
            for (int i = 0; i < lstAltSpellings.Count; i++)
            {
                MenuItem mnu = new MenuItem(lstAltSpellings[i], mnuAltSpelling_Click);
                cmnu.MenuItems.Add(mnu);
            }
            cmnu.Show(btnAltSpelling, new Point(0, btnAltSpelling.Height));
        }

        /// <summary>
        /// the alternate spelling chosen replaces the word in the editor
        /// </summary>
        void mnuAltSpelling_Click(object sender, EventArgs e)
        {
            // The same editor choice as SequentialSearch_WordHighlight: the Polish table's editor
            // while it keeps the focus, otherwise the one focused last.
            panelEditor pnlEditor = groupboxPolishTable.PolishTable_RetainsFocus ? groupboxPolishTable.pnlEditor : formWordinator.pnlEditor_Focused;
            if (pnlEditor != null) pnlEditor.rtx.Word_Replace(((MenuItem)sender).Text);
        }

        void cmbHeadings_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores the events fired while code refills the box.
            if (bolHeadingsFilling) return;
            int intIndex = cmbHeadings.SelectedIndex;
            if (intIndex < 0 || intIndex >= lstResults.Count) return;
            // The choice is stored in the current queue item, so back and forward return to this
            // heading.
            if (Queue_Index >= 0 && Queue_Index < lstQueue.Count) lstQueue[Queue_Index].intSelected = intIndex;
            ShowDefinition(lstResults[intIndex]);
        }

        void cmbHeadings_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // The key press is suppressed so the Return reaches no other handling of the box
                // after the search starts.
                e.SuppressKeyPress = true;
                cmbHeadings_SearchText();
            }
        }

        void rtx_MouseEnter(object sender, EventArgs e)
        {
            // Marks this port as the one under the mouse for code that acts on it.
            pnlDefPort_UnderMouse = this;
        }

        void rtx_MouseLeave(object sender, EventArgs e)
        {
            cWordUnderMouse = null;
            // On leaving, the box's zoom is stored in the dictionary, so the dictionary carries
            // the last zoom used on it.
            if (cDictionary != null) cDictionary.ZoomFactor = rtx.ZoomFactor;
        }

        void rtx_MouseMove(object sender, MouseEventArgs e)
        {
            pnlDefPort_UnderMouse = this;
            // Only a non-empty text box is searched for a word under the mouse; the hand cursor
            // shows that a click will act on a word.
            string strWord = rtx.TextLength > 0 ? classStringLibrary.getWordUnderMouse(ref rtx, e.Location) : "";
            cWordUnderMouse = strWord.Length > 0 ? strWord : null;
            rtx.Cursor = cWordUnderMouse != null ? Cursors.Hand : Cursors.IBeam;
        }

        /// <summary>
        /// click on a word of the entry: look it up (Ctrl: insert it into the editor, Shift: replace the editor's word)
        /// </summary>
        void rtx_MouseUp(object sender, MouseEventArgs e)
        {
            // Only a plain left click acts: no selection (so dragging a selection looks nothing
            // up), some text, and the read-only browsing state, not EditRtf's edit state.
            if (e.Button != MouseButtons.Left || rtx.SelectionLength > 0 || rtx.TextLength == 0 || !rtx.ReadOnly) return;
            try
            {
                // ModifierKeys is compared exactly, so Ctrl+Shift and other combinations fall to
                // the default case and look the word up.
                switch (Control.ModifierKeys)
                {
                    case Keys.Control:
                        groupboxDefinitionPortsList.WordUnderMouse_Insert(rtx, e.Location, true);
                        break;
                    case Keys.Shift:
                        groupboxDefinitionPortsList.WordUnderMouse_Replace(rtx, e.Location, true);
                        break;
                    default:
                        groupboxDefinitionPortsList.WordUnderMouse_Search(rtx, e.Location);
                        break;
                }
            }
            catch (Exception) { }
        }
        #endregion
    }
}
