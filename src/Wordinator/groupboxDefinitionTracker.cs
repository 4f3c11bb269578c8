/*
 * Shows a scrollable list of dictionary headings beside a definition panel inside the Definition
 * Tracker tab page, and keeps that list on the word an editor's selection sits on. Records come
 * from classDefinitionTracker and are read through per-dictionary alphabetical and
 * reverse-alphabetical record files; this control opens and holds the streams for those files. The
 * scroll bar's value is the record index of the first heading shown. The search box, a timed event
 * ticket, word-list clicks, order-style changes and dictionary changes all lead to JumpTo. JumpTo
 * fetches records, sets lstWords and cSelected, and moves the scroll bar, and setting cSelected
 * loads that heading's definition file into the definition panel. Much of the state is static and
 * reaches the tracker through instance, which each constructor run sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using ObdeRen;
using StringLibrary;
using Math3;

namespace Wordinator
{
    public class groupboxDefinitionTracker : GroupBox
    {
        /// <summary>
        /// Set by each constructor run. Static members such as Highlight, eOrderStyle and
        /// tmrDefinitionTracker_Reset act on this tracker and skip their work while it is null.
        /// </summary>
        public static groupboxDefinitionTracker instance = null;
        /// <summary>
        /// Ticket on the shared event controller whose handler, TmrDefinitionTracker_Tick, follows
        /// the editor's word. tmrDefinitionTracker_Reset reschedules it.
        /// </summary>
        private static classEventController.classEventTicket cEventTicket_DefinitionTracker = null;
        /// <summary>
        /// Ticket that checks the cursor to return the word list's click action to Idle once the
        /// cursor leaves the list.
        /// </summary>
        private static classEventController.classEventTicket cEventTicket_DefinitionTracker_MouseActionReset = null;

        /// <summary>
        /// Chooses between the dull and highlight color pairs below; the two pairs are the same two
        /// colors swapped.
        /// </summary>
        static private bool bolHighlight = false;
        static private Color clrForecolor_Dull = Color.White;
        static private Color clrBackcolor_Dull = Color.Blue;
        static private Color clrForecolor_Highlight = Color.Blue;
        static private Color clrBackcolor_Highlight = Color.White;
        static private string strSelectedWord = "";

        public groupboxDefinitionTracker()
        {
            // Published before any child control is built, so static members reached from the
            // handlers wired below find this tracker.
            instance = this;
            groupboxDefinitionTracker grbMyRef = this;
            this.BackColor = cKeyboard.BackColor;
            this.ForeColor = cKeyboard.ForeColor;
            // The word list receives a reference to this tracker, and its MouseDown drives
            // DefinitionTracker_MouseClick.
            mbpWordList = new MultiButtonPic_DefinitionTracker(ref grbMyRef);
            mbpWordList.MouseDown += DefinitionTracker_MouseClick;
            this.Controls.Add(splMain);
            splMain.Dock = DockStyle.Fill;
            splMain.Panel1.Controls.Add(mbpWordList);
            splMain.Panel1.Controls.Add(vScrBar);
            vScrBar.ValueChanged += VScrBar_ValueChanged;
            mbpWordList.BringToFront();

            // pnlDefPort is still null here, so the cDictionary getter yields null and the first
            // search result starts with no dictionary and an empty word.
            classDictionary cDictionary_Temp = cDictionary;
            classSearchResult cSearchResult = new classSearchResult(ref cDictionary_Temp, "");
            pnlDefPort = new panelDefinitionPort(ref cSearchResult);
            pnlDefPort.Queue_Index = 0;
            pnlDefPort.cmbHeadings.Hide();
            pnlDefPort.Bar_PopUpAtLoadWord = false;
            pnlDefPort.Heading_BackColor = Color.Green;
            pnlDefPort.Heading_ForeColor = Color.Yellow;

            pnlSearch.Controls.Add(btnOrderStyler);
            btnOrderStyler.Click += BtnOrderStyler_Click;
            btnOrderStyler.MouseWheel += BtnOrderStyler_MouseWheel;
            pnlDefPort.rtx.MouseLeave += rtx_MouseLeave;

            btnDefPort_ButtonList_Add.Text = "_";
            // The add button is a square 6 pixels shorter than the button strip, set 3 pixels in
            // from the strip's top and right edges and anchored right so it stays there on resize.
            // For a 30-pixel strip it is 24 by 24 at x = width - 27.
            int intButtonSize = pnlDefPort.pnlButtons.Height - 6;
            btnDefPort_ButtonList_Add.Size = new Size(intButtonSize, intButtonSize);
            btnDefPort_ButtonList_Add.Location = new Point(pnlDefPort.pnlButtons.Width - 3 - btnDefPort_ButtonList_Add.Width, 3);
            btnDefPort_ButtonList_Add.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            pnlDefPort.pnlButtons.Controls.Add(btnDefPort_ButtonList_Add);
            btnDefPort_ButtonList_Add.Click += BtnDefPort_ButtonList_Add_Click;

            pnlDefinitionRegion.Controls.Add(pnlDefPort);
            pnlDefinitionRegion.Controls.Add(pnlSearch);
            splMain.Panel2.Controls.Add(pnlDefinitionRegion);
            pnlDefinitionRegion.Dock = DockStyle.Fill;
            pnlDefinitionRegion.SizeChanged += PnlDefinitionRegion_SizeChanged;

            pnlSearch.Controls.Add(lblSearch);
            lblSearch.Text = "Search this";
            lblSearch.AutoSize = true;
            lblSearch.MouseDown += LblSearch_MouseDown;

            pnlSearch.Controls.Add(rtxSearch);
            rtxSearch.Font = lblSearch.Font = new Font("Arial", 10f);
            rtxSearch.KeyDown += rtxSearch_KeyDown;
            rtxSearch.KeyUp += rtxSearch_KeyUp;
            rtxSearch.DoubleClick += RtxSearch_DoubleClick;
            rtxSearch.GotFocus += RtxSearch_GotFocus;
            rtxSearch.LostFocus += RtxSearch_LostFocus;
            pnlSearch.Height = rtxSearch.Height;
            pnlSearch.SizeChanged += PnlSearch_SizeChanged;

            this.Controls.Add(proBar);
            proBar.Minimum = 0;
            proBar.Maximum = 100;
            proBar.Value = 0;
            proBar.Hide();

            // Both tickets use the main form's event controller. The 850 ms condition delay spaces
            // the word-follow runs, and the 200 ms delay spaces the cursor checks for the
            // click-action reset.
            classEventController cEventController_Temp = cEventController;
            cEventTicket_DefinitionTracker = new classEventController.classEventTicket(ref cEventController_Temp, "grbDefinitionTracker_timer");
            cEventTicket_DefinitionTracker.Milliseconds_ConditionTestDelay = 850;
            cEventTicket_DefinitionTracker.eventHandler = new EventHandler(TmrDefinitionTracker_Tick);
            cEventTicket_DefinitionTracker_MouseActionReset = new classEventController.classEventTicket(ref cEventController_Temp, "grbDefTracker_MouseActionReset");
            cEventTicket_DefinitionTracker_MouseActionReset.eventHandler = new EventHandler(tmrDefinitionTracker_MouseActionReset_Tick);
            cEventTicket_DefinitionTracker_MouseActionReset.Milliseconds_ConditionTestDelay = 200;

            // The dictionary selection box fills the whole tracker and starts hidden. A right
            // click in the word list shows it, and the cursor leaving its list hides it again.
            this.Controls.Add(grbDefinitionTracker_DictionarySelection);
            grbDefinitionTracker_DictionarySelection.Dock = DockStyle.Fill;
            grbDefinitionTracker_DictionarySelection.BackColor = Color.Azure;
            grbDefinitionTracker_DictionarySelection.Hide();
            grbDefinitionTracker_DictionarySelection.BringToFront();
            grbDefinitionTracker_DictionarySelection.VisibleChanged += GrbDefinitionTracker_DictionarySelection_VisibleChanged;
            grbDefinitionTracker_DictionarySelection.Controls.Add(lbxDefinitionTracker_DictionarySelection);
            lbxDefinitionTracker_DictionarySelection.Dock = DockStyle.Fill;
            lbxDefinitionTracker_DictionarySelection.Items.Clear();
            lbxDefinitionTracker_DictionarySelection.MouseClick += LbxDefinitionTracker_DictionarySelection_MouseClick;
            lbxDefinitionTracker_DictionarySelection.MouseLeave += LbxDefinitionTracker_DictionarySelection_MouseLeave;

            this.Show();
            this.SizeChanged += GroupboxDefinitionTracker_SizeChanged;
            this.LocationChanged += GroupboxDefinitionTracker_LocationChanged;
            this.VisibleChanged += GroupboxDefinitionTracker_VisibleChanged;

            // The tracker adds itself to its tab page and fills it, so the tab page has to exist
            // before construction.
            classTabPageManager.ck_TabPage tbPg = classTabPageManager.ck_TabPage.tbPg_Definition_Tracker;
            tbPg.Controls.Add(this);
            this.Dock = DockStyle.Fill;
        }

        public static panelEditor pnlEditor_Focused
        {
            get
            {
                return formWordinator.pnlEditor_Focused;
            }
        }

        public static classEventController cEventController
        {
            get
            {
                return formWordinator.cEventController;
            }
        }

        /// <summary>
        /// Recolors the tracker with the highlight or dull pair only when the value actually
        /// changes.
        /// </summary>
        static public bool Highlight
        {
            get
            {
                return bolHighlight;
            }
            set
            {
                if (bolHighlight != value)
                {
                    bolHighlight = value;
                    highlight_SetColors();
                }
            }
        }
        static private void highlight_SetColors()
        {
            if (instance != null)
            {
                instance.BackColor = Highlight ? clrBackcolor_Highlight : clrBackcolor_Dull;
                instance.ForeColor = Highlight ? clrForecolor_Highlight : clrForecolor_Dull;
            }
        }

        /// <summary>
        /// Assigns only when the text differs. eOrderStyle reads this word so that it can search
        /// again after a reorder.
        /// </summary>
        public static string SelectedWord
        {
            get
            {
                return strSelectedWord;
            }
            set
            {
                if (string.Compare(strSelectedWord, value) != 0)
                {
                    strSelectedWord = value;
                }
            }
        }

        public enum enuOrderStyle
        {
            Alphabetical,
            ReverseAlphabetical,
        }
        private static enuOrderStyle _eOrderStyle = enuOrderStyle.Alphabetical;
        /// <summary>
        /// Changing the order style re-runs the search for the selected word, so the list shows
        /// that word from the other record file. When no word is selected, the list is re-read from
        /// the current position instead.
        /// </summary>
        static public enuOrderStyle eOrderStyle
        {
            get
            {
                return _eOrderStyle;
            }
            set
            {
                if (_eOrderStyle != value)
                {
                    // The word is captured before the switch, so the search below looks it up
                    // under the newly chosen order.
                    string strWord = strSelectedWord;
                    _eOrderStyle = value;
                    try
                    {
                        if (instance != null && strWord != null && !System.Threading.Thread.CurrentThread.IsThreadPoolThread)     // the tracker's build sets it from its worker thread : no display then
                        {
                            instance.btnOrderStyler.Text
                                                           = eOrderStyle == enuOrderStyle.Alphabetical ? ">"
                                                                                                        : "<";
                            // Clearing the remembered word stops JumpTo from skipping a search for
                            // the same word it handled before the switch.
                            instance.strJumpTo_LastWord = "";
                            instance.Search(strWord);
                            if (strWord.Trim().Length == 0) instance.VScrBar_ValueChanged(instance, EventArgs.Empty);     // no word selected : the list is read again in the new order
                            instance.mbpWordList.Buttons_Rebuild();
                            instance.mbpWordList.Refresh();
                        }
                    }
                    catch (Exception) { }
                }
            }
        }

        /// <summary>
        /// Shortcut to the shared record store, which reads and builds the per-dictionary record
        /// files.
        /// </summary>
        static public classDefinitionTracker cRecords
        {
            get
            {
                return classDefinitionTracker.instance;
            }
        }

        /// <summary>
        /// The last zoom the user left on the definition text. ShowDefinition reapplies it after
        /// each load.
        /// </summary>
        private static float _sngZoomFactor = 1;
        public static float ZoomFactor
        {
            get
            {
                return _sngZoomFactor;
            }
            set
            {
                _sngZoomFactor = value;
            }
        }

        /// <summary>
        /// TopIndex drops out-of-range values, so scrolling past either end does nothing.
        /// </summary>
        public void Scroll_Up()
        {
            TopIndex -= 1;
        }

        public void Scroll_Down()
        {
            TopIndex += 1;
        }


        private MultiButtonPic_DefinitionTracker mbpWordList = null;

        /// <summary>
        /// Assigning a list rebuilds the word buttons and re-reads the selection unless both the
        /// old and new lists are empty. For example, 12 records replacing 12 records still
        /// refreshes, but 0 replacing 0 does not. The buttons are rebuilt before the selection is
        /// read from them.
        /// </summary>
        public List<classDefinitionTracker.classDefinitionTracker_Record> lstWords
        {
            get
            {
                return _lstWords;
            }
            set
            {
                if (_lstWords.Count != value.Count || _lstWords.Count > 0 && value.Count > 0)
                {
                    _lstWords = value;
                    Reset();
                    cSelected_Set();
                }
            }
        }
        private List<classDefinitionTracker.classDefinitionTracker_Record> _lstWords = new List<classDefinitionTracker.classDefinitionTracker_Record>();

        /// <summary>
        /// Its Value is the record index of the topmost word shown. Its Maximum comes from the
        /// dictionary's entry count in VScrBar_SetToDictionary.
        /// </summary>
        private VScrollBar vScrBar = new VScrollBar();

        public static void tabBringToFront()
        {
            if (classTabPageManager.ck_TabPage.tbPg_Definition_Tracker != null)
            {
                classTabPageManager.ck_TabPage.tbPg_Definition_Tracker.BringToFront();
            }
        }

        /// <summary>
        /// Refills the word list from the scroll position. It retitles the tracker with the
        /// position and the total number of entries, then fetches as many records as the list can
        /// show, starting at that index.
        /// </summary>
        private void VScrBar_ValueChanged(object sender, EventArgs e)
        {
            // Nothing is read while the tracker is hidden, while there is no dictionary, or before
            // both order streams have been opened by the cDictionary setter.
            if (!this.Visible) return;
            if (cDictionary == null) return;
            if (fsRecords_AlphaOrder == null || fsRecords_ReverseAlphaOrder == null) return;
            classDefinitionTracker cRecords = classDefinitionTracker.instance;
            if (cRecords == null) return;
            string strNumFormat = "000,000,000,000";
            // Both numbers pass through classStringLibrary.NumeralFormat with the same grouped
            // mask.
            string text = cDictionary.Heading.Trim() + ": (" + classStringLibrary.NumeralFormat(vScrBar.Value, strNumFormat) + " / " + classStringLibrary.NumeralFormat(cDictionary.cDefinitionTrackerInfo.NumEntries, strNumFormat) + ")";
            this.Text = text;
            classDictionary cDictionary_Temp = cDictionary;
            int intNumEntries = classDefinitionTracker.NumEntries(ref cDictionary_Temp);
            // Fetches only when the position lies inside the entry count. That count is read fresh
            // here, not taken from the cached NumEntries used in the title.
            if (vScrBar.Value >= 0 && vScrBar.Value < intNumEntries)
            {
                lstWords = classDefinitionTracker.Get(ref cDictionary_Temp, vScrBar.Value, mbpWordList.NumWordsDisplayed);

            }
        }

        private string strJumpTo_LastWord = "";
        /// <summary>
        /// Looks the word up in the current order's record file and moves the list so the found
        /// record is on top. Search, the timer tick, word-list clicks, order changes and dictionary
        /// changes all come through here.
        /// </summary>
        public void JumpTo(string strWord)
        {
            if (!this.Visible) return;
            if (strWord == null) return;
            // A repeat of the word stored by the previous call returns at once, so the timer tick
            // does not refetch while the caret stays on one word. Callers clear strJumpTo_LastWord
            // to force a refetch.
            if (string.Compare(strWord, strJumpTo_LastWord) == 0) return;

            strWord = strWord.Trim();
            classDictionary cDictionary_Temp;
            // In reverse order the word is looked up spelled backwards, so 'ship' becomes 'pihs'.
            if (eOrderStyle == enuOrderStyle.ReverseAlphabetical)
            {
                char[] chrs = strWord.ToCharArray();
                Array.Reverse(chrs);
                strWord = new string(chrs);
            }
            // The word is stored before the empty-word check, so even an empty lookup replaces the
            // remembered word.
            strJumpTo_LastWord = strWord;
            strWord = strWord.Trim();
            if (strWord.Length == 0) return;

            cDictionary_Temp = pnlDefPort.cDictionary;
            try
            {
                // Setting lstWords may already rebuild the buttons and read the selection. For a
                // non-empty result the calls below repeat both steps and then scroll.
                lstWords = classDefinitionTracker.Get(ref cDictionary_Temp, strWord, mbpWordList.NumWordsDisplayed);

                if (lstWords.Count > 0)
                {
                    cSelected_Set();
                    Reset();
                    // The first record's index moves the scroll bar only when it lies below
                    // Maximum. That change raises ValueChanged, and VScrBar_ValueChanged then
                    // refetches from the new top.
                    if (lstWords[0].Index >= vScrBar.Minimum && lstWords[0].Index < vScrBar.Maximum)
                        TopIndex = lstWords[0].Index;
                }
            }
            catch (System.Exception) { }
            // The heading is refreshed even when the lookup threw or found nothing.
            pnlDefPort.Heading_Set();
        }

        /// <summary>
        /// Reads and sets the scroll position. Values outside Minimum..Maximum (inclusive) are
        /// dropped rather than clamped.
        /// </summary>
        public int TopIndex
        {
            get
            {
                return vScrBar.Value;
            }
            set
            {
                if (value >= vScrBar.Minimum && value <= vScrBar.Maximum)
                    vScrBar.Value = value;
            }
        }

        /// <summary>
        /// Copies the word list's selected heading into cSelected, whose setter loads that
        /// heading's definition.
        /// </summary>
        public void cSelected_Set()
        {
            cSelected = mbpWordList.SelectedHeading;
        }

        private static int _intDefaultDictionaryIndex = 0;
        /// <summary>
        /// Index in classDictionary.lstDictionaries of the dictionary opened last. The cDictionary
        /// setter keeps it current.
        /// </summary>
        static public int DefaultDictionaryIndex
        {
            get
            {
                return _intDefaultDictionaryIndex;
            }
            set
            {
                _intDefaultDictionaryIndex = value;
            }
        }

        public panelDefinitionPort pnlDefPort = null;
        /// <summary>
        /// Startup layout values shared by all trackers; see classInitState.
        /// </summary>
        public static classInitState cInitState = new classInitState();

        GroupBox grbDefinitionTracker_DictionarySelection = new GroupBox();
        ListBox lbxDefinitionTracker_DictionarySelection = new ListBox();
        SplitContainer splMain = new SplitContainer();
        Button btnDefPort_ButtonList_Add = new Button();
        Panel pnlDefinitionRegion = new Panel();
        Label lblSearch = new Label();
        RichTextBox rtxSearch = new RichTextBox();
        Panel pnlSearch = new Panel();
        Button btnOrderStyler = new Button();

        static private panelKeyboard.classKeyboardColor _cKeyboardColor = null;
        /// <summary>
        /// Created on first read with yellow text on green. The constructor copies these colors
        /// onto the tracker.
        /// </summary>
        static public panelKeyboard.classKeyboardColor cKeyboard
        {
            get
            {
                if (_cKeyboardColor == null)
                {
                    _cKeyboardColor = new panelKeyboard.classKeyboardColor();
                    _cKeyboardColor.ForeColor = Color.Yellow;
                    _cKeyboardColor.BackColor = Color.Green;
                }
                return _cKeyboardColor;
            }
            set
            {
                _cKeyboardColor = value;
            }
        }

        /// <summary>
        /// Runs only once. The splitter handler is wired and layout is enabled only here, so
        /// placeObjects does nothing until Init has been called.
        /// </summary>
        public void Init()
        {
            if (bolInit) return;
            splMain.SplitterMoved += SplMain_SplitterMoved;
            bolInit = true;
            placeObjects();
        }

        public ObdeRen.progressbar proBar = new ObdeRen.progressbar();
        private bool bolShowWordList = true;
        /// <summary>
        /// Holds the value from the last SplitterMoved. The setter ignores writes until the main
        /// form has finished initializing.
        /// </summary>
        static private int _intSplitterDistance = 123;
        static public int SplitterDistance
        {
            get
            {
                return _intSplitterDistance;
            }
            set
            {
                if (!formWordinator.bolInit) return;
                _intSplitterDistance = value;
            }
        }
        static private int _intHeight_Docked = 450;
        static public int Height_Docked
        {
            get
            {
                return _intHeight_Docked;
            }
            set
            {
                _intHeight_Docked = value;
            }
        }

        /// <summary>
        /// Copies the definition panel into a new entry on the words-never-searched button list.
        /// The entry carries the selected heading as its search text, or the literal 'NULL' when
        /// nothing is selected.
        /// </summary>
        private void BtnDefPort_ButtonList_Add_Click(object sender, EventArgs e)
        {
            panelDefinitionPort pnlDefPort_Copy = pnlDefPort.Copy();
            pnlDefPort_Copy.cSearchResult.Find = cSelected != null ? cSelected.strHeading : "NULL";
            pnlDefPort_Copy.cSearchResult.cDictionary = pnlDefPort_Copy.cDictionary = cDictionary; // my pnlDefPort is storing my word before the result is found
            groupboxWordsNeverSearched.instance.mbpDefPort_ButtonList_Insert(ref pnlDefPort_Copy);
        }

        private void GroupboxDefinitionTracker_LocationChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Records the definition text's zoom each time the cursor leaves it, so the next
        /// definition loaded opens at the same zoom.
        /// </summary>
        private void rtx_MouseLeave(object sender, EventArgs e)
        {
            RichTextBox rtx = (RichTextBox)sender;
            ZoomFactor = rtx.ZoomFactor;
        }

        private void RtxSearch_LostFocus(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Points the on-screen keyboard at the search box while the box has focus.
        /// </summary>
        private void RtxSearch_GotFocus(object sender, EventArgs e)
        {
            panelKeyboard.rtxUI = rtxSearch;
        }

        private void RtxSearch_DoubleClick(object sender, EventArgs e)
        {
            RichTextBox rtxSearch = (RichTextBox)sender;
            Search(rtxSearch.Text.Trim());
        }

        private void BtnOrderStyler_MouseWheel(object sender, MouseEventArgs e)
        {
            // scroll when mouse is over ordering change button
            if (e.Delta > 0) mbpWordList.scroll_Up();
            else mbpWordList.scroll_Down();
        }

        /// <summary>
        /// Steps through the two order styles. (1 + 0) % 2 = 1 turns Alphabetical into
        /// ReverseAlphabetical, and (1 + 1) % 2 = 0 turns it back. The eOrderStyle setter then
        /// searches again.
        /// </summary>
        private void BtnOrderStyler_Click(object sender, EventArgs e)
        {
            int intOrderStyle = (int)eOrderStyle;
            intOrderStyle = (1 + intOrderStyle) % 2;
            eOrderStyle = (enuOrderStyle)intOrderStyle;
        }

        private void rtxSearch_MouseClick(object sender, MouseEventArgs e)
        {
        }

        private void MnuShowWordList_Toggle_Click(object sender, EventArgs e)
        {
            ShowWordList = !ShowWordList;
        }

        /// <summary>
        /// When a word is under the mouse in the definition panel, the menu is left as it is.
        /// Otherwise it is rebuilt to hold only the word-list toggle, or nothing at all while the
        /// dictionary selection box is showing.
        /// </summary>
        private void ContextMenu_Popup(object sender, EventArgs e)
        {
            if (pnlDefPort.cWordUnderMouse != null) return;
            mnuShowWordList_Toggle.Checked = ShowWordList;
            mnuShowWordList_Toggle.Text = "Show Word List";
            this.ContextMenu.MenuItems.Clear();
            if (!grbDefinitionTracker_DictionarySelection.Visible)
                this.ContextMenu.MenuItems.Add(mnuShowWordList_Toggle);
        }

        private int _intPopUp_Index = -1;
        /// <summary>
        /// Loads the record at this index of lstWords straight into the definition text. The load
        /// is skipped while the progress bar shows or when the index is outside the list, but the
        /// stored index still changes in those cases.
        /// </summary>
        public int PopUp_Index
        {
            get
            {
                return _intPopUp_Index;
            }
            set
            {
                if (PopUp_Index != value)
                {
                    _intPopUp_Index = value;
                    if (proBar.Visible) return;
                    if (_intPopUp_Index < 0 || _intPopUp_Index >= lstWords.Count) return;
                    string strFilename = classFileContent.getFileNameAndDirectory(cDictionary.strSourceDirectory, lstWords[PopUp_Index].Filename);
                    pnlDefPort.rtx.LoadFile(strFilename);
                }
            }
        }

        private MenuItem mnuShowWordList_Toggle = new MenuItem();

        /// <summary>
        /// A change moves the definition region in or out of the splitter and resets the definition
        /// panel's queue position to 0.
        /// </summary>
        public bool ShowWordList
        {
            get
            {
                return bolShowWordList;
            }
            set
            {
                if (bolShowWordList != value)
                {
                    bolShowWordList = value;
                    placeObjects();
                    pnlDefPort.Queue_Index = 0;
                }
            }
        }

        private bool _bolInit = false;
        /// <summary>
        /// Set once by Init; it gates placeObjects.
        /// </summary>
        private bool bolInit
        {
            get
            {
                return _bolInit;
            }
            set
            {
                if (_bolInit != value)
                {
                    _bolInit = value;
                }
            }
        }

        /// <summary>
        /// Lays out the progress bar, the definition region and the word list, then fits the scroll
        /// bar to the dictionary. The bring-to-front calls at the end keep the selection box and
        /// the progress bar above the rest.
        /// </summary>
        public void placeObjects()
        {
            if (!bolInit) return;
            proBar.Width = this.Width;
            proBar.Location = new Point(0, 15);
            PlaceObjects_pnlDefinitionRegion();

            // With the word list shown, the definition region sits in the splitter's right panel.
            // The 10-pixel scroll bar hugs the left panel's right edge and the word list fills the
            // rest, so a 123-pixel panel gives a list 113 pixels wide.
            if (ShowWordList)
            {
                splMain.Panel2.Controls.Add(pnlDefinitionRegion);
                vScrBar.Width = 10;
                vScrBar.Height = splMain.Panel1.Height;
                vScrBar.Top = 0;
                vScrBar.Left = splMain.Panel1.Width - vScrBar.Width;
                mbpWordList.Location = new Point(0, 0);
                mbpWordList.Height = vScrBar.Height;
                mbpWordList.Width = vScrBar.Left;
            }
            else
            {
                // With the list hidden, the region moves onto the tracker itself and is brought
                // over the splitter, covering the word list.
                this.Controls.Add(pnlDefinitionRegion);
                pnlDefinitionRegion.BringToFront();
            }

            VScrBar_SetToDictionary();
            // The list box is sized to its group box, less its left offset on both sides
            // horizontally and less its left and top offsets vertically.
            lbxDefinitionTracker_DictionarySelection.Size = new Size(grbDefinitionTracker_DictionarySelection.Width - lbxDefinitionTracker_DictionarySelection.Left * 2,
                                                                     grbDefinitionTracker_DictionarySelection.Height - lbxDefinitionTracker_DictionarySelection.Left - lbxDefinitionTracker_DictionarySelection.Top);
            grbDefinitionTracker_DictionarySelection.BringToFront();

            proBar.BringToFront();
        }

        /// <summary>
        /// Stacks the search row above the definition panel, with both taking the region's width.
        /// The search box is one measured text line tall, scaled by its zoom, and the row takes the
        /// height of the taller of the order button and the search box.
        /// </summary>
        public void PlaceObjects_pnlDefinitionRegion()
        {
            pnlDefPort.Dock = DockStyle.None;
            pnlSearch.Width = pnlDefPort.Width = pnlDefinitionRegion.Width;
            Size szeMeasure = TextRenderer.MeasureText("Measuretexty", rtxSearch.SelectionFont);
            rtxSearch.Height = (int)(szeMeasure.Height * rtxSearch.ZoomFactor);
            pnlSearch.Height = btnOrderStyler.Height > rtxSearch.Height ? btnOrderStyler.Height : rtxSearch.Height;
            lblSearch.AutoSize = true;
            btnOrderStyler.AutoSize = true;
            btnOrderStyler.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnOrderStyler.Text = eOrderStyle == enuOrderStyle.Alphabetical ? ">" : "<";
            btnOrderStyler.Location = new Point(3, 000);
            // The label and search box are centered vertically in the row; a 20-pixel box in a
            // 26-pixel row sits 3 pixels down.
            lblSearch.Location = new Point(btnOrderStyler.Right,
                                           (pnlSearch.Height - lblSearch.Height) / 2);
            rtxSearch.BackColor = Color.Pink;
            rtxSearch.Location = new Point(lblSearch.Right,
                                            (pnlSearch.Height - rtxSearch.Height) / 2);

            Point ptmCaret = rtxSearch.GetPositionFromCharIndex(0);
            pnlSearch.Top = 0;
            // The definition panel starts just below the order button and takes the rest of its
            // parent's height.
            pnlDefPort.Top = btnOrderStyler.Bottom;
            pnlDefPort.Height = pnlDefPort.Parent.Height - pnlDefPort.Top;
            pnlDefinitionRegion.Height = pnlDefinitionRegion.Parent.Height - pnlDefinitionRegion.Top;
        }

        /// <summary>
        /// Re-lays out the search row and definition panel whenever the region is resized.
        /// </summary>
        private void PnlDefinitionRegion_SizeChanged(object sender, EventArgs e)
        {
            PlaceObjects_pnlDefinitionRegion();
        }

        /// <summary>
        /// On a search-row resize, the label goes to the top-left corner and the search box takes
        /// the rest of the row's width.
        /// </summary>
        private void PnlSearch_SizeChanged(object sender, EventArgs e)
        {
            lblSearch.Location = new Point(0, 0);
            rtxSearch.Location = new Point(lblSearch.Right, lblSearch.Top);
            rtxSearch.Width = pnlSearch.Width - rtxSearch.Left;
        }

        private void BtnSearch_Click(object sender, EventArgs e)
        {
            Search(rtxSearch.Text.Trim());
        }

        /// <summary>
        /// Clears the definition panel, then jumps to the word. A hidden tracker ignores searches.
        /// </summary>
        public void Search(string strSearch)
        {
            if (!this.Visible) return;
            pnlDefPort.Reset();
            JumpTo(strSearch);
        }

        /// <summary>
        /// Searches after every key release made without modifiers, so the list follows the text as
        /// it is typed.
        /// </summary>
        private void rtxSearch_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Modifiers == Keys.None) Search(rtxSearch.Text.Trim());
        }

        /// <summary>
        /// Filters keystrokes in the search box. Any key pressed with a modifier is left to the box
        /// untouched.
        /// </summary>
        private void rtxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Modifiers)
            {
                case Keys.None: break;
                default: return;
            }
            switch (e.KeyCode)
            {
                // Editing, navigation and modifier keys, plus minus and comma, pass through
                // without filtering.
                case Keys.Back:
                case Keys.Shift:
                case Keys.ShiftKey:
                case Keys.Control:
                case Keys.ControlKey:
                case Keys.Alt:
                case Keys.Menu:
                case Keys.End:
                case Keys.Home:
                case Keys.Left:
                case Keys.Right:
                case Keys.Delete:
                case Keys.LShiftKey:
                case Keys.RShiftKey:
                case Keys.LControlKey:
                case Keys.RControlKey:
                case Keys.LMenu:
                case Keys.RMenu:
                case Keys.OemMinus:
                case Keys.Oemcomma:
                    break;
                // Enter never reaches the box as a new line; it starts a search at once.
                case Keys.Return:
                    e.SuppressKeyPress = true;
                    Search(rtxSearch.Text.Trim());
                    break;
                default:
                    // Any other key is kept only when its key value, read as a character, appears
                    // in the allowed-character string. Otherwise the key press is suppressed.
                    char OemKeyValue = (char)e.KeyValue;
                    char KeyValue = (char)e.KeyCode;
                    char cData = (char)e.KeyData;

                    string strKeys = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZĀAĒEĪIŌOŪUāaēeīiōoūuÀÁÂÃÄÅàáâãäåÇçÈÉÊËèéêëḥÌÍÎÏ¡ìíîïïíÐÑñÒÓÔÕÖðòóôõöōøØŠšÙÚÛÜùúûüxÝŸýÿŽžÆŒæœ$¢&?!:;.,[]()«»-+_=\u00AD\u00AD/`'”₁₂₅₆₀²³ 0123456789";
                    e.SuppressKeyPress = !strKeys.ToList().Contains(OemKeyValue);

                    break;
            }
        }

        /// <summary>
        /// Startup layout settings: whether the list starts hidden, and the heading list's splitter
        /// distance.
        /// </summary>
        public class classInitState
        {
            private bool _bolHideList = false;
            public bool bolHideList
            {
                get
                {
                    return _bolHideList;
                }
                set
                {
                    _bolHideList = value;
                }
            }

            private const int intSplitterMin = 10;
            private int _intintSplitterDistance_HeadingList = 10;
            /// <summary>
            /// A changed value below 10 is raised to 10. Writing the current value again leaves it
            /// untouched.
            /// </summary>
            public int intSplitterDistance_HeadingList
            {
                get
                {
                    return _intintSplitterDistance_HeadingList;
                }
                set
                {
                    if (_intintSplitterDistance_HeadingList != value)
                    {
                        if (value < intSplitterMin) value = intSplitterMin;
                        _intintSplitterDistance_HeadingList = value;
                    }
                }
            }
        }

        private void lblSearch_WriteText()
        {
            lblSearch.Text = "Search:";
        }

        static private panelEditor pnlPolishTableEditor
        {
            get
            {
                return groupboxPolishTable.pnlEditor;
            }
        }

        /// <summary>
        /// A right click on the search label opens the definition's RTF for editing, but only in
        /// debug mode.
        /// </summary>
        private void LblSearch_MouseDown(object sender, MouseEventArgs e)
        {
            switch (e.Button)
            {
                case MouseButtons.Left:
                    break;
                case MouseButtons.Middle:
                    break;
                case MouseButtons.Right:
                    if (formWordinator.Debug)
                    {
                        pnlDefPort.EditRtf();
                    }
                    break;
            }
        }

        /// <summary>
        /// Whenever the selection box is shown or hidden, the tracker itself is raised to the front
        /// if the tracker is visible.
        /// </summary>
        private void GrbDefinitionTracker_DictionarySelection_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible) this.BringToFront();
        }

        /// <summary>
        /// Restarts the word-follow ticket's wait. It does nothing without a tracker or while the
        /// tracker is hidden.
        /// </summary>
        static public void tmrDefinitionTracker_Reset()
        {
            if (instance != null)
            {
                if (instance.Visible) cEventTicket_DefinitionTracker.Reschedule();
            }
        }

        static public panelEditor._RichTextBox RTX_Focused
        {
            get
            {
                return formWordinator.RTX_Focused;
            }
        }

        /// <summary>
        /// While the cursor stays over the word list, the ticket reschedules itself. Once the
        /// cursor leaves, the click action of both the list and the focused editor returns to Idle.
        /// </summary>
        private void tmrDefinitionTracker_MouseActionReset_Tick(object sender, EventArgs e)
        {
            System.Drawing.Point ptCursor = MousePosition;
            System.Drawing.Point ptControl = mbpWordList.PointToScreen(new System.Drawing.Point(0, 0));
            Rectangle rectControl = new System.Drawing.Rectangle(ptControl, mbpWordList.Size);
            if (!classMath3.PointIsInsideARectangle(ptCursor, rectControl))
            {
                mbpWordList.eMouseClickAction = enuMouseClickAction.Idle;
                if (pnlEditor_Focused != null) pnlEditor_Focused.eMouseClickAction = enuMouseClickAction.Idle;
            }
            else cEventTicket_DefinitionTracker_MouseActionReset.Reschedule();
        }

        /// <summary>
        /// Word-follow step. It reads the word at the selection in the polish table's editor when
        /// that table keeps focus, otherwise in the focused editor, upper-cases it, resets the
        /// definition panel and jumps to the word.
        /// </summary>
        private void TmrDefinitionTracker_Tick(object sender, EventArgs e)
        {
            classEventController.classEventTicket cEventTicket = (classEventController.classEventTicket)sender;
            classEventController cEventTicket_Controller = formWordinator.cEventController;
            panelEditor._RichTextBox rtx
                                = groupboxPolishTable.PolishTable_RetainsFocus
                                        ? pnlPolishTableEditor.rtx
                                        : RTX_Focused;
            if (this.Visible && rtx != null)
            {
                panelEditor._RichTextBox _rtx = rtx;
                RichTextBox rtx1 = _rtx;
                string strHeading = classStringLibrary.getWordAtSelection(ref rtx1).Trim().ToUpper();
                // An empty word, as when the caret sits on white space, leaves the list where it
                // is.
                if (strHeading.Length > 0)
                {
                    pnlDefPort.Reset();
                    JumpTo(strHeading);
                }
            }
        }

        static public groupboxWordsNeverSearched grbQBtns
        {
            get
            {
                return groupboxWordsNeverSearched.instance;
            }
        }

        private void GroupboxDefinitionTracker_ParentChanged(object sender, EventArgs e)
        {
        }

        private classDefinitionTracker.classDefinitionTracker_Record _cUnderMouse = null;
        /// <summary>
        /// Assigns only when a different record is given.
        /// </summary>
        public classDefinitionTracker.classDefinitionTracker_Record cUnderMouse
        {
            get
            {
                return _cUnderMouse;
            }
            set
            {
                if (cUnderMouse != value)
                {
                    _cUnderMouse = value;
                }
            }
        }

        /// <summary>
        /// Loads the selected record's definition file into the definition panel, unless that same
        /// file of the same dictionary is already showing.
        /// </summary>
        private void ShowDefinition()
        {
            if (cSelected == null || cSelected.Filename.Trim().Length == 0)     // an empty row (before the first or after the last heading)
            {
                return;
            }
            classDefinitionTracker.classDefinitionTracker_Record cRecord = cSelected;
            // The full path is the dictionary's source directory and the record's file name, then
            // a dot and the name of the dictionary's file-extension enum value.
            string strFilename = classFileContent.getFileNameAndDirectory(cDictionary.strSourceDirectory, cRecord.Filename) + "." + cDictionary.eFileExtension.ToString();

            classDictionary cDictionary_Temp = cDictionary;
            // cDefTracker_SearchResult remembers the last file shown, so selecting the same
            // heading again causes no reload.
            if (cDefTracker_SearchResult != null)
            {
                if (cDefTracker_SearchResult.cDictionary == cDictionary && cDefTracker_SearchResult.strFileName == strFilename)
                {
                    return;
                }
            }
            classDictionary cDictionary_Temp_Result_Querry = pnlDefPort.cDictionary;
            List<classSearchResult> lstSearchResults = new List<classSearchResult>();
            // The queue entry keeps the bare record file name, while the result handed to
            // ShowDefinition below carries the full path with its extension.
            cDefTracker_SearchResult = new classSearchResult(ref cDictionary_Temp_Result_Querry, cSelected.Filename, cSelected.strHeading, "", "");
            lstSearchResults.Add(cDefTracker_SearchResult);
            pnlDefPort.lstQueue.Add(new panelDefinitionPort.classQueueItem(lstSearchResults));
            pnlDefPort.rtx.Clear();
            // Zoom is set to 1 and then to the kept ZoomFactor, both before and after the load, so
            // the new text appears at the user's last zoom.
            pnlDefPort.rtx.ZoomFactor = 1;
            pnlDefPort.rtx.ZoomFactor = ZoomFactor;
            cDefTracker_SearchResult = new classSearchResult(ref cDictionary_Temp, strFilename, cSelected.strHeading, "", "");
            pnlDefPort.ShowDefinition(cDefTracker_SearchResult);
            pnlDefPort.rtx.ZoomFactor = 1;
            pnlDefPort.rtx.ZoomFactor = ZoomFactor;


        }

        /// <summary>
        /// A right click opens the dictionary selection box over the word list. A left click acts
        /// on the button under the mouse according to the list's current click action. Nothing
        /// happens while the progress bar shows.
        /// </summary>
        public void DefinitionTracker_MouseClick(object sender, MouseEventArgs e)
        {
            if (proBar.Visible) return;
            switch (e.Button)
            {
                case MouseButtons.Left: break;
                case MouseButtons.Right:
                    grbDefinitionTracker_DictionarySelection.Location = new Point(2, 17);
                    grbDefinitionTracker_DictionarySelection.Size = mbpWordList.Size;
                    grbDefinitionTracker_DictionarySelection.Show();
                    lbxDefinitionTracker_DictionarySelection.Show();
                    grbDefinitionTracker_DictionarySelection.BringToFront();
                    return;
                default: return;
            }
            classMultiButtonPic.classButton cButtonUnderMouse = mbpWordList.ButtonUnderMouse;
            if (cButtonUnderMouse != null)
            {
                // Insert and replace go to the polish table's editor when that table keeps focus,
                // otherwise to the focused editor.
                panelEditor pnlEditor = groupboxPolishTable.PolishTable_RetainsFocus ? pnlPolishTableEditor : pnlEditor_Focused;
                switch (mbpWordList.eMouseClickAction)
                {
                    case enuMouseClickAction.DisplayDefinition:
                        JumpTo(cButtonUnderMouse.Text);
                        break;
                    case enuMouseClickAction.InsertWord:
                        pnlEditor?.rtx.Word_Insert(mbpWordList.cButtonUnderMouse.Text.Trim());     // none before an editor has had the focus
                        // Each edit is followed by a capture for edit recall.
                        classEditRecall_Capture.CaptureImage();
                        break;
                    case enuMouseClickAction.ReplaceWord:
                        pnlEditor?.rtx.Word_Replace(mbpWordList.cButtonUnderMouse.Text.Trim());
                        classEditRecall_Capture.CaptureImage();
                        break;
                    case enuMouseClickAction.SearchWordAnalyzer:
                        groupboxWordAnalyzer.instance.rtxSearch.Text = mbpWordList.cButtonUnderMouse.Text;
                        groupboxWordAnalyzer.instance.Search(mbpWordList.cButtonUnderMouse.Text);
                        break;
                }
            }
        }

        /// <summary>
        /// Fits the scroll bar to the dictionary. Maximum is the entry count less 2, and the page
        /// size is the number of words shown. With 1000 entries Maximum is 998; with 2 or fewer
        /// entries, or no dictionary, Maximum is 0.
        /// </summary>
        private void VScrBar_SetToDictionary()
        {
            vScrBar.Minimum = 0;
            vScrBar.LargeChange = mbpWordList.NumWordsDisplayed;
            int intMax = 0;
            if (cDictionary != null && cDictionary.cDefinitionTrackerInfo != null) intMax = cDictionary.cDefinitionTrackerInfo.NumEntries - 2;
            if (intMax >= 0)
            {
                // Value is lowered before Maximum, so it never sits above the new Maximum.
                if (vScrBar.Value > intMax) vScrBar.Value = intMax;
                vScrBar.Maximum = intMax;
            }
            else
            {
                vScrBar.Value = vScrBar.Maximum = 0;
            }
        }

        /// <summary>
        /// Switches to the dictionary stored in the menu item's Tag.
        /// </summary>
        private void mnuDictionarySelection_Click(object sender, EventArgs e)
        {
            MenuItem mnu = (MenuItem)sender;
            cDictionary = (classDictionary)mnu.Tag;
        }

        private FileStream _fsRecords_AlphaOrder = null;
        /// <summary>
        /// Replacing a record stream closes the previous one; assigning the same stream again does
        /// nothing. The other two stream properties follow the same rule.
        /// </summary>
        public FileStream fsRecords_AlphaOrder
        {
            get
            {
                return _fsRecords_AlphaOrder;
            }
            set
            {
                if (_fsRecords_AlphaOrder != value)
                {
                    if (_fsRecords_AlphaOrder != null) _fsRecords_AlphaOrder.Close();
                    _fsRecords_AlphaOrder = value;
                }
            }
        }
        private FileStream _fsRecords_AltSpellingsLists = null;
        public FileStream fsRecords_AltSpellingsLists
        {
            get
            {
                return _fsRecords_AltSpellingsLists;
            }
            set
            {
                if (_fsRecords_AltSpellingsLists != value)
                {
                    if (_fsRecords_AltSpellingsLists != null) _fsRecords_AltSpellingsLists.Close();
                    _fsRecords_AltSpellingsLists = value;
                }
            }
        }
        private FileStream _fsRecords_ReverseAlphaOrder = null;
        public FileStream fsRecords_ReverseAlphaOrder
        {
            get
            {
                return _fsRecords_ReverseAlphaOrder;
            }
            set
            {
                if (_fsRecords_ReverseAlphaOrder != value)
                {
                    if (_fsRecords_ReverseAlphaOrder != null) _fsRecords_ReverseAlphaOrder.Close();
                    _fsRecords_ReverseAlphaOrder = value;
                }
            }
        }
        /// <summary>
        /// Stream of the record file for the current order style.
        /// </summary>
        public FileStream fsRecords
        {
            get
            {
                return eOrderStyle == enuOrderStyle.Alphabetical ? fsRecords_AlphaOrder : fsRecords_ReverseAlphaOrder;
            }
        }
        /// <summary>
        /// Read from the definition panel; null before that panel exists. Setting it opens the
        /// record files of that dictionary, or of the next completed one after it.
        /// </summary>
        public classDictionary cDictionary
        {
            get
            {
                return pnlDefPort == null ? null : pnlDefPort.cDictionary;
            }
            set
            {

                if (pnlDefPort.cDictionary != value)
                {
                    if (value != null)
                    {
                        classDictionary cDictionary_Start = value;
                        // Walks lstDictionaries forward, wrapping at the end, to the first
                        // completed dictionary. In a list of 3, an incomplete entry at index 2
                        // moves to index (2 + 1) % 3 = 0. The walk stops on returning to the
                        // start, or when the dictionary is not in the list.
                        while (value != null && !value.bolCompleted)
                        {
                            int intList_Idx = classDictionary.lstDictionaries.IndexOf(value);
                            if (intList_Idx >= 0)
                            {
                                intList_Idx = (intList_Idx + 1) % classDictionary.lstDictionaries.Count;
                                value = classDictionary.lstDictionaries[intList_Idx];
                            }
                            else break;
                            if (value == cDictionary_Start) break;
                        }
                        // If no completed dictionary turned up, nothing changes.
                        if (value.bolCompleted)
                        {
                            // The selected heading is kept so the same word can be found again in
                            // the new dictionary.
                            string strWord = cSelected != null ? cSelected.strHeading : "";
                            pnlDefPort.cDictionary = value;
                            classDictionary cDictionary_Temp = value;
                            // cDictionary now returns the dictionary just set on the panel, so
                            // these are that dictionary's file names.
                            string strFname_AlphaHeadingOrder = cDictionary.cDefinitionTrackerInfo.FilenameAlphaOrder;
                            string strFname_ReverseAlphaHeadingOrder = cDictionary.cDefinitionTrackerInfo.FilenameReverseAlphaOrder;
                            string strFname_AltSpellingsList = cDictionary.cDefinitionTrackerInfo.Filename_AltSpellingsList;
                            if (fsRecords_AltSpellingsLists != null) fsRecords_AltSpellingsLists.Close();     // before the build starts : the build opens this file again, in its own thread
                            // The alternate-spellings file is opened if it exists, and created
                            // otherwise.
                            if (File.Exists(strFname_AltSpellingsList))
                            {
                                fsRecords_AltSpellingsLists = new FileStream(strFname_AltSpellingsList, FileMode.Open);
                            }
                            else
                            {
                                fsRecords_AltSpellingsLists = new FileStream(strFname_AltSpellingsList, FileMode.Create);
                            }
                            // Both order files exist: open them, recount the entries, retitle, fit
                            // the scroll bar and jump to the kept word.
                            if (File.Exists(strFname_AlphaHeadingOrder) && File.Exists(strFname_ReverseAlphaHeadingOrder))
                            {
                                fsRecords_AlphaOrder = new FileStream(strFname_AlphaHeadingOrder, FileMode.Open);
                                fsRecords_ReverseAlphaOrder = new FileStream(strFname_ReverseAlphaHeadingOrder, FileMode.Open);
                                pnlDefPort.cDictionary.cDefinitionTrackerInfo.NumEntries = classDefinitionTracker.NumEntries(ref cDictionary_Temp);
                                DefaultDictionaryIndex = classDictionary.lstDictionaries.IndexOf(pnlDefPort.cDictionary);
                                this.Text = cDictionary.Heading;
                                VScrBar_SetToDictionary();
                                strJumpTo_LastWord = "";     // the word jumped to last was looked up in the dictionary before
                                instance.JumpTo(strWord);
                                if (strWord.Trim().Length == 0) VScrBar_ValueChanged(this, EventArgs.Empty);     // no word selected : the list is read from this dictionary
                            }
                            else
                            {
                                // One or both order files are missing: both are created and the
                                // record store builds them for this dictionary.
                                fsRecords_AlphaOrder = new FileStream(strFname_AlphaHeadingOrder, FileMode.Create);
                                fsRecords_ReverseAlphaOrder = new FileStream(strFname_ReverseAlphaHeadingOrder, FileMode.Create);
                                DefaultDictionaryIndex = classDictionary.lstDictionaries.IndexOf(pnlDefPort.cDictionary);
                                classDefinitionTracker.instance.Build(ref cDictionary_Temp);
                            }
                        }
                    }
                }
            }
        }

        private classDefinitionTracker.classDefinitionTracker_Record _cSelected = null;
        /// <summary>
        /// Setting a different record offers its heading to the focused editor's word suggestions
        /// when that option is on. The definition is shown on every set, even of the same record.
        /// The exception is a changed record while the progress bar is visible, which returns
        /// before showing anything.
        /// </summary>
        public classDefinitionTracker.classDefinitionTracker_Record cSelected
        {
            get
            {
                return _cSelected;
            }
            set
            {
                if (cSelected != value)
                {
                    _cSelected = value;
                    if (proBar.Visible) return;
                    if (pnlEditor_Focused != null && cSelected != null)
                    {
                        if (groupboxOptions.instance.Toggle_Word_Suggestion)
                        {
                            pnlEditor_Focused.WordSuggestion_AddWordToList(cSelected.strHeading);
                        }
                    }
                }
                ShowDefinition();
            }
        }

        static private classSearchResult _cDefTracker_SearchResult = null;
        /// <summary>
        /// Last search result shown by ShowDefinition; shared by all trackers.
        /// </summary>
        static public classSearchResult cDefTracker_SearchResult
        {
            get
            {
                return _cDefTracker_SearchResult;
            }
            set
            {
                _cDefTracker_SearchResult = value;
            }
        }

        private void GroupboxDefinitionTracker_SizeChanged(object sender, EventArgs e)
        {
            placeObjects();
        }
        /// <summary>
        /// On showing, the tracker is moved back inside its parent and jumps to the word under the
        /// focused editor's cursor. If the tracker is taller than its parent, the later top check
        /// wins and it sits at 0. Layout and keyboard redisplay follow on both show and hide,
        /// unless the main form is gone.
        /// </summary>
        private void GroupboxDefinitionTracker_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                if (this.Bottom > this.Parent.Height) this.Top = this.Parent.Height - this.Height;
                if (this.Top < 0) this.Top = 0;
                if (this.Right > this.Parent.Width) this.Left = this.Parent.Width - this.Width;
                if (this.Left < 0) this.Left = 0;
                if (formWordinator.pnlEditor_Focused != null)
                {
                    JumpTo(formWordinator.pnlEditor_Focused.WordUnderCursor());
                }
                this.BringToFront();
            }
            if (formWordinator.instance == null || formWordinator.instance.IsDisposed) return;
            placeObjects();
            if (panelKeyboard.instance != null)
            {
                if (panelKeyboard.instance.Visible)
                    panelKeyboard.instance.Display(true);
            }
        }

        /// <summary>
        /// Feeds splitter moves into SplitterDistance, which ignores them until the main form is
        /// initialized.
        /// </summary>
        private void SplMain_SplitterMoved(object sender, SplitterEventArgs e)
        {
            SplitterDistance = splMain.SplitterDistance;
        }

        public void pnl_SizeChanged(object sender, EventArgs e)
        {
            placeObjects();
        }

        /// <summary>
        /// Fills the selection list with each dictionary's heading in lstDictionaries order. Items
        /// are appended without clearing, and the click handler maps a list index straight to a
        /// dictionary index.
        /// </summary>
        public void DictionarySelection_Init()
        {

            for (int intIdx = 0; intIdx < classDictionary.lstDictionaries.Count; intIdx++)
            {
                classDictionary cDictionary = classDictionary.lstDictionaries[intIdx];
                lbxDefinitionTracker_DictionarySelection.Items.Add(cDictionary.Heading);
            }
            grbDefinitionTracker_DictionarySelection.Text = "Select Dictionary";
        }

        private void LbxDefinitionTracker_DictionarySelection_MouseLeave(object sender, EventArgs e)
        {
            grbDefinitionTracker_DictionarySelection.Hide();
        }

        /// <summary>
        /// Selects the dictionary at the clicked list index, relying on the list matching
        /// lstDictionaries. The box hides either way.
        /// </summary>
        private void LbxDefinitionTracker_DictionarySelection_MouseClick(object sender, MouseEventArgs e)
        {
            int intSelectedIndex = lbxDefinitionTracker_DictionarySelection.SelectedIndex;
            if (intSelectedIndex >= 0 && intSelectedIndex < classDictionary.lstDictionaries.Count)
                cDictionary = classDictionary.lstDictionaries[intSelectedIndex];

            grbDefinitionTracker_DictionarySelection.Hide();
        }

        /// <summary>
        /// Rebuilds and repaints the word buttons from lstWords.
        /// </summary>
        public void Reset()
        {
            mbpWordList.Buttons_Rebuild();
            mbpWordList.Refresh();
        }
    }
}
