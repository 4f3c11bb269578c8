/*
 * Keeps a list of memory cells, each a stack of rich-text entries, in a WinForms group box. The
 * user can store the focused editor's selection into the selected cell, recall an entry back into
 * an editor, step through a cell's entries with a scroll bar, and search every cell. The selected
 * cell lives in the selector picture box and is reached through cMemCellSelected; Index maps it to
 * its position in the static lstMemoryCells list, and Write, Heading_Write and picHeading_Draw
 * render it. Cells and search results are static and reached through the static instance that each
 * constructor call sets, so static members act on the most recently built box. Cells persist as
 * XML under the project root: setting FileLoaded saves the current file, switches path and loads,
 * then LoadStartUp restores the saved cell and sub-index.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Contexts;
using System.Windows.Forms;
using System.Xml;
using ObdeRen;
using Math3;
using PdfSharp.Pdf.Filters;
using static StringLibrary.classStringLibrary;
using static Wordinator.classMemoryCell;
using static Wordinator.formWordinator;

namespace Wordinator
{
	public class groupboxMemoryRestore : GroupBox
	{
        /// <summary>
        /// Number of cells that xml_Reset and Load_ObsoleteMethod build, and also the minimum pixel
        /// width and height picHeading_Draw needs before it draws.
        /// </summary>
        const int conMemoryCells_Max = 10;
        /// <summary>
        /// Prefix that xml_Save writes before each heading and xml_Load strips again, so a heading
        /// "Notes" is stored as "_Notes" and read back as "Notes".
        /// </summary>
        private const string conEntryStartTag = "_";

        /// <summary>
        /// Assigned by each constructor call; static members such as lblSearchWrite and
        /// SearchResults_ScrollIndex reach controls through it, so they need a box to exist first.
        /// </summary>
        public static groupboxMemoryRestore instance = null;
        /// <summary>
        /// Shared, ordered list of cells; a cell's position here is what Index reports and what
        /// Recall(int) and Store(int, ...) take.
        /// </summary>
        public static List<classMemoryCell> lstMemoryCells = new List<classMemoryCell>();
        /// <summary>
        /// Event ticket whose handler, tmrHideSearchPanel_Tick, decides whether the search panel
        /// stays open; it is re-armed with Reschedule.
        /// </summary>
        private static classEventController.classEventTicket cEventTicket_HideSearchPanel = null;
        /// <summary>
        /// Makes Init's BringToFront run at most once, and only after an instance exists.
        /// </summary>
        static bool bolInit = false;

        private static string _strSource = "";


        /// <summary>
        /// Replaced as a whole by each Search; SearchResults_ScrollIndex points into it.
        /// </summary>
        public static List<classMemoryRestore_SearchResult> _lstSearchResults = new List<classMemoryRestore_SearchResult>();
        /// <summary>
        /// Position of the current hit; kept in the range 0 to Count-1, or 0 when there are no
        /// hits.
        /// </summary>
        private static int intSearchResults_ScrollIndex = 0;

        /// <summary>
        /// Extension used both in the dialog filters and in the file pattern NextAvailableFilename
        /// scans for.
        /// </summary>
        public static string FileExtension = ".MemRes";
        /// <summary>
        /// Path of the memory file in use; empty means none, and FileSave then writes nothing.
        /// </summary>
        private static string _strFileLoaded = "";

        /// <summary>
        /// Separators for the older plain-text format read by Load_ObsoleteMethod; their order must
        /// match enuDelimiters, whose values are cast to int to pick one.
        /// </summary>
        private static string[] conFileDelimiters = {
            "{[-(MemCells)-]}",
            "{[-(MemCell_Entry)-]}",
            "{[-(MemCell_Entry_Fields)-]}",
            };

        enum enuDelimiters
        {
            MemCells,
            MemCell_Entry,
            MemCell_EntryFields,
        }

        /// <summary>
        /// Shows the entry at the selected cell's current sub-index; text the user changes here
        /// flows back into the cell through Rtx_TextChanged.
        /// </summary>
        RichTextBox rtx = new RichTextBox();
        Label lblMemCellIntro = new Label();
        private static Font fntIntroText = new Font("arial", 8, FontStyle.Italic);
        /// <summary>
        /// Holds the current selection itself; cMemCellSelected reads and writes
        /// picSelector.cMemoryCell_Selected.
        /// </summary>
        pictureboxMemoryRestore_Selector picSelector = new pictureboxMemoryRestore_Selector();
        /// <summary>
        /// Its value is the selected cell's sub-index; its range is kept at 0 to Count-1 of that
        /// cell by UpdateObjects and placeObjects.
        /// </summary>
        VScrollBar vScrBar = new VScrollBar();
        PictureBox picHeading = new PictureBox();
        classLabelButton btn_Recall = new classLabelButton();
        classLabelButton btn_Store = new classLabelButton();
        classLabelButton btn_Delete = new classLabelButton();
        classLabelButton btn_File = new classLabelButton();
        CheckBox chxAllowEdit = new CheckBox();
        Label lblSource = new Label();
        RichTextBox rtxSource = new RichTextBox();
        Panel pnlSearch = new Panel();
        RichTextBox rtxSearch = new RichTextBox();
        Label lblSearch = new Label();
        Button btnSearch = new Button();
        /// <summary>
        /// Backing field for ShowSearchPanel; placeObjects copies it into pnlSearch.Visible.
        /// </summary>
        bool bolShowSearchPanel = false;
        bool bolIgnoreRtx_TextChanged = false;

        /// <summary>
        /// Cached heading bitmap, reused while its size still matches picHeading and recreated when
        /// it doesn't.
        /// </summary>
        private Bitmap _bmpHeading = null;
        /// <summary>
        /// Assigned by cMemCell_HeadingDisplayed.
        /// </summary>
        classMemoryCell _cMemCell_HeadingDisplayed = null;

        /// <summary>
        /// Saved cell position; -1 until assigned, and LoadStartUp applies it through Index, which
        /// ignores out-of-range values.
        /// </summary>
        private static int _intLoadValue_Index = -1;
        /// <summary>
        /// Saved sub-index, applied by LoadStartUp to vScrBar; -1 leaves the scroll position alone.
        /// </summary>
        private static int _intLoadValue_SubIndex = -1;

        /// <summary>
        /// Snapshot of the selected cell's SubIndex taken when cMemCellSelected is set; later
        /// scroll-bar moves change the cell's SubIndex without refreshing this copy.
        /// </summary>
        static int intMemCellSelected_SubIndex = 0;
        /// <summary>
        /// False until LoadStartUp finishes; while false, Index does not overwrite LoadValue_Index,
        /// so restoring the saved position does not clobber it.
        /// </summary>
        bool bolInitialized = false;

        #region//_______________________Constructor_____________________.
        /// <summary>
        /// Puts itself on the memory tab page, so that tab page must already exist, then adds every
        /// child control and wires its handlers; sizes and positions are left to placeObjects.
        /// </summary>
        public groupboxMemoryRestore()
        {
            instance = this;
            Text = "Memory";

            classTabPageManager.ck_TabPage ce = classTabPageManager.ck_TabPage.tbPg_Memory_Restore;
            ce.Controls.Add(this);

            Dock = DockStyle.Fill;

            Controls.Add(rtx);
            rtx.KeyDown += _KeyDown;
            rtx.KeyUp += _KeyUp;
            rtx.TextChanged += Rtx_TextChanged;


            Controls.Add(lblMemCellIntro);
            lblMemCellIntro.AutoSize = true;
            BackColor = Color.Lime;
            ForeColor = Color.Black;

            Controls.Add(picSelector);
            Controls.Add(picHeading);
            Controls.Add(vScrBar);
            vScrBar.ValueChanged += VScrBar_ValueChanged;


            Controls.Add(btn_Delete);
            btn_Delete.AutoSize = true;
            btn_Delete.Text = "Delete";
            // Idle background equals the highlight foreground and idle foreground equals the
            // highlight background, so highlighting swaps the two colours; Store, Recall and File
            // repeat this scheme.
            btn_Delete.BackColor = btn_Delete.Backcolor_Idle = btn_Delete.Forecolor_Highlight = BackColor;
            btn_Delete.ForeColor = btn_Delete.Backcolor_Highlight = btn_Delete.Forecolor_Idle = ForeColor;
            btn_Delete.Click += Btn_Delete_Click;

            #region// File .

            Controls.Add(btn_File);
            btn_File.AutoSize = true;
            btn_File.Text = "File";
            btn_File.BackColor = btn_File.Backcolor_Idle = btn_File.Forecolor_Highlight = BackColor;
            btn_File.ForeColor = btn_File.Backcolor_Highlight = btn_File.Forecolor_Idle = ForeColor;

            // The File commands live in the button's ContextMenu, which WinForms opens on a right
            // click.
            btn_File.ContextMenu = new ContextMenu();
            btn_File.ContextMenu.MenuItems.Add(new MenuItem("New", new EventHandler(mnuFile_New_Click)));
            btn_File.ContextMenu.MenuItems.Add(new MenuItem("Load", new EventHandler(mnuFile_Load_Click)));
            btn_File.ContextMenu.MenuItems.Add(new MenuItem("save", new EventHandler(mnuFile_Save_Click)));
            btn_File.ContextMenu.MenuItems.Add(new MenuItem("saveAs ", new EventHandler(mnuFile_SaveAs_Click)));

            #endregion

            Controls.Add(btn_Recall);
            btn_Recall.AutoSize = true;
            btn_Recall.Text = "Recall";
            btn_Recall.BackColor = btn_Recall.Backcolor_Idle = btn_Recall.Forecolor_Highlight = BackColor;
            btn_Recall.ForeColor = btn_Recall.Backcolor_Highlight = btn_Recall.Forecolor_Idle = ForeColor;
            btn_Recall.Click += btn_Recall_Click;
            // Turning the wheel over Recall or Delete steps through the selected cell's entries
            // via btn_MouseWheel.
            btn_Recall.MouseWheel += btn_MouseWheel;
            btn_Delete.MouseWheel += btn_MouseWheel;

            Controls.Add(btn_Store);
            btn_Store.AutoSize = true;
            btn_Store.Text = "Store";
            btn_Store.BackColor = btn_Store.Backcolor_Idle = btn_Store.Forecolor_Highlight = BackColor;
            btn_Store.ForeColor = btn_Store.Backcolor_Highlight = btn_Store.Forecolor_Idle = ForeColor;
            btn_Store.Click += btn_Store_Click;


            // Small text-less button: hovering opens the search panel and clicking runs Search on
            // the search box text.
            Controls.Add(btnSearch);
            btnSearch.Text = "";
            btnSearch.AutoSize = false;
            btnSearch.Size = new Size(20, 20);
            btnSearch.MouseEnter += BtnSearch_MouseEnter;
            btnSearch.MouseClick += BtnSearch_MouseClick;


            Controls.Add(chxAllowEdit);
            chxAllowEdit.Text = "Allow Edit";
            chxAllowEdit.CheckedChanged += ChxAllowEdit_CheckedChanged;
            chxAllowEdit.AutoSize = true;


            Controls.Add(lblSource);
            lblSource.Text = "Source:";
            lblSource.AutoSize = true;

            Controls.Add(rtxSource);
            rtxSource.KeyDown += RtxSource_KeyDown;

            #region// Search .

            Controls.Add(pnlSearch);
            pnlSearch.Controls.Add(lblSearch);
            lblSearch.AutoSize = true;
            lblSearch.Text = "Search:";


            pnlSearch.Controls.Add(rtxSearch);
            rtxSearch.Text = "search";
            rtxSearch.KeyDown += TxtSearch_KeyDown;
            rtxSearch.MouseWheel += txtSearch_mouseWheel;
            rtxSearch.GotFocus += RtxSearch_GotFocus;

            // The ticket is registered with the main form's shared controller, with a one-second
            // delay before its handler runs.
            classEventController cEventController = formWordinator.cEventController;
            cEventTicket_HideSearchPanel = new classEventController.classEventTicket(ref cEventController, "MemoryRestore_AutoSave");
            cEventTicket_HideSearchPanel.eventHandler = new EventHandler(tmrHideSearchPanel_Tick);
            cEventTicket_HideSearchPanel.Milliseconds_ConditionTestDelay = 1000;

            #endregion

            SizeChanged += GroupboxMemoryRestore_SizeChanged;
            VisibleChanged += GroupboxMemoryRestore_VisibleChanged;
            KeyDown += _KeyDown;
        }
        #endregion

        #region//__________________Source_______________________.
        /// <summary>
        /// Text stamped as the source of each entry Store creates; rtxSource commits to it when
        /// Return is pressed.
        /// </summary>
        public static string Source
        {
            set { _strSource = value; }
            get { return _strSource; }
        }

        #endregion

        #region _____________________ CanBeEdited ___________________________.

        /// <summary>
        /// Falls back to true when no box has been built; otherwise it follows the Allow Edit check
        /// box.
        /// </summary>
        public static bool CanBeEdited { get { return instance != null ? instance.chxAllowEdit.Checked : true; } }

        /// <summary>
        /// Filters typing in the source box. Keys pressed with any modifier other than none or
        /// Control, Shift included, return at once and pass through untouched. Return commits the
        /// text to Source and marks the box light yellow, while any other non-movement key marks it
        /// light gray as uncommitted. The key is then kept only when CharFrom_KeyPress maps it to a
        /// letter or one of the listed symbols; anything else, such as a key that maps to a digit,
        /// is suppressed.
        /// </summary>
        private void RtxSource_KeyDown(object sender, KeyEventArgs e)
        {
            Keys kControl = e.Modifiers;

            switch (kControl)
            {
                case Keys.None:
                case Keys.Control:
                case Keys.LControlKey:
                case Keys.RControlKey:
                    break;
                default:
                    return;
            }

            Keys key = e.KeyCode;
            switch (key)
            {
                #region//________________________Movement_________________________ .
                case Keys.End:
                case Keys.Home:
                case Keys.Left:
                case Keys.Right:
                case Keys.Shift:
                case Keys.LShiftKey:
                case Keys.RShiftKey:
                case Keys.Control:
                case Keys.Back:
                    break;
                #endregion

                case Keys.Return:
                    {
                        // Suppressing the key keeps the newline out of the box, so Source gets
                        // exactly the typed text.
                        Source = rtxSource.Text;
                        e.SuppressKeyPress = true;
                        rtxSource.BackColor = Color.LightYellow;
                    }
                    break;
                default:
                    {
                    #region//________________________Valid_________________________ .
                    // Light gray flags text that differs from the committed Source until Return is
                    // pressed again.
                    rtxSource.BackColor = Color.LightGray;
                        string strSymbolConstructs = ".,-=;'\"=+- _)(*&^%$#@!?/>.<,~`";
                        char cTyped = StringLibrary.classStringLibrary.CharFrom_KeyPress(e);

                        if (strSymbolConstructs.Contains(cTyped.ToString())) return;
                        if (Char.IsLetter(cTyped)) return;

                        #endregion

                        e.SuppressKeyPress = true;
                    }
                    break;
            }
        }

        private void ChxAllowEdit_CheckedChanged(object sender, EventArgs e)
        {
        }
        #endregion

        #region //_______________________ SearchLogic .


        /// <summary>
        /// Points the on-screen keyboard at the search box while it has focus.
        /// </summary>
        private void RtxSearch_GotFocus(object sender, EventArgs e)
        {
            panelKeyboard.rtxUI = rtxSearch;
        }

        /// <summary>
        /// Cycles through the hits with wrap-around: with 3 hits, wheel down from 2 gives (2+1)%3 =
        /// 0, and wheel up from 0 gives (0+3-1)%3 = 2.
        /// </summary>
        private void txtSearch_mouseWheel(object sender, MouseEventArgs e)
        {
            if (lstSearchResults.Count == 0) return;
            if (e.Delta < 0)
                SearchResults_ScrollIndex = (SearchResults_ScrollIndex + 1) % lstSearchResults.Count;
            else
                SearchResults_ScrollIndex = (SearchResults_ScrollIndex + lstSearchResults.Count - 1) % lstSearchResults.Count; ;
        }

        /// <summary>
        /// Return runs the search and is suppressed, so no newline lands in the search box.
        /// </summary>
        private void TxtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            Keys key = e.KeyCode;
            switch (key)
            {
                case Keys.Return:
                    e.SuppressKeyPress = true;
                    Search(rtxSearch.Text);
                    break;
                default:
                    break;
            }
        }

        public static List<classMemoryRestore_SearchResult> lstSearchResults { get { return _lstSearchResults; } }


        /// <summary>
        /// Writes the hit counter, such as "Search(2/5)", or a not-found notice, then caps the
        /// label width so at least a quarter of the box width stays free. With a box 400 wide and
        /// the label at left 2, the cap is 400-2-100 = 298; a wider label loses AutoSize and is cut
        /// to 298. It ends with placeObjects so the panel resizes around the label.
        /// </summary>
        private static void lblSearchWrite()
        {
            Label lbl = instance.lblSearch;
            if (lstSearchResults.Count > 0)
                lbl.Text = "Search(" + (1 + SearchResults_ScrollIndex) + "/" + lstSearchResults.Count + ")";
            else
                lbl.Text = "\"" + instance.rtxSearch.Text + "\" not found";

            lbl.AutoSize = true;
            int intMax = instance.Width / 4;
            int intLblWidth_PossibleMax = instance.Width - lbl.Left - intMax;
            if (lbl.Width > intLblWidth_PossibleMax)
            {
                lbl.AutoSize = false;
                lbl.Width = intLblWidth_PossibleMax;
            }

            instance.placeObjects();
        }

        /// <summary>
        /// An empty result list forces 0. Otherwise an in-range new value is taken and any
        /// out-of-range one falls back to 0. The hit's cell and sub-index are then selected even
        /// when the value did not change, and the label update triggers placeObjects, whose Write
        /// shows the hit.
        /// </summary>
        private static int SearchResults_ScrollIndex
        {
            get { return intSearchResults_ScrollIndex; }
            set
            {
                if (lstSearchResults.Count == 0) intSearchResults_ScrollIndex = 0;
                else
                {
                    if (intSearchResults_ScrollIndex != value)
                    {
                        if (value >= 0 && value < lstSearchResults.Count)
                            intSearchResults_ScrollIndex = value;
                        else intSearchResults_ScrollIndex = 0;
                    }

                    classMemoryRestore_SearchResult sr = lstSearchResults[intSearchResults_ScrollIndex];

                    instance.cMemCellSelected = sr.cMemCell;
                    instance.cMemCellSelected.SubIndex = sr.SubIndex;
                }

                lblSearchWrite();
            }
        }

        /// <summary>
        /// Splits the query with getFirstWords, gathers each cell's matches in list order and swaps
        /// them in as the static result list. Assigning 0 to SearchResults_ScrollIndex then selects
        /// the first hit, or shows the not-found label when nothing matched.
        /// </summary>
        public void Search(string strText)
        {
            List<string> lstWords = getFirstWords(strText);

            // This local shadows the static field of the same name; the static one is assigned
            // explicitly after the loop.
            List<classMemoryRestore_SearchResult> _lstSearchResults = new List<classMemoryRestore_SearchResult>();

            for (int i = 0; i < lstMemoryCells.Count; i++)
            {
                classMemoryCell cMemCell = lstMemoryCells[i];

                _lstSearchResults.AddRange(cMemCell.Search(lstWords));
            }

            groupboxMemoryRestore._lstSearchResults = _lstSearchResults;
            SearchResults_ScrollIndex = 0;



        }

        /// <summary>
        /// Re-lays out only when the value actually changes, since placeObjects is what shows or
        /// hides pnlSearch.
        /// </summary>
        bool ShowSearchPanel
        {
            set
            {
                if (bolShowSearchPanel != value)
                {
                    bolShowSearchPanel = value;
                    this.placeObjects();
                }
            }
            get { return bolShowSearchPanel; }
        }

        #endregion

        #region//_________________ Search() ___________________________.
        private void BtnSearch_MouseClick(object sender, MouseEventArgs e)
        {
            Search(rtxSearch.Text);
        }

        /// <summary>
        /// Hovering opens the panel and re-arms the hide check, so it stays up while the pointer is
        /// over it.
        /// </summary>
        private void BtnSearch_MouseEnter(object sender, EventArgs e)
        {
            ShowSearchPanel = true;
            cEventTicket_HideSearchPanel.Reschedule();

        }

        #endregion

        #region//__________________ IgnoreRtx_TextChanged() ___________________________.
        /// <summary>
        /// ignores automatic service functions of rtx.TextVisible, but not human actions to rtx.  So save ignores cell selected etc.
        /// So, human can copy/paste and edit text in rtx
        /// </summary>
        public bool IgnoreRtx_TextChanged
        {
            get { return bolIgnoreRtx_TextChanged; }
            set
            {
                if (bolIgnoreRtx_TextChanged != value)
                {
                    bolIgnoreRtx_TextChanged = value;
                }
            }
        }

        /// <summary>
        /// Sends the box's whole Rtf to the selected cell's Edit, not just the changed part;
        /// nothing is written when the flag is set or no cell is selected.
        /// </summary>
        private void Rtx_TextChanged(object sender, EventArgs e)
        {
            if (bolIgnoreRtx_TextChanged == true) return;

            if (cMemCellSelected != null)
            {
                cMemCellSelected.Edit(rtx.Rtf);
            }


        }
        #endregion

        #region//__________________picUI_ShowHeadings()__________________________.


        /// <summary>
        /// Toggles heading display in the selector; layout and repaint run only when the value
        /// changes.
        /// </summary>
        public bool picUI_ShowHeadings
        {
            set
            {
                if (picSelector.ShowHeadings != value)
                {
                    picSelector.ShowHeadings = value;
                    placeObjects();
                    this.Refresh();
                }
            }
            get { return picSelector.ShowHeadings; }
        }
        #endregion

        #region//________________btn_MouseWheel()______________________________.
        /// <summary>
        /// Wheel down moves to the next entry and wheel up to the previous, stopping at Maximum and
        /// 0; setting Value raises VScrBar_ValueChanged, which shows that entry. Each call also
        /// sends a timestamped trace message.
        /// </summary>
        private void btn_MouseWheel(object sender, MouseEventArgs e)
        {
            Message.Send("btnMouseWheel() " + DateTime.Now.ToLongTimeString());
            if (e.Delta < 0)
            {
                if (vScrBar.Value < vScrBar.Maximum) vScrBar.Value += 1;
            }
            else
            {
                if (vScrBar.Value > 0) vScrBar.Value -= 1;
            }
        }
        #endregion

        #region//___________________UpdateObjects()___________________________.
        /// <summary>
        /// Fits the scroll bar to the selected cell's entries and returns it to the first one. When
        /// the value is already at Minimum, setting it would raise no ValueChanged, so the handler
        /// is called directly to refresh rtx anyway. It then re-syncs Index from the selector,
        /// clears rtx for an empty cell and redraws both headings.
        /// </summary>
        public void UpdateObjects()
        {
            vScrBar.Minimum = 0;
            vScrBar.Maximum = (cMemCellSelected != null) ? (cMemCellSelected.Count - 1) : 0;
            vScrBar.LargeChange = vScrBar.SmallChange = 1;
            if (vScrBar.Value != vScrBar.Minimum) vScrBar.Value = vScrBar.Minimum;
            else VScrBar_ValueChanged(vScrBar, new EventArgs());
            Index = picSelector.Index;


            if (cMemCellSelected != null)
            {
                if (cMemCellSelected.Count == 0) rtx.Clear();
            }

            Heading_Write();
            picHeading_Draw();

        }
        #endregion

        #region//______________________VScrBar_ValueChanged()_________________________.
        /// <summary>
        /// Shows the entry at the scroll position by setting the cell's SubIndex and rewriting rtx;
        /// positions outside 0 to Count-1 are ignored.
        /// </summary>
        private void VScrBar_ValueChanged(object sender, EventArgs e)
        {
            if (cMemCellSelected != null)
                if (vScrBar.Value >= 0 && vScrBar.Value < cMemCellSelected.Count)
                {
                    cMemCellSelected.SubIndex = vScrBar.Value;
                    Write_rtx();
                }
        }
        #endregion

        #region//_________________ Picture Heading ____________________________.
        /// <summary>
        /// Draws the heading strip: the cell heading at the left and a blue "(sub/count)" counter
        /// right-aligned, both centred vertically, so SubIndex 2 of 5 entries reads "(3/5)". It
        /// does nothing below 10 pixels in either dimension and disposes and rebuilds the bitmap
        /// only when the picture box size has changed.
        /// </summary>
        public void picHeading_Draw()
        {
            if (picHeading.Width < conMemoryCells_Max ||
                picHeading.Height < conMemoryCells_Max) return;

            if (_bmpHeading != null && (_bmpHeading.Width != picHeading.Width || _bmpHeading.Height != picHeading.Height))
            {
                _bmpHeading.Dispose();
                _bmpHeading = null;
            }

            if (_bmpHeading == null)
            {
                _bmpHeading = new Bitmap(picHeading.Width, picHeading.Height);
            }

            using (Graphics g = Graphics.FromImage(_bmpHeading))
            {
                g.FillRectangle(Brushes.AliceBlue, new RectangleF(0, 0, _bmpHeading.Width, _bmpHeading.Height));
                if (cMemCellSelected != null)
                {
                    Size sz = TextRenderer.MeasureText(cMemCellSelected.Heading, pictureboxMemoryRestore_Selector.fntCellTitle);
                    g.DrawString(cMemCellSelected.Heading,
                        pictureboxMemoryRestore_Selector.fntCellTitle,
                        Brushes.Black,
                        new Point(1, (_bmpHeading.Height - sz.Height) / 2));

                    string strSubIndex_Total = "(" + (cMemCellSelected.SubIndex + 1) + "/" + cMemCellSelected.Count + ")";
                    Size szSIT = TextRenderer.MeasureText(strSubIndex_Total, pictureboxMemoryRestore_Selector.fntCellTitle);
                    g.DrawString(strSubIndex_Total, pictureboxMemoryRestore_Selector.fntCellTitle,
                        Brushes.Blue,
                        new Point(_bmpHeading.Width - 1 - szSIT.Width, (_bmpHeading.Height - szSIT.Height) / 2));
                }
            }

            picHeading.Image = _bmpHeading;
        }

        /// <summary>
        /// Records the given cell; the ref parameter is only read, never reassigned.
        /// </summary>
        public void cMemCell_HeadingDisplayed(ref classMemoryCell value)
        {
            if (_cMemCell_HeadingDisplayed != value)
            {
                _cMemCell_HeadingDisplayed = value;
            }
        }
        #endregion

        #region //_________________GroupboxMemoryRestore_SizeChanged_____________.
        /// <summary>
        /// Layout is skipped while hidden; VisibleChanged lays everything out when the box is
        /// shown.
        /// </summary>
        private void GroupboxMemoryRestore_SizeChanged(object sender, EventArgs e)
        {
            if (this.Visible == false) return;
            placeObjects();
        }
        #endregion

        #region//__________________btn_Delete_Click________________________________.
        /// <summary>
        /// Remembers the scroll position, lets the cell delete an entry and re-lays out;
        /// UpdateObjects resets the scroll bar to 0 along the way. The remembered position is then
        /// restored, clamped to the new last entry: at position 4 of 5 entries, the cell now has 4
        /// entries, so it moves to 3.
        /// </summary>
        private void Btn_Delete_Click(object sender, EventArgs e)
        {
            int intIndex = vScrBar.Value;
            cMemCellSelected.Delete();
            placeObjects();
            UpdateObjects();

            if (intIndex >= cMemCellSelected.Count) intIndex = cMemCellSelected.Count - 1;
            if (intIndex < 0) intIndex = 0;
            if (intIndex >= 0 && intIndex <= vScrBar.Maximum) vScrBar.Value = intIndex;

        }
        #endregion

        #region//_______________________FileLoaded___________________________.
        /// <summary>
        /// Accepts only paths whose start matches the project root, compared case-insensitively;
        /// shorter paths and others are ignored, as is reassigning the current path. The current
        /// file is saved before the switch, a no-op when none is loaded, and the new one is then
        /// loaded.
        /// </summary>
        public static string FileLoaded
        {
            set
            {
                if (_strFileLoaded != value)
                {
                    string strRoot = formWordinator.cProject.RootDirectory;
                    if (value.Length < strRoot.Length) return;
                    if (value.ToUpper().Substring(0, strRoot.Length) != strRoot.ToUpper()) return;
                    FileSave(); // save loaded

                    _strFileLoaded = value;
                    FileLoad();
                }
            }
            get { return _strFileLoaded; }
        }


        /// <summary>
        /// Loads nothing when the file is missing. It expects the shape FileSave writes, a root
        /// element whose first child is the grbMemoryRestore node; with XmlResolver cleared,
        /// external resources are not fetched. Afterwards LoadStartUp reapplies the saved
        /// selection.
        /// </summary>
        private static void FileLoad()
        {
            if (File.Exists(FileLoaded))
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.XmlResolver = null;
                xDoc.Load(FileLoaded);

                XmlNode xRoot = xDoc.FirstChild;

                XmlNode xMemoryRestore = xRoot.FirstChild;
                xml_Load(ref xMemoryRestore);

                if (instance != null) instance.LoadStartUp();
            }
        }

        /// <summary>
        /// Writes nothing without a loaded path; otherwise it wraps xml_Save's element in a "root"
        /// element and overwrites the file.
        /// </summary>
        public static void FileSave()
        {
            if (FileLoaded.Length == 0) return;
            XmlDocument xDoc = new XmlDocument();

            XmlNode xRoot = xDoc.CreateElement("root");
            xDoc.AppendChild(xRoot);


            XmlNode xMemoryRestore = xml_Save(ref xDoc);
            xRoot.AppendChild(xMemoryRestore);

            xDoc.Save(FileLoaded);

        }

        public static classProject cProject { get { return formWordinator.cProject; } }
        /// <summary>
        /// Picks a memory file name in the project root. With no file matching Name*extension it
        /// returns Name plus the extension; otherwise it tries two-digit suffixes from 00 upward
        /// until one is unused, compared in upper case. For project "Notes" with Notes.MemRes and
        /// Notes00.MemRes present, the result is Notes01.MemRes.
        /// </summary>
        private string NextAvailableFilename()
        {
            string strFilename = cProject.RootDirectory + Path.DirectorySeparatorChar;
            string strXmlName = cProject.Name;

            string[] strXmlFilenames = Directory.GetFiles(cProject.RootDirectory,
                                                          strXmlName + "*" + FileExtension);

            if (strXmlFilenames.Length == 0)
            {

                strFilename = cProject.RootDirectory + Path.DirectorySeparatorChar + strXmlName + FileExtension;
            }
            else
            {
                List<string> strXmlFilenames_List = strXmlFilenames.ToList();
                strXmlFilenames_List.Sort();
                for (int i = 0; i < strXmlFilenames_List.Count; i++) strXmlFilenames_List[i] = strXmlFilenames_List[i].ToUpper();
                int intFilenameSuffix = 0;
                strFilename = cProject.RootDirectory + Path.DirectorySeparatorChar + cProject.Name + intFilenameSuffix.ToString("00") + FileExtension;

                while (strXmlFilenames_List.Contains(strFilename.ToUpper()))
                {
                    strFilename = cProject.RootDirectory + Path.DirectorySeparatorChar + cProject.Name + (++intFilenameSuffix).ToString("00") + FileExtension;

                }
            }

            return strFilename;
        }


        #endregion

        #region //_______________________File... New, Load, Save, Save As .
        /// <summary>
        /// Saves the old file and switches to a fresh name; FileLoad finds no such file yet, so it
        /// loads nothing. The list is then cleared and refilled with default cells. The new file is
        /// written only on a later save.
        /// </summary>
        private void mnuFile_New_Click(object sender, System.EventArgs e)
        {
            FileLoaded = NextAvailableFilename();
            lstMemoryCells.Clear();
            xml_Reset();

            // The old selected cell is no longer in the list, so the Index getter returns -1,
            // which differs from 0 and makes the setter select the first new cell.
            Index = 0;

        }

        /// <summary>
        /// The dialog only picks a path; root checking, saving the old file and loading happen in
        /// the FileLoaded setter.
        /// </summary>
        private void mnuFile_Load_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog fd = new OpenFileDialog();
            fd.InitialDirectory = formWordinator.cProject.RootDirectory;
            fd.Title = "Open Memory Restore file";
            fd.Filter = "mem res files | *" + FileExtension;

            if (fd.ShowDialog() == DialogResult.OK)
            {
                FileLoaded = fd.FileName;
            }
        }

        private void mnuFile_Save_Click(object sender, System.EventArgs e)
        {
            FileSave();
        }

        /// <summary>
        /// Only paths under the project root are taken. The field is set directly, bypassing the
        /// FileLoaded setter, so the current cells are written to the new path without reloading,
        /// and that path becomes the loaded file.
        /// </summary>
        private void mnuFile_SaveAs_Click(object sender, System.EventArgs e)
        {
            SaveFileDialog fd = new SaveFileDialog();
            fd.InitialDirectory = formWordinator.cProject.RootDirectory;
            fd.Title = "Save Memory Restore file as";
            fd.Filter = "mem res files | *" + FileExtension;

            if (fd.ShowDialog() == DialogResult.OK)
            {
                string strRoot = cProject.RootDirectory;
                if (fd.FileName.ToUpper().StartsWith(strRoot.ToUpper()))
                {
                    _strFileLoaded = fd.FileName;
                    FileSave();
                }
            }
        }

        #endregion

        #region//_______________________btn_Store()______________________________.
        private void btn_Store_Click(object sender, EventArgs e)
        {
            Store();
        }
        #endregion

        #region//_____________________btn_Recall()_____________________________.
        private void btn_Recall_Click(object sender, EventArgs e)
        {
            Recall();
        }
        #endregion

        /// <summary>
        /// Keeps the panel open while the search box has focus or the pointer, in screen
        /// coordinates, is inside the panel's screen rectangle, re-arming the check each time.
        /// Otherwise it hides the panel and stops re-arming until the next hover.
        /// </summary>
        private void tmrHideSearchPanel_Tick(object sender, EventArgs e)
        {
            if (pnlSearch.Visible == false) { ShowSearchPanel = false; return; } // Mono : a handle made here, tab hidden, never joins the groupbox
            Point pOff = MousePosition;
            Point pGlobal = pnlSearch.PointToScreen(new Point(0, 0));

            RectangleF rectGlobal = new RectangleF(pGlobal, pnlSearch.Size);

            if (rtxSearch.Focused == false)
                if (classMath3.PointIsInsideARectangle(pOff, rectGlobal) == false)
                {
                    ShowSearchPanel = false;
                    return;
                }


            cEventTicket_HideSearchPanel.Reschedule();
        }

        /// <summary>
        /// Re-arms the hide check.
        /// </summary>
        private void tmrHideSearchPanel_Reset()
        {
            cEventTicket_HideSearchPanel.Reschedule();
        }

        private void _KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void _KeyUp(object sender, KeyEventArgs e)
        {
        }


        #region Xml_Save/Load

        /// <summary>
        /// grbMemoryRestore/
        ///	 MemCell_n/
        ///		Heading_/
        ///		EntryList_/
        ///			entry_n/
        ///				Rtf/
        ///				DateTime/
        ///				Source/
        ///				CanBeEdited/
        /// </summary>
        public static XmlElement xml_Save(ref XmlDocument xDoc)
        {
            // Cell elements are numbered from 1 and entry elements from 0; the heading carries the
            // leading tag that xml_Load strips.
            XmlElement xMemoryRestore = xDoc.CreateElement("grbMemoryRestore");

            for (int i = 0; i < lstMemoryCells.Count; i++)
            {
                XmlElement xeLstMemCellRow = xDoc.CreateElement("MemCell_" + (i + 1));

                classMemoryCell cM_Cell = lstMemoryCells[i];

                XmlElement xe_Heading = xDoc.CreateElement("Heading_");
                xe_Heading.InnerText = "_" + cM_Cell.Heading;
                xeLstMemCellRow.AppendChild(xe_Heading);


                XmlElement xe_Entries = xDoc.CreateElement($"EntryList_");

                for (int e = 0; e < cM_Cell.Count; e++)
                {
                    XmlElement xe_Entry = xDoc.CreateElement($"entry_{e}");

                    classMemoryCell.classMemCell_entry cEntry = cM_Cell.Peek(e);

                    XmlElement xe_Rtf = xDoc.CreateElement("Rtf");
                    xe_Rtf.InnerText = cEntry.Rtf;
                    xe_Entry.AppendChild(xe_Rtf);


                    XmlElement xe_TimeDateStamp = xDoc.CreateElement("DateTime");
                    xe_TimeDateStamp.InnerText = cEntry.TimeStamp;
                    xe_Entry.AppendChild(xe_TimeDateStamp);

                    XmlElement xe_Source = xDoc.CreateElement("Source");
                    xe_Source.InnerText = cEntry.Source;
                    xe_Entry.AppendChild(xe_Source);


                    XmlElement xe_CanBeEdited = xDoc.CreateElement("CanBeEdited");
                    // Stored as bool.ToString(), so "True" or "False"; xml_Load compares against
                    // true.ToString().
                    xe_CanBeEdited.InnerXml = cEntry.CanBeEdited.ToString();
                    xe_Entry.AppendChild(xe_CanBeEdited);

                    xe_Entries.AppendChild(xe_Entry);
                }

                xeLstMemCellRow.AppendChild(xe_Entries);
                xMemoryRestore.AppendChild(xeLstMemCellRow);
            }

            return xMemoryRestore;
        }

        /// <summary>
        /// Rebuilds lstMemoryCells from the saved element and does nothing when the main form is
        /// absent. Loading is set for the duration, which keeps Recall from posting messages. A
        /// null node yields the default cells. Any exception ends the load silently: cells parsed
        /// so far stay, and the cell in progress is dropped.
        /// </summary>
        public static void xml_Load(ref XmlNode xMemoryRestore)
        {
            if (formWordinator.instance == null) return;
            classMemoryCell.Loading = true;
            try
            {
                lstMemoryCells.Clear();
                if (xMemoryRestore != null)
                {
                    for (int i = 0; i < xMemoryRestore.ChildNodes.Count; i++)
                    {
                        XmlNode NxLst_MemCells_Rows = xMemoryRestore.ChildNodes[i];

                        if (NxLst_MemCells_Rows == null) continue;

                        classMemoryCell cM_Cell_Selected_HeadingText = new classMemoryCell();

                        XmlNode xNx_MemCell_Heading = NxLst_MemCells_Rows.FirstChild;

                        String strHeading = xNx_MemCell_Heading.InnerText.Trim();
                        // Drops the first character whenever the heading is longer than the tag,
                        // so "_Heading 1" becomes "Heading 1".
                        cM_Cell_Selected_HeadingText.Heading = strHeading.Length > conEntryStartTag.Length ? strHeading.Substring(conEntryStartTag.Length) : strHeading;

                        // The entry list is taken as the node right after the heading, following
                        // the order xml_Save writes.
                        XmlNode xnLst_Entries = xNx_MemCell_Heading.NextSibling;

                        for (int r = 0; r < xnLst_Entries.ChildNodes.Count; r++)
                        {
                            XmlNode xnNx_Entry = xnLst_Entries.ChildNodes[r];

                            // An entry with fewer than four child nodes is read as plain text: its
                            // trimmed inner text, minus the tag, is pushed with the current time,
                            // an empty source and editing allowed.
                            if (xnNx_Entry.ChildNodes.Count < 4)
                            {
                                String strMessage = xnNx_Entry.InnerText.Trim();
                                strMessage = strMessage.Length > conEntryStartTag.Length ? strMessage.Substring(conEntryStartTag.Length) : strMessage;
                                cM_Cell_Selected_HeadingText.Push(strMessage, DateTimeStamp_Current, "", true);
                                continue;
                            }

                            // Fields are taken by position, not by name, in the order xml_Save
                            // writes them: Rtf, DateTime, Source, CanBeEdited.
                            XmlNode xnMessage = xnNx_Entry.ChildNodes[0];
                            XmlNode xnTimeDateStamp = xnNx_Entry.ChildNodes[1];
                            XmlNode xnSource = xnNx_Entry.ChildNodes[2];
                            XmlNode xnCanBeEdited = xnNx_Entry.ChildNodes[3];

                            var strMessageMemoryCellEntry = xnMessage.InnerText;
                            // Here the tag is removed only when the text actually starts with it.
                            if (strMessageMemoryCellEntry.StartsWith(conEntryStartTag))
                            {
                                strMessageMemoryCellEntry = strMessageMemoryCellEntry.Length > conEntryStartTag.Length ? strMessageMemoryCellEntry.Substring(conEntryStartTag.Length) : strMessageMemoryCellEntry;
                            }
                            Boolean bolCanBeEdited = (xnCanBeEdited != null && xnCanBeEdited.InnerText == true.ToString());
                            cM_Cell_Selected_HeadingText.Push(strMessageMemoryCellEntry,
                                xnTimeDateStamp.InnerText,
                                xnSource.InnerText,
                                bolCanBeEdited);

                        }

                        lstMemoryCells.Add(cM_Cell_Selected_HeadingText);

                    }
                }
                else
                {
                    xml_Reset();
                }
            }
            catch (Exception)
            {
            }

            classMemoryCell.Loading = false;
        }

        /// <summary>
        /// Appends, rather than replaces, ten cells titled "Heading 1" through "Heading 10", each
        /// holding one editable entry whose Rtf a scratch RichTextBox produces from "note n";
        /// callers clear the list first.
        /// </summary>
        private static void xml_Reset()
        {

            using (RichTextBox rtxTemp = new RichTextBox())
            {
                for (int i = 0; i < conMemoryCells_Max; i++)
                {
                    rtxTemp.Clear();

                    classMemoryCell cMem = new classMemoryCell();
                    lstMemoryCells.Add(cMem);

                    string strCount = (1 + i).ToString();
                    cMem.Heading = "Heading " + strCount;
                    rtxTemp.Text = "note " + strCount;
                    cMem.Push(rtxTemp.Rtf, DateTimeStamp_Current, "", true);
                }
            }
        }
        #endregion

        #region//_________________Load/Save__________________________.

        /// <summary>
        /// Reads the older delimiter-based text file whose name is derived from the main form's
        /// file. It always builds exactly conMemoryCells_Max cells, ignoring extra cell sections
        /// and leaving missing ones empty; each section's first piece is the heading and the rest
        /// are entries. Without the file it builds the same default cells as xml_Reset.
        /// </summary>
        public static void Load_ObsoleteMethod()
        {
            if (formWordinator.instance == null) return;
            classMemoryCell.Loading = true;
            lstMemoryCells.Clear();

            string strFilename = Filename_Transform(formWordinator.instance.Forms_Filename);

            List<string> lstLines = new List<string>();
            var strMemoryCellDelimiter = conFileDelimiters[(int)enuDelimiters.MemCells];

            if (File.Exists(strFilename))
            {
                string strFile = File.ReadAllText(strFilename);
                lstLines.AddRange(StringLibrary.classStringLibrary.ParseText(strFile, strMemoryCellDelimiter));

                for (int r = 0; r < conMemoryCells_Max; r++)
                {
                    classMemoryCell cMem = new classMemoryCell();

                    if (r < lstLines.Count)
                    {
                        var line = lstLines[r];
                        var strEntryDelimiter = conFileDelimiters[(int)enuDelimiters.MemCell_Entry];
                        List<string> lstEntries = StringLibrary.classStringLibrary.ParseText(line, strEntryDelimiter);
                        cMem.Heading = lstEntries[0].Replace(strEntryDelimiter, "").Replace(strMemoryCellDelimiter, "");

                        var strEntry_FieldsDelimiter = conFileDelimiters[(int)enuDelimiters.MemCell_EntryFields];
                        for (int i = 1; i < lstEntries.Count; i++)
                        {
                            var strEntry = lstEntries[i];
                            List<string> lstFields = StringLibrary.classStringLibrary.ParseText(strEntry, strEntry_FieldsDelimiter);

                            // Missing fields default to empty text, and a missing CanBeEdited
                            // field means editable.
                            string strRtf = lstFields.Count > 0 ? lstFields[0] : "";
                            string strDateTime = lstFields.Count > 1 ? lstFields[1] : "";
                            string strSource = lstFields.Count > 2 ? lstFields[2] : "";
                            string strCanBeEdited = lstFields.Count > 3 ? lstFields[3] : true.ToString();
                            bool bolCanBeEdited = strCanBeEdited == true.ToString() ? true : false;

                            strEntry = strEntry.Replace(strEntryDelimiter, "").Replace(strMemoryCellDelimiter, "");

                            cMem.Push(strEntry, strDateTime, line, bolCanBeEdited);
                        }
                    }
                    lstMemoryCells.Add(cMem);
                }
            }
            else
            {
                using (RichTextBox rtxTemp = new RichTextBox())
                {
                    for (int i = 0; i < conMemoryCells_Max; i++)
                    {
                        rtxTemp.Clear();

                        classMemoryCell cMem = new classMemoryCell();
                        lstMemoryCells.Add(cMem);

                        string strCount = (1 + i).ToString();
                        cMem.Heading = "Heading " + strCount;
                        rtxTemp.Text = "note " + strCount;
                        cMem.Push(rtxTemp.Rtf, DateTimeStamp_Current, "", true);

                    }
                }
            }

            classMemoryCell.Loading = false;

        }

        /// <summary>
        /// Upper-cases the whole path, then swaps ".BFS" for "_MemoryCells.rtx", so
        /// "c:\docs\story.bfs" becomes "C:\DOCS\STORY_MemoryCells.rtx".
        /// </summary>
        private static string Filename_Transform(string strSource)
        {
            string strFilename_Transformed = strSource.ToUpper().Replace(".BFS", "_MemoryCells.rtx");

            return strFilename_Transformed;
        }
        #endregion

        #region//_________________ pnlSelected ____________________________.

        /// <summary>
        /// Recall's target editor: the polish table's editor while that table retains focus,
        /// otherwise the focused editor.
        /// </summary>
        public static panelEditor pnlSelected
        {
            get
            {
                return groupboxPolishTable.PolishTable_RetainsFocus ? pnlPolishTableEditor : pnlFocused;
            }
        }

        private static panelEditor pnlPolishTableEditor { get { return groupboxPolishTable.pnlEditor; } }

        public static panelEditor pnlFocused { get { return formWordinator.pnlEditor_Focused; } }

        #endregion

        #region //_________________Recall() ______________________________.
        /// <summary>
        /// With text selected in rtx, only that selection's Rtf is recalled; otherwise the selected
        /// cell's current entry is.
        /// </summary>
        public void Recall()
        {

            if (rtx.SelectionLength > 0)
            {
                Recall(rtx.SelectedRtf);
            }
            else Recall(Index);
        }

        /// <summary>
        /// The argument indexes lstMemoryCells; out-of-range values do nothing, and a message is
        /// posted only when not loading.
        /// </summary>
        public void Recall(int intSubIndex)
        {
            if (intSubIndex >= 0 && intSubIndex < lstMemoryCells.Count)
            {
                classMemoryCell cMemCell = lstMemoryCells[intSubIndex];
                Recall(ref cMemCell);
                if (classMemoryCell.Loading == false) groupboxMessages.Message(cMemCell.Heading + " <- Mem Recall ", groupboxMessages.classMessage.enuMessageTypeNew.rtx);
            }
        }


        /// <summary>
        /// Peek gives null for a cell with no entry, and then nothing is inserted.
        /// </summary>
        private void Recall(ref classMemoryCell cMemCell)
        {
            classMemoryCell.classMemCell_entry cEntry = cMemCell.Peek();

            if (cEntry != null)
            {
                Recall(cEntry.Rtf);
            }
        }

        /// <summary>
        /// Guests cannot recall. The Rtf replaces the target editor's current selection, and empty
        /// text or a missing target does nothing; Write then refreshes this box.
        /// </summary>
        public void Recall(string strRecall)
        {
            if (formWordinator.eUserType == enuUserType.guest) return;
            if (pnlSelected != null && strRecall.Length > 0)
            {
                pnlSelected.rtx.SelectedRtf = strRecall;
                this.Write();
            }
        }
        #endregion

        #region//________________Store()_______________________.
        /// <summary>
        /// Stores into the selected cell by its position.
        /// </summary>
        public void Store()
        {
            Store(Index);
        }

        /// <summary>
        /// Takes the focused editor's selection, the current time, the committed Source and the
        /// Allow Edit state.
        /// </summary>
        public void Store(int intSubIndex)
        {
            string strRTF = pnlFocused.rtx.SelectedRtf;
            Store(intSubIndex, strRTF, DateTimeStamp_Current, groupboxMemoryRestore.Source, chxAllowEdit.Checked);
        }

        public void Store(int intSubIndex, string strRtf, string strTimeStamp, string strSource, bool bolCanBeEdited)
        {
            if (intSubIndex >= 0 && intSubIndex < lstMemoryCells.Count)
            {
                classMemoryCell cMemCell = lstMemoryCells[intSubIndex];
                Store(ref cMemCell, strRtf, strTimeStamp, strSource, bolCanBeEdited);
            }
        }

        /// <summary>
        /// Long date followed directly by long time with no separator between them, both in the
        /// current culture's format.
        /// </summary>
        public static string DateTimeStamp_Current
        {
            get
            {
                DateTime dtNow = DateTime.Now;
                string strDateTimeStamp = dtNow.ToLongDateString() + dtNow.ToLongTimeString();
                return strDateTimeStamp;
            }
        }


        private void Store(ref classMemoryCell cMemCell)
        {
            string strRTF = pnlFocused.rtx.SelectedRtf;
            Store(ref cMemCell, strRTF, DateTimeStamp_Current, groupboxMemoryRestore.Source, chxAllowEdit.Checked);
        }

        /// <summary>
        /// UpdateObjects resets the scroll bar to the first entry and placeObjects refits it, so
        /// the final step moves to the cell's last position.
        /// </summary>
        private void Store(ref classMemoryCell cMemCell, string strRTF, string strTimeStamp, string strSource, bool bolCanBeEdited)
        {
            cMemCell.Push(strRTF, strTimeStamp, strSource, bolCanBeEdited);
            UpdateObjects();
            placeObjects();
            vScrBar.Value = vScrBar.Maximum;
        }
        #endregion

        #region//_____________Init()_____________________________.
        /// <summary>
        /// Does nothing before a box is constructed, and stays free to run once one exists.
        /// </summary>
        public static void Init()
        {
            if (instance != null)
            {
                if (bolInit) return;
                instance.BringToFront();
                bolInit = true;
            }

        }

        #endregion

        /// <summary>
        /// On showing, falls back to the first cell when none is selected, re-lays out, rewrites
        /// and records the displayed cell. The on-screen keyboard is redisplayed on every
        /// visibility change, whether shown or hidden.
        /// </summary>
        private void GroupboxMemoryRestore_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                if (cMemCellSelected == null) if (lstMemoryCells.Count > 0) lstMemoryCells[0].Focus();
                placeObjects();
                Write();
                classMemoryCell cMem = cMemCellSelected;
                cMemCell_HeadingDisplayed(ref cMem);
                this.BringToFront();
            }
            if(panelKeyboard.instance != null && panelKeyboard.instance.Visible) panelKeyboard.instance.Display(true);
        }

        /// <summary>
        /// Reapplies the saved cell and falls back to the first cell; the saved sub-index is
        /// applied only when it passes the range check against vScrBar.Maximum. Calling the hover
        /// handler opens the search panel and starts its hide check. Initialized is set last, so
        /// the restore does not overwrite LoadValue_Index.
        /// </summary>
        public void LoadStartUp()
        {
            Index = LoadValue_Index;
            if (cMemCellSelected == null) if (lstMemoryCells.Count > 0) lstMemoryCells[0].Focus();
            placeObjects();
            if (cMemCellSelected != null)
            {
                if (LoadValue_SubIndex >= 0 && LoadValue_SubIndex < vScrBar.Maximum) vScrBar.Value = LoadValue_SubIndex;
            }
            BtnSearch_MouseEnter(btnSearch, new EventArgs());
            Initialized = true;
        }

        public static int LoadValue_Index { set { _intLoadValue_Index = value; } get { return _intLoadValue_Index; } }
        public static int LoadValue_SubIndex { set { _intLoadValue_SubIndex = value; } get { return _intLoadValue_SubIndex; } }

        /// <summary>
        /// Lays out every child, then refits the scroll bar and redraws. The button row sits at
        /// y=15, and the search button takes rtx.Top as it stands before rtx is moved later in this
        /// method. The search panel is sized around its label, box and button, right-aligned to
        /// that button and kept in front. rtx starts at x=23 and, like the scroll bar, fills to the
        /// bottom.
        /// </summary>
        public void placeObjects()
        {
            int intCtlOffset = 5;
            int intRowOffset = 15;

            int intLeftAlign = 0;

            btn_Recall.Location = new Point(0, intRowOffset);
            btn_Store.Location = new Point(btn_Recall.Right + intCtlOffset, btn_Recall.Top);
            btn_Delete.Location = new Point(btn_Store.Right + intCtlOffset, btn_Recall.Top);
            btn_File.Location = new Point(btn_Delete.Right + intCtlOffset, btn_Delete.Top);
            btnSearch.Location = new Point(this.Width - btnSearch.Width - 15, rtx.Top + 3);


            intCtlOffset = 2;
            lblSearch.Location = new Point(intCtlOffset, intCtlOffset);
            rtxSearch.Location = new Point(lblSearch.Right, lblSearch.Top);
            rtxSearch.Width = this.Width / 4;
            rtxSearch.Height = 20;
            // The width reserves room for btnSearch, which is placed over the panel's right end
            // and brought to the front.
            pnlSearch.Size = new Size(rtxSearch.Right + btnSearch.Width + intCtlOffset, rtxSearch.Bottom + intCtlOffset);
            pnlSearch.Location = new Point(btnSearch.Right - pnlSearch.Width,
                                           btnSearch.Top - intCtlOffset);
            pnlSearch.Visible = ShowSearchPanel;
            pnlSearch.BringToFront();
            btnSearch.BringToFront();

            lblSource.Location = new Point(btn_Recall.Left, btn_Recall.Bottom);
            rtxSource.Location = new Point(lblSource.Right, lblSource.Top);
            chxAllowEdit.Location = new Point(this.Width - chxAllowEdit.Width, lblSource.Top);
            // The source box fills the gap up to the check box, clamped at 0 when the box is too
            // narrow.
            int intRtxSourceWidth = chxAllowEdit.Left - rtxSource.Left;
            if (intRtxSourceWidth < 0) intRtxSourceWidth = 0;
            rtxSource.Size = new Size(intRtxSourceWidth, lblSource.Height + 5);



            lblMemCellIntro.Location = new Point(intLeftAlign, rtxSource.Bottom);
            rtx.Location = new Point(23, lblMemCellIntro.Bottom);

            picHeading.Location = new Point(btn_File.Right + 2, 0);
            picHeading.Width = this.Width - picHeading.Left;
            picHeading.Height = rtxSource.Top - picHeading.Top;
            vScrBar.Location = new Point(this.Width - vScrBar.Width, rtx.Top);
            rtx.Height = vScrBar.Height = (this.Height - rtx.Top);
            rtx.Width = vScrBar.Left - rtx.Left;

            picSelector.Location = new Point(0, lblMemCellIntro.Bottom + intCtlOffset);
            picSelector.DrawBaseImage();



            // Keeps the scroll position but clamps it to the selected cell's entries: at position
            // 7 with a 5-entry cell it becomes 4; an empty or missing cell gives a range of 0 to
            // 0.
            int intMinimum = 0;
            int intMaximum = (cMemCellSelected != null) ? (cMemCellSelected.Count - 1) : intMinimum;
            if (intMaximum < intMinimum) intMaximum = intMinimum;
            int intTemp = vScrBar.Value;
            vScrBar.Minimum = intMinimum;
            vScrBar.Maximum = intMaximum;
            if (intTemp > intMaximum) intTemp = intMaximum;
            if (intTemp < intMinimum) intTemp = intMinimum;
            vScrBar.Value = intTemp;

            Write();
            picHeading_Draw();
            // Recall is hidden only for user type none.
            btn_Recall.Visible = (formWordinator.eUserType != enuUserType.none);

        }

        public void Write()
        {
            Write_rtx();
            Heading_Write();
        }

        /// <summary>
        /// Loads the selected cell's current entry into rtx, gives all of its text a right indent
        /// of 15, moves the caret to the start and shows "source : time - Can Be Edited" above it.
        /// Bad Rtf throws and is swallowed, leaving the previous content. Assigning Rtf raises
        /// TextChanged, so Rtx_TextChanged runs unless IgnoreRtx_TextChanged is set.
        /// </summary>
        public void Write_rtx()
        {

            if (Index >= 0 && Index < lstMemoryCells.Count)
            {
                classMemoryCell cMemCell = cMemCellSelected;
                if (cMemCellSelected != null)
                {
                    classMemoryCell.classMemCell_entry cEntry = cMemCell.Peek();

                    if (cEntry != null)
                    {
                        try
                        {
                            rtx.Rtf = cEntry.Rtf;
                            rtx.SelectAll();
                            rtx.RightMargin = 0;
                            rtx.SelectionRightIndent = 15;
                            rtx.Select(0, 0);
                            lblMemCellIntro.Text = cEntry.Source + " : " + cEntry.TimeStamp + " - " + (cEntry.CanBeEdited ? "Can Be Edited" : "Cannot Be Edited");
                        }
                        catch (Exception) { }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the group box caption; the third cell at entry 2 of 4 reads "Memory : 3  (2/4)",
        /// and an empty cell shows "(0/0)".
        /// </summary>
        public void Heading_Write()
        {
            if (Index >= 0 && Index < lstMemoryCells.Count)
            {
                string str = "";

                str = "Memory : " + (1 + Index) + "  (" + (cMemCellSelected.Count > 0 ? (cMemCellSelected.SubIndex + 1).ToString() : "0") + "/" + cMemCellSelected.Count + ")";

                this.Text = str;

            }
        }

        /// <summary>
        /// The setter switches cells only for a different, in-range value, and records the assigned
        /// value into LoadValue_Index once Initialized. The getter returns 0 for an empty list,
        /// selects the first cell when none is selected, and returns -1 when the selected cell is
        /// no longer in the list.
        /// </summary>
        public int Index
        {
            set
            {
                if (Index != value && value >= 0 && value < lstMemoryCells.Count)
                {
                    cMemCellSelected = lstMemoryCells[value];
                    Write();
                }
                if (Initialized) LoadValue_Index = value;

            }

            get
            {
                if (lstMemoryCells.Count == 0) return 0;
                else
                {
                    if (cMemCellSelected == null) cMemCellSelected = lstMemoryCells[0];

                    return lstMemoryCells.IndexOf(cMemCellSelected);
                }


            }
        }



        public bool Initialized
        {
            set { if (bolInitialized != value) { bolInitialized = value; } }
            get { return bolInitialized; }
        }

        /// <summary>
        /// Reads the snapshot taken when cMemCellSelected was last set.
        /// </summary>
        public static int SubIndex
        {
            get { return intMemCellSelected_SubIndex; }
        }

        /// <summary>
        /// The selection is stored in picSelector; setting it also copies the cell's SubIndex into
        /// the static snapshot.
        /// </summary>
        public classMemoryCell cMemCellSelected
        {
            get
            {
                return picSelector.cMemoryCell_Selected;

            }
            set
            {
                picSelector.cMemoryCell_Selected = value;

                if (picSelector != null)
                    if (picSelector.cMemoryCell_Selected != null)
                    {
                        intMemCellSelected_SubIndex = picSelector.cMemoryCell_Selected.SubIndex;
                    }
            }
        }
    }
}
