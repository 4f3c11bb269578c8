/*
 * Provides a content search over one chosen dictionary: a search box, a pop-out list of dictionary
 * headings, an owner-drawn list of results with its own scroll bar, and a definition panel below
 * it. Typing or pressing keys reschedules a delayed launch that calls Search, which passes the
 * words to classDictionarySearchEngine; results are installed through the static lstSearchResults
 * setter, which redraws the list through picSP_Draw and registers each drawn row in cSP for hit
 * testing. Moving the pointer over a row picks a click action from the quadrant under the pointer,
 * and a left click carries that action out against the active editor. Most drawing and hover state
 * is static and reaches the live object through instance, which the constructor sets first. The
 * chosen dictionary heading is saved to a text file and read back on construction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ObdeRen;
using static Wordinator.classEventController;
using Math3;
using StringLibrary;

namespace Wordinator
{
    /// <summary>
    /// Builds all of its child controls in its constructor and adds itself to the content-search
    /// tab page; the static members act on whichever object was last stored in instance.
    /// </summary>
    public class groupboxDefinitionContentSearch : GroupBox
    {

        /// <summary>
        /// Static holder for a dictionary heading; the constructor fills it from the load file and
        /// then looks the dictionary up by this text.
        /// </summary>
        public static string DictionaryHeading
        {
            get { return strDictionaryHeading; }
            set { strDictionaryHeading = value;}
        }

        /// <summary>
        /// Resolved against the process's current working directory on every call, so the save and
        /// the restore use the same file only while that directory stays the same.
        /// </summary>
        public static string LoadDateFilename { get { return Path.Combine(Directory.GetCurrentDirectory(), strLoadDateFilename); } }

        static void DictionaryHeading_SaveFile()
        {
            // Writes only when both instance and its dictionary exist, and it overwrites the whole
            // file with the trimmed heading that the constructor later reads back.
            if ((instance != null) && (instance.cDictionary != null)) File.WriteAllText(LoadDateFilename, instance.cDictionary.Heading.Trim());
        }

        public static Bitmap bmpMouseClickAction(enuMouseClickAction eMouseClickAction)
        {
            // Calls MouseClickImage without a colour, unlike picSP_Refresh, which passes
            // Color.White for the hover icon.
            Bitmap bmp = panelDefinitionPort.MouseClickImage(eMouseClickAction);
            return bmp;
        }

        #region "  rtxDefPort  "
        /******************************************************************************************
        * 
        ******************************************************************************************/
        public static RichTextBox rtxDefPort
        {
            get
            {
                // Stays null until the constructor has created pnlDefPort.
                if (pnlDefPort != null) return pnlDefPort.rtx;
                return null;
            }
        }
        #endregion  //  rtxDefPort

        #region "  cDictionary  "
        /******************************************************************************************
        * 
        ******************************************************************************************/
        public classDictionary _cDictionary = null;
        /// <summary>
        /// Getter falls back to the definition port's dictionary only while nothing has been
        /// cached, and it returns null while pnlDefPort is still null; once a value is cached,
        /// later changes in the port are not picked up.
        /// </summary>
        public classDictionary cDictionary
        { 
            get
            {
                if (_cDictionary == null) _cDictionary = (pnlDefPort == null ? null : pnlDefPort.cDictionary);
                return _cDictionary;
            }
            set
            {
                // Acts only on a real change, so assigning the current dictionary again neither
                // saves nor searches.
                if (_cDictionary != value)
                {
                    _cDictionary = value;
                    // Saving is gated on formWordinator.bolInit, so a restore made through this
                    // setter rewrites the file only when that flag is set.
                    if (formWordinator.bolInit) DictionaryHeading_SaveFile();
                    // A null assignment leaves the previous heading on the label.
                    if (cDictionary != null) lblDictionarySelected.Text = cDictionary.Heading.Trim();
                    // Forced so the unchanged search text runs again against the new dictionary,
                    // bypassing the strSearch_Previous check; Search still returns early while the
                    // group box is hidden.
                    Search(true);
                }
            }
        }
        #endregion  //  cDictionary

        #region "  tmrTriggerMouseClickAction  "
        /******************************************************************************************
        * 
        ******************************************************************************************/
        private classEventTicket cEventTicket_HideMouseClickAction = null;
        /// <summary>
        /// While the pointer stays over picSP, the ticket is simply rescheduled so the hover icon
        /// remains; once the pointer has left, the hover state is recomputed for the outside
        /// position and the list is redrawn.
        /// </summary>
        private void tmrHideMouseClickAction_Tick(object sender, EventArgs e)
        {
            Point ptMouse = Control.MousePosition;
            // PointToScreen of the origin gives picSP's top-left corner in screen coordinates,
            // matching Control.MousePosition, which is also in screen coordinates.
            Point ptPic = picSP.PointToScreen(new Point(0,0));
            bool bol = classMath3.PointIsInsideARectangle(ptMouse, new Rectangle(ptPic, picSP.Size));
            if (bol) {
                cEventTicket_HideMouseClickAction.Reschedule();
            } else
            {
                // Converts the screen point to picSP coordinates; for example, pointer at
                // (500,300) with picSP's origin at (420,250) gives (80,50).
                ptSearchResults_Mouse = new Point(ptMouse.X - ptPic.X, ptMouse.Y - ptPic.Y);
                picSP_Refresh();
            }
        }
        #endregion  //  tmrHideMouseClickAction

        #region "  tmrHideHeadings  "
        /******************************************************************************************
        * 
        ******************************************************************************************/
        private classEventTicket cEventTicket_HideHeadings = null;
        /// <summary>
        /// Collapses the headings list once the pointer is outside the headings panel, and keeps
        /// the ticket repeating only while the pointer is still inside it.
        /// </summary>
        private void tmrHideHeadings_Tick(object sender, EventArgs e)
        {
            Point ptMouse = Control.MousePosition;
            Point ptHeadings = pnlDictionaryHeadings.PointToScreen(new Point(0, 0));
            bool bol = classMath3.PointIsInsideARectangle(ptMouse, new Rectangle(ptHeadings, pnlDictionaryHeadings.Size));
            if (!bol) Headings_Collapsed = true;
            // When collapsing, the Headings_Collapsed setter has already set AutoRepeat to false,
            // so this line matters only for the branch where the pointer is still inside.
            cEventTicket_HideHeadings.AutoRepeat = bol;
        }
        #endregion  //  tmrHideHeadings

        #region "  cEventTicket_ScrBar_Grab  "
        /// <summary>
        /// Drives dragging of the scroll thumb: picSP_MouseDown arms it when the press lands on the
        /// thumb, and tmrScrBar_Grab_Tick re-arms it while the left button is held.
        /// </summary>
        private classEventTicket cEventTicket_ScrBar_Grab = null;
        #endregion  //  cEventTicket_ScrBar_Grab

        #region "  cEventTicket_SearchLaunchDelay  "
        /******************************************************************************************
        * 
        ******************************************************************************************/
        private classEventTicket cEventTicket_SearchLaunchDelay = null;
        #endregion  //  cEventTicket_SearchLaunchDelay

        #region "  dtSinceLastFocus  "
        /// <summary>
        /// Time the search box last gained focus; MinValue makes the first focus always select all,
        /// and it lets SearchResults overwrite the box until the box is first focused.
        /// </summary>
        private DateTime dtSinceLastFocus = DateTime.MinValue;
        #endregion  //  dtSinceLastFocus

        #region "  Spl  "
        /// <summary>
        /// Panel1 holds the result list picSP and Panel2 holds the definition port; placeObjects
        /// puts it directly below pnlSearch.
        /// </summary>
        SplitContainer spl = new SplitContainer();
        #endregion  //  Spl

        #region "  btnSearch_Ok  "
        classLabelButton btnSearch_Ok = new classLabelButton();
        #endregion  //  btnSearch_Ok

        #region "  rtxSearch  "
        public RichTextBox rtxSearch = new RichTextBox();
        #endregion  //  rtxSearch

        #region "  pnlSearch  "
        /// <summary>
        /// Holds the selected-dictionary label, the search box and the ok button.
        /// </summary>
        public Panel pnlSearch = new Panel();
        #endregion  //  pnlSearch

        #region "  pnlDictionaryHeadings  "
        /// <summary>
        /// Overlaid at the top-left and brought to the front; its size switches between the
        /// collapsed "*" marker and the full headings list.
        /// </summary>
        Panel pnlDictionaryHeadings = new Panel();
        #endregion  //  pnlDictionaryHeadings

        #region "  lblDictionaryHeadings  "
        Label lblDictionaryHeadings = new Label();
        #endregion  //  lblDictionaryHeadings

        #region "  lblMouseClickAction  "
        Label lblMouseClickAction = new Label();
        #endregion  //  lblMouseClickAction

        #region "  bolHeadings_Collapsed  "
        bool bolHeadings_Collapsed = true;
        /// <summary>
        /// Setter acts only on a change: it keeps the hide-check ticket repeating while expanded
        /// and lays the controls out again so the panel takes the new size; the ticket must already
        /// exist, which the constructor ensures before anything changes this flag.
        /// </summary>
        public bool Headings_Collapsed
        { 
            get { return bolHeadings_Collapsed; }
            set
            {
                if (bolHeadings_Collapsed != value)
                {
                    bolHeadings_Collapsed = value;
                    cEventTicket_HideHeadings.AutoRepeat = !Headings_Collapsed;
                    placeObjects();
                }
            }
        }
        #endregion  //  bolHeadings_Collapsed

        #region "  szHeadings_Collapsed  "
        /// <summary>
        /// Set in the constructor to the auto-sized "*" label's size; until then it is empty, so
        /// pnlSearch starts at x 0.
        /// </summary>
        Size szHeadings_Collapsed = new Size();
        /// <summary>
        /// Follows the listbox's current extent plus a 2 pixel margin; for example, a listbox with
        /// right edge 120 and bottom 80 gives 122 by 82, whereas the constructor's initial sizing
        /// uses a 3 pixel margin.
        /// </summary>
        Size szHeadings_Expanded
        {
            get
            {
                int intSpace = 2;
                return new Size(lbxDictionaryHeadings.Right + intSpace, lbxDictionaryHeadings.Bottom + intSpace);
            }
        }
        #endregion  //  szHeadings_Collapsed

        #region "  lbxDictionaryHeadings  "
        /// <summary>
        /// Holds only the headings of dictionaries with SearchTreeBuild_Content set, so its indexes
        /// need not match lstDictionaries.
        /// </summary>
        ListBox lbxDictionaryHeadings = new ListBox();
        #endregion  //  lbxDictionaryHeadings

        #region "  lblDictionarySelected  "
        Label lblDictionarySelected = new Label();
        #endregion  //  lblDictionarySelected

        #region "  lblDictionaryHeadings_MouseEnter()  "
        /// <summary>
        /// Hovering the "*" marker opens the list; it closes again through the hide ticket or a
        /// click on a heading.
        /// </summary>
        private void lblDictionaryHeadings_MouseEnter(object sender, EventArgs e)
        {
            Headings_Collapsed = false;
        }
        #endregion  //  lblDictionaryHeadings_MouseEnter()

        #region "  lstDictionaries  "
        public static List<classDictionary> lstDictionaries { get { return classDictionary.lstDictionaries; } }
        #endregion  //  lstDictionaries

        #region "  bolFirstAppearance  "
        bool bolFirstAppearance = true;
        #endregion  //  bolFirstAppearance

        #region "  placeObjects()  "
        /// <summary>
        /// Lays out the search row, the headings panel and the split container from the current
        /// size and collapse state; resize, splitter, visibility and collapse changes all call it.
        /// </summary>
        void placeObjects()
        {
            int intSpace = 3;
            // pnlSearch starts right of the collapsed marker so the "*" stays uncovered; for
            // example, width 400 and marker width 12 put pnlSearch at (12,3) with width 388.
            pnlSearch.Location = new Point(szHeadings_Collapsed.Width, intSpace);
            pnlSearch.Width = this.Width - pnlSearch.Left;

            lblDictionarySelected.Location = new Point(1, 1);
            lblDictionarySelected.Width = pnlSearch.Width;
            lblDictionarySelected.Height = 18;

            // The ok button sits at pnlSearch's right edge with its top at the bottom of
            // lblDictionaryHeadings, a label in the other panel, so both rows line up.
            btnSearch_Ok.Location = new Point(pnlSearch.Width - btnSearch_Ok.Width, lblDictionaryHeadings.Bottom);
            rtxSearch.Location = new Point(1, btnSearch_Ok.Top);
            // The search box fills the room left of the button, falling back to 10 pixels when the
            // button leaves no positive gap.
            rtxSearch.Width = ((btnSearch_Ok.Left - rtxSearch.Left) > 0 ? btnSearch_Ok.Left - rtxSearch.Left : 10);
            rtxSearch.Height = 18;
            // pnlSearch ends at the search box's bottom, which then fixes where spl begins.
            pnlSearch.Height = rtxSearch.Bottom;

            pnlDictionaryHeadings.Location = new Point(1, 1);
            pnlDictionaryHeadings.Size = (Headings_Collapsed ? szHeadings_Collapsed : szHeadings_Expanded);
            // Keeps the headings panel above pnlSearch and spl so the expanded list overlays them.
            pnlDictionaryHeadings.BringToFront();

            picSP.Dock = DockStyle.Fill;
            picSP.BackColor = Color.Purple;
            pnlSearch.BackColor = Color.Yellow;

            // spl fills the rest below pnlSearch; for example, height 300 and pnlSearch bottom 40
            // give spl top 40 and height 260.
            spl.Top = pnlSearch.Bottom;
            spl.Left = 0;
            spl.Width = this.Width;
            spl.Height = this.Height - spl.Top;

        }
        #endregion  //  placeObjects()

        #region "  strSearch_OriginalCriteria  "
        // We compare the field text to this one to determine whether
        // we want to allow the search to execute.
        static string _strSearch_Previous = "";
        /// <summary>
        /// Static, so the last accepted search text is shared by every instance; it is updated on
        /// every search that passes the check, forced ones included.
        /// </summary>
        static string strSearch_Previous
        {
            get {return _strSearch_Previous; }
            set { _strSearch_Previous = value;}
        }
        #endregion  //  strSearch_OriginalCriteria

        #region "  Search()  "
        /********************************************************************************
        * 
        ********************************************************************************/
        public void Search()
        {
            Search(false);
        }
        /// <summary>
        /// Returns at once while hidden without updating strSearch_Previous, so the same text still
        /// counts as new when the visibility handler searches on show.
        /// </summary>
        public void Search(bool bolForceSearch)
        {
            if (!this.Visible) return;

            string strSearchRaw = rtxSearch.Text.Trim();

            // Without force, text equal to the last accepted search ends here; string.Compare is a
            // case-sensitive, culture-aware comparison.
            if (!bolForceSearch)
            {
                if (string.Compare(strSearch_Previous, strSearchRaw) == 0)
                {
                    return;
                }
            }

            // Stored before it is known whether any word qualifies, so text made only of
            // one-letter words also becomes the previous text and will not be retried unless
            // forced.
            strSearch_Previous = strSearchRaw;

            List<string> lstWords = classStringLibrary.getWords(strSearchRaw);
            if (lstWords.Count > 0)
            {
                // Sorts words shortest first so the loop below can drop one-letter words from the
                // front.
                IEnumerable<string> lstQuery = from s in lstWords orderby s.Length select s;
                lstWords = lstQuery.ToList<string>();

                // Removes leading one-letter words; the first longer word means every remaining
                // one is longer too, and the search starts with them. Example: "a to cat" becomes
                // a, to, cat; "a" is removed and "to cat" is sent.
                while (lstWords.Count > 0)
                {
                    if (lstWords[0].Length > 1)
                    {
                        List<classSearchParameters> lstSearchParameters = new List<classSearchParameters>();
                        {
                            // ref arguments need variables, so the property value is copied into a
                            // local first.
                            classDictionary cLocalDictionary = cDictionary;
                            classSearchParameters cSearchParameters = new classSearchParameters(ref cLocalDictionary, ref lstWords, enuSearchType.Content);
                            lstSearchParameters.Add(cSearchParameters);
                        }

                        // One parameter set is sent for a content search; this method gets no
                        // result back and returns right after the call.
                        classDictionarySearchEngine.Search(ref lstSearchParameters, enuSearchRequestor.DefinitionContentSearch);
                        return;
                    }
                    lstWords.RemoveAt(0);
                }
            }
        }
        #endregion  //  Search()

        #region "  BtnSearch_Ok_Click()  "
        /********************************************************************************
        * 
        ********************************************************************************/
        private void BtnSearch_Ok_Click(object sender, EventArgs e)
        {
            Search();
        }
        #endregion  //  BtnSearch_Ok_Click()

        #region "  constructor  "
        /******************************************************************************************
        * groupboxDefinitionContentSearch()
        ******************************************************************************************/
        public groupboxDefinitionContentSearch()
        {
            // Set first so that static members used during construction and later, such as bmpSP
            // through instance.spl, reach this object.
            instance = this;
            // Places the group box on a fixed tab page rather than leaving that to the caller.
            classTabPageManager.ck_TabPage tbPg = classTabPageManager.ck_TabPage.tbPg_Content_Search;
            tbPg.Controls.Add(this);

            this.Dock = DockStyle.Fill;
            this.Controls.Add(spl);
            spl.Orientation = Orientation.Horizontal;
            spl.SplitterMoved += Spl_SplitterMoved;

            // picSP is static, so adding it here moves the one shared PictureBox under this split
            // container.
            spl.Panel1.Controls.Add(picSP);

            picSP.Dock = DockStyle.Fill;
            // An empty context menu gives a right-click on the list no items.
            picSP.ContextMenu = new System.Windows.Forms.ContextMenu();
            picSP.MouseMove += picSP_MouseMove;
            picSP.MouseDown += picSP_MouseDown;
            picSP.MouseWheel += picSP_MouseWheel;
            picSP.SizeChanged += PicSP_SizeChanged;

            picSP.Font = new Font("Arial", 10);

            picSP.Show();
            picSP.VisibleChanged += picSP_VisibleChanged;

            // The starting search result needs a dictionary passed by ref; cDictionary returns
            // null here while pnlDefPort has not yet been created.
            classDictionary cDictionary_Start = cDictionary;
            classSearchResult cSearchResult = new classSearchResult(ref cDictionary_Start, "");
            pnlDefPort = new panelDefinitionPort(ref cSearchResult);
            pnlDefPort.Queue_Index = 0;
            // The port's own headings combo is hidden because the dictionary is chosen through the
            // headings list of this group box.
            pnlDefPort.cmbHeadings.Hide();

            pnlDefPort.Heading_BackColor = Color.Green;
            pnlDefPort.Heading_ForeColor = Color.Yellow;

            spl.Panel2.Controls.Add(pnlDefPort);
            pnlDefPort.Dock = DockStyle.Fill;
            pnlDefPort.Bar_PopUpAtLoadWord = false;

            this.Controls.Add(pnlSearch);
            pnlSearch.Text = "Search";

            pnlSearch.Controls.Add(lblDictionarySelected);
            lblDictionarySelected.AutoSize = false;
            lblDictionarySelected.Height = 18;

            pnlSearch.Controls.Add(rtxSearch);
            // Text is set before TextChanged is hooked, so it schedules no search; it is the first
            // text searched when the group box becomes visible.
            rtxSearch.Text = "Search";
            rtxSearch.KeyDown += rtxSearch_KeyDown;
            rtxSearch.KeyUp += rtxSearch_KeyUp;
            rtxSearch.MouseEnter += rtxSearch_MouseEnter;
            rtxSearch.TextChanged += rtxSearch_TextChanged;
            rtxSearch.GotFocus += rtxSearch_GotFocus;
            rtxSearch.SelectionChanged += RtxSearch_SelectionChanged;

            pnlSearch.Controls.Add(btnSearch_Ok);
            btnSearch_Ok.Text = "ok";
            btnSearch_Ok.AutoSize = true;
            btnSearch_Ok.Click += BtnSearch_Ok_Click;
            // Keeps the ok button and the search box aligned when pnlSearch changes size.
            pnlSearch.SizeChanged += PnlSearch_SizeChanged;

            this.Controls.Add(pnlDictionaryHeadings);
            pnlDictionaryHeadings.BackColor = Color.ForestGreen;

            pnlDictionaryHeadings.Controls.Add(lblDictionaryHeadings);
            lblDictionaryHeadings.Text = "*";
            lblDictionaryHeadings.AutoSize = true;
            lblDictionaryHeadings.MouseEnter += lblDictionaryHeadings_MouseEnter;

            pnlDictionaryHeadings.Controls.Add(lbxDictionaryHeadings);
            lbxDictionaryHeadings.Items.Clear();
            lbxDictionaryHeadings.Font = new Font("arial", 8);
            // Tracks the widest and tallest measured heading; only the width is used.
            Size sz = new Size(0,0);
            for (int i = 0; i < lstDictionaries.Count; i++)
            {
                classDictionary cDictionary = lstDictionaries[i];
                if (cDictionary.SearchTreeBuild_Content)
                {
                    Size sz_Item = TextRenderer.MeasureText(cDictionary.Heading.Trim(), lbxDictionaryHeadings.Font);
                    if (sz_Item.Width > sz.Width) sz.Width = sz_Item.Width;
                    if (sz_Item.Height > sz.Height) sz.Height = sz_Item.Height;
                    lbxDictionaryHeadings.Items.Add(cDictionary.Heading.Trim());
                }
            }
            // Tall enough to show every item without scrolling; for example, 4 items with
            // ItemHeight 13 give 4 times 14, which is 56.
            lbxDictionaryHeadings.Height = lbxDictionaryHeadings.Items.Count * (1 + lbxDictionaryHeadings.ItemHeight);
            lbxDictionaryHeadings.Width = sz.Width;
            lbxDictionaryHeadings.MouseClick += LbxDictionaryHeadings_MouseClick;
            int intSpace = 3;
            lblDictionaryHeadings.Location = new Point(intSpace, intSpace);
            // Initial expanded size with a 3 pixel margin; placeObjects later applies the
            // collapsed size because the flag starts true.
            pnlDictionaryHeadings.Size = new Size(lbxDictionaryHeadings.Right + intSpace, lbxDictionaryHeadings.Bottom + intSpace);

            // Restores the saved dictionary: the file text is looked up as is, and the listbox
            // selection is found by its trimmed form; IndexOf returns -1 when the heading is not
            // listed, which leaves nothing selected.
            if (File.Exists(LoadDateFilename))
            {
                DictionaryHeading = File.ReadAllText(LoadDateFilename);
                cDictionary = classDictionary.get(DictionaryHeading);
                lbxDictionaryHeadings.SelectedIndex = lbxDictionaryHeadings.Items.IndexOf(DictionaryHeading.Trim());
            }

            // Taken after the label is auto-sized so the collapsed panel just fits the "*" marker.
            szHeadings_Collapsed = lblDictionaryHeadings.Size;

            // Four tickets are registered with the shared controller under distinct names, each
            // pointing at one tick method here, with 1000, 1000, 100 and 400 millisecond settings.
            classEventController cEventController = formWordinator.cEventController;
            cEventTicket_HideHeadings = new classEventTicket(ref cEventController, "grbDictionaryContentSearch_HideHeadings");
            cEventTicket_HideHeadings.eventHandler = tmrHideHeadings_Tick;
            cEventTicket_HideHeadings.Milliseconds_ConditionTestDelay = 1000;

            cEventTicket_HideMouseClickAction = new classEventTicket(ref cEventController, "grbDictionaryContentSearch_HighMouseClickAction");
            cEventTicket_HideMouseClickAction.eventHandler = tmrHideMouseClickAction_Tick;
            cEventTicket_HideMouseClickAction.Milliseconds_ConditionTestDelay = 1000;

            cEventTicket_ScrBar_Grab = new classEventTicket(ref cEventController, "grbDictionaryContentSearch_VscBar_Grab");
            cEventTicket_ScrBar_Grab.eventHandler = tmrScrBar_Grab_Tick;
            cEventTicket_ScrBar_Grab.Milliseconds_ConditionTestDelay = 100;

            cEventTicket_SearchLaunchDelay = new classEventTicket(ref cEventController, "grbDictionaryContentSearch_SearchLaunchDelay");
            cEventTicket_SearchLaunchDelay.eventHandler = tmrSearchLaunch_Tick;
            cEventTicket_SearchLaunchDelay.Milliseconds_ConditionTestDelay = 400;

            // Hooked last, so earlier layout changes such as setting Dock do not call placeObjects
            // before the fields it reads are ready.
            SizeChanged += GroupboxContent_Search_SizeChanged;
            MouseLeave += GroupboxContent_Search_MouseLeave;
            VisibleChanged += GroupboxDefinitionContentSearch_VisibleChanged;
        }
        #endregion  //  constructor

        private void PicSP_SizeChanged(object sender, EventArgs e)
        {
            // Redraws the list at the new size; the bmpSP getter replaces its cached bitmap when
            // it no longer matches Panel1.
            picSP_Draw();
        }

        #region "  tmrSearchLaunch_Tick()  "
        /******************************************************************************************
        * 
        ******************************************************************************************/
        private void tmrSearchLaunch_Tick(object sender, EventArgs e)
        {
            // Runs an unforced search, so an unchanged text does not search again.
            this.Search();
        }
        #endregion  //  tmrSearchLaunch_Tick()

        #region "  rtxSearch_GotFocus()  "
        /********************************************************************************
        * 
        ********************************************************************************/
        private void rtxSearch_GotFocus(object sender, EventArgs e)
        {
            // Points panelKeyboard.rtxUI at this search box while it has focus.
            panelKeyboard.rtxUI = rtxSearch;
            DateTime dt = DateTime.Now;
            TimeSpan ts = new TimeSpan(0, 0, 0, 60);
            // Selects all only when more than 60 seconds have passed since the last focus: a
            // refocus 30 seconds later keeps the caret, one 90 seconds later selects everything so
            // typing replaces it.
            if (dt.Subtract(dtSinceLastFocus).Ticks > ts.Ticks)     rtxSearch.SelectAll();
            dtSinceLastFocus = DateTime.Now;
        }
        #endregion  //  rtxSearch_GotFocus()

        #region "  rtxSearch_TextChanged()  "
        /********************************************************************************
        * 
        ********************************************************************************/
        private void rtxSearch_TextChanged(object sender, EventArgs e)
        {
            // Every edit pushes the launch back, so the search runs after typing pauses rather
            // than on each key.
            cEventTicket_SearchLaunchDelay.Reschedule();
        }
        #endregion  //  rtxSearch_TextChanged()

        #region "  rtxSearch_MouseEnter()  "
        /********************************************************************************
        * 
        ********************************************************************************/
        private void rtxSearch_MouseEnter(object sender, EventArgs e)
        {
            // Hovering gives the box focus, which in turn runs rtxSearch_GotFocus.
            rtxSearch.Focus();
        }
        #endregion  //  rtxSearch_MouseEnter()

        #region "  SearchResults()  "
        /// <summary>
        /// Writes the text into the box only if it has not been focused in the last 60 seconds; the
        /// write raises TextChanged, which schedules a search on that text.
        /// </summary>
        public void SearchResults(string strResults)
        {
            DateTime dt = DateTime.Now;
            TimeSpan ts = new TimeSpan(0, 0, 0, 60);
            if (dt.Subtract(dtSinceLastFocus).Ticks > ts.Ticks)     rtxSearch.Text = strResults;
        }
        #endregion  //  SearchResults()

        #region "  rtxSearch_SelectionChanged()  "
        private void RtxSearch_SelectionChanged(object sender, System.EventArgs e)
        {
        }
        #endregion  //  rtxSearch_SelectionChanged()

        #region "  rtxSearch_KeyDown()  "
        /********************************************************************************
        * rtxSearch_KeyDown()
        * 
        ********************************************************************************/
        private void rtxSearch_KeyDown(object sender, KeyEventArgs e)
        {

            // KeyValue is the key code, and A to Z have codes 65 to 90, the upper-case letters, so
            // letter keys pass; other keys pass only if listed, and the rest are suppressed, which
            // blocks digits, punctuation and Enter from the box.
            char chr = (char)e.KeyValue;
            if (Char.IsLetter(chr)) 
            {
                // OK
            } else {
                switch (e.KeyCode)
                {
                  case Keys.Back:
                  case Keys.ControlKey:
                  case Keys.Space:
                  case Keys.End:
                  case Keys.Home:
                  case Keys.Left:
                  case Keys.Right:
                  case Keys.Delete:
                  case Keys.LControlKey:
                  case Keys.RControlKey:
                  case Keys.Shift:
                  case Keys.Control:
                    break;
                  default:
                    e.SuppressKeyPress = true;
                    break;
                }
            }
        }
        #endregion  //  rtxSearch_KeyDown()

        #region "  rtxSearch_KeyUp()  "
        /********************************************************************************
        * rtxSearch_KeyUp()
        * 
        ********************************************************************************/
        private void rtxSearch_KeyUp(object sender, KeyEventArgs e)
        {
            // Letters, the listed editing and movement keys and Enter go on to the word check; any
            // other key returns here.
            char chr = (char)e.KeyValue;
            if (Char.IsLetter(chr)) 
            {
                // OK
            } else {
                switch (e.KeyCode)
                {
                  case Keys.Back:
                  case Keys.ControlKey:
                  case Keys.Space:
                  case Keys.Home:
                  case Keys.Left:
                  case Keys.Right:
                  case Keys.Delete:
                  case Keys.LControlKey:
                  case Keys.RControlKey:
                  case Keys.Shift:
                  case Keys.Control:
                    break;
                  // Enter is suppressed in KeyDown, so it adds no line break, but its key-up still
                  // reaches here and can schedule a search.
                  case Keys.Enter:
                    break;
                  default:
                    return;
                }
            }

            {
                // Schedules a launch only when the shortest word is longer than one letter; with
                // "a cat" this path schedules nothing, although the edit itself already
                // rescheduled through TextChanged.
                string strSelection = rtxSearch.Text.Trim();
                List<string> lstWords = classStringLibrary.getWords(strSelection);
                IEnumerable<string> lstQuery = from s in lstWords orderby s.Length select s;
                lstWords = lstQuery.ToList<string>();

                if (lstWords.Count > 0)
                {
                    if (lstWords[0].Length > 1) cEventTicket_SearchLaunchDelay.Reschedule();
                }
            }
        }
        #endregion  //  rtxSearch_KeyUp()

        #region  MouseClick Action

        #region "  ptSearchResults_Mouse  "
        /***********************************************************************************
        * 
        ***********************************************************************************/
        /***********************************************************************************
        * 
        * 
        ***********************************************************************************/
        static Point _ptSearchResults_Mouse = new Point();
        /// <summary>
        /// Setter hit-tests cSP for the row under the point and picks the action from the quadrant:
        /// left-top inserts, left-bottom replaces, right-top goes to the word analyzer,
        /// right-bottom shows the definition. Example: row (0,40,300,20) and point (100,45) is left
        /// of 150 and above 50, giving InsertWord.
        /// </summary>
        static Point ptSearchResults_Mouse
        {
            get {return _ptSearchResults_Mouse;}
            set {
                _ptSearchResults_Mouse = value;
                // Assigning cEleUnderMouse first resets the definition port before the action is
                // set; with no row under the point the action keeps its last value.
                cEleUnderMouse = cSP.Search(ptSearchResults_Mouse);
                if (cEleUnderMouse != null)
                {
                    if (ptSearchResults_Mouse.X < cEleUnderMouse.rec.Left + cEleUnderMouse.rec.Width / 2)
                    {
                        if (ptSearchResults_Mouse.Y < cEleUnderMouse.rec.Top + cEleUnderMouse.rec.Height / 2)
                        {
                            eMouseClickAction = enuMouseClickAction.InsertWord;
                        } else
                        {
                            eMouseClickAction = enuMouseClickAction.ReplaceWord;
                        }
                    } else
                    {
                        if (ptSearchResults_Mouse.Y < cEleUnderMouse.rec.Top + cEleUnderMouse.rec.Height / 2)
                        {
                            eMouseClickAction = enuMouseClickAction.SearchWordAnalyzer;
                        } else
                        {
                            eMouseClickAction = enuMouseClickAction.DisplayDefinition;
                        }
                    }
                }
            }
        }
        #endregion  //  ptSearchResults_Mouse

        #region "  cEleUnderMouse  "
        /***********************************************************************************
        * 
        * 
        ***********************************************************************************/
        static classSweepAndPrune.classElement _cEleUnderMouse = null;
        /// <summary>
        /// On a change, a row shows its single search result in the definition port; no row sets
        /// the editor's action to SearchWordAnalyzer without changing the stored action; the list
        /// is then redrawn.
        /// </summary>
        static classSweepAndPrune.classElement cEleUnderMouse
        {
            get {return _cEleUnderMouse;}
            set {
                if (_cEleUnderMouse != value)
                {
                    _cEleUnderMouse = value;
                    if (cEleUnderMouse != null)
                    {
                        List<classSearchResult> lstSearchResults = new List<classSearchResult>();
                        lstSearchResults.Add((classSearchResult)cEleUnderMouse.obj);
                        pnlDefPort.Reset(lstSearchResults);
                    } else
                    {
                        // The Polish table editor is used while it retains focus, otherwise the
                        // focused editor; the action setter and the mouse-down handler choose the
                        // same way.
                        panelEditor pnlEditor = (groupboxPolishTable.PolishTable_RetainsFocus ? pnlPolishTableEditor : pnlEditor_Focused);
                        if (pnlEditor != null) pnlEditor.eMouseClickAction = enuMouseClickAction.SearchWordAnalyzer;
                    }
                    picSP_Refresh();
                }
            }
        }
        #endregion  //  cEleUnderMouse

        #region "  semPicMouseMove  "
        /***********************************************************************************
        * 
        * 
        ***********************************************************************************/
        static Semaphore semPicMouseMove = new Semaphore(1,1);
        #endregion  //  semPicMouseMove

        #region "  picSP_MouseMove()  "
        /********************************************************************************
        * picSP_MouseMove()
        * 
        ********************************************************************************/
        private void picSP_MouseMove(object sender, MouseEventArgs e)
        {
            // Held across the whole hit test and any redraw that the setter triggers.
            semPicMouseMove.WaitOne();
            ptSearchResults_Mouse = new Point(e.X, e.Y);
            semPicMouseMove.Release();
        }
        #endregion  //  picSP_MouseMove()

        #endregion  //  MouseClick Action

        #region "  lbxDictionaryHeadings_MouseClick()  "
        private void LbxDictionaryHeadings_MouseClick(object sender, MouseEventArgs e)
        {
            // The dictionary is found by its heading text, since listbox indexes need not match
            // lstDictionaries; the list then closes.
            if ((lbxDictionaryHeadings.SelectedIndex >= 0) && (lbxDictionaryHeadings.SelectedIndex < lstDictionaries.Count))
            {
                string strHeading_Selected = lbxDictionaryHeadings.SelectedItem.ToString();
                cDictionary = classDictionary.get(strHeading_Selected);
                Headings_Collapsed = true;
            }
        }
        #endregion  //  lbxDictionaryHeadings_MouseClick()

        #region "  PnlSearch_SizeChanged()  "
        /********************************************************************************
        * 
        ********************************************************************************/
        private void PnlSearch_SizeChanged(object sender, EventArgs e)
        {
            // Same placement as placeObjects, except a gap of 10 or less gives width 10 here,
            // while placeObjects keeps any positive gap.
            btnSearch_Ok.Left = pnlSearch.Width - btnSearch_Ok.Width;
            rtxSearch.Left = 1;
            if ((btnSearch_Ok.Left - rtxSearch.Left) > 10)  rtxSearch.Width = btnSearch_Ok.Left - rtxSearch.Left;
            else rtxSearch.Width = 10;
        }
        #endregion  //  PnlSearch_SizeChanged()

        #region "  Spl_SplitterMoved()  "
        /********************************************************************************
        * 
        ********************************************************************************/
        private void Spl_SplitterMoved(object sender, SplitterEventArgs e)
        {
            placeObjects();
        }
        #endregion  //  Spl_SplitterMoved()

        #region "  GroupboxDefinitionContentSearch_VisibleChanged()  "
        /********************************************************************************
        * 
        ********************************************************************************/
        private void GroupboxDefinitionContentSearch_VisibleChanged(object sender, EventArgs e)
        {
            // On show, lays out and runs an unforced search, which goes ahead when the text
            // differs from the last accepted one; on hide, the focused editor's click action is
            // set to Idle.
            if (this.Visible)
            {
                placeObjects();
                Search();
                bolFirstAppearance = false;
            } else
            {
                if (pnlEditor_Focused != null) pnlEditor_Focused.eMouseClickAction = enuMouseClickAction.Idle;
            }
        }
        #endregion  //  GroupboxDefinitionContentSearch_VisibleChanged()

        #region "  tmrScrBar_Grab_Tick()  "
        /********************************************************************************
        * 
        ********************************************************************************/
        private void tmrScrBar_Grab_Tick(object sender, EventArgs e)
        {
            // ptGrab.Y is where the thumb was pressed, so subtracting it gives where the thumb's
            // top should be.
            Point ptMouse = Control.MousePosition;
            Point pt = ptMouse;
            ptMouse.Y = ptMouse.Y - ptGrab.Y;

            // Control.MouseButtons gives the current button state; 0x100000 equals the Left flag
            // of the Windows Forms MouseButtons enum.
            long MOUSEBUTTONS = (int)MouseButtons;
            long MK_LBUTTON = 0x100000;
            if ((MOUSEBUTTONS & MK_LBUTTON) > 0)
            {
                Point ptPic = picSP.PointToScreen(new Point(0, 0));
                Point ptPicBottom = new Point(ptPic.X, ptPic.Y + picSP.Height);
                if (ptMouse.Y < ptPic.Y)
                {
                    TopIndex = 0;
                } else if (ptMouse.Y > ptPicBottom.Y)
                {
                    // Int32.MaxValue is cut down by the TopIndex setter to the last full page.
                    TopIndex = Int32.MaxValue;
                } else
                {
                    // Proportional position: a thumb top 150 pixels below picSP's top, a 300 pixel
                    // list and 200 results give index 100.
                    TopIndex = (int)(((float)(ptMouse.Y - ptPic.Y) / (float)bmpTemp.Height) * lstSearchResults.Count);
                }
                // Re-armed only while the button is held, so releasing it ends the drag.
                cEventTicket_ScrBar_Grab.Reschedule();
            }
        }
        #endregion  //  tmrScrBar_Grab_Tick()

        #region "  GroupboxContent_Search_MouseLeave()  "
        /********************************************************************************
        * 
        ********************************************************************************/
        private void GroupboxContent_Search_MouseLeave(object sender, EventArgs e)
        {
            // Sends pnlSearch to the back of this group box's stacking order when the pointer
            // leaves.
            pnlSearch.SendToBack();
        }
        #endregion  //  GroupboxContent_Search_MouseLeave()

        private void GroupboxContent_Search_SizeChanged(object sender, EventArgs e)
        {
            placeObjects();
        }

        #region "  picSP_VisibleChanged()  "
        /********************************************************************************
        * picSP_VisibleChanged()
        * 
        ********************************************************************************/
        private void picSP_VisibleChanged(object sender, EventArgs e)
        {
            // Lays out again, and idles the focused editor's click action when the group box is
            // hidden.
            placeObjects();
            if ((!this.Visible) && (pnlEditor_Focused != null))
            {
                pnlEditor_Focused.eMouseClickAction = enuMouseClickAction.Idle;
            }
        }
        #endregion  //  picSP_VisibleChanged()

        #region "  TopIndex  "
        /***********************************************************************************
        * 
        ***********************************************************************************/
        static int intTopIndex = 0;
        /// <summary>
        /// Setter limits the value to 0 through Count minus NumVisible, the number of rows last
        /// drawn; for example, 50 results, 20 rows and a value of 40 give 30. With fewer results
        /// than rows, the lower limit makes it 0.
        /// </summary>
        public static int TopIndex
        {
            get {return intTopIndex;}
            set {
                // The pointer is read before redrawing, so the hover is recomputed for whatever
                // row now lies under it.
                Point ptMouse = Control.MousePosition;
                if (value > lstSearchResults.Count - NumVisible) value = lstSearchResults.Count - NumVisible;
                if (value < 0) value = 0;
                intTopIndex = value;
                picSP_Draw();
                Point ptPic = picSP.PointToScreen(new Point(0, 0));
                ptSearchResults_Mouse = new Point(ptMouse.X - ptPic.X, ptMouse.Y - ptPic.Y);
            }
        }
        #endregion  //  TopIndex

        #region "  bmpSP  "
        /***********************************************************************************
        * 
        ***********************************************************************************/
        static Bitmap _bmpSP = null;
        /// <summary>
        /// Getter drops the cached bitmap when its size differs from instance's Panel1 and makes a
        /// new one at picSP's size; picSP fills Panel1, so the sizes normally match, and a
        /// zero-sized picSP would make the Bitmap constructor throw.
        /// </summary>
        static Bitmap bmpSP
        {
            get
            {
                if (_bmpSP != null)
                {
                    if ((_bmpSP.Width != instance.spl.Panel1.Width) || (_bmpSP.Height != instance.spl.Panel1.Height))
                    {
                        _bmpSP.Dispose();
                        _bmpSP = null;
                    }
                }
                if (_bmpSP == null)
                {
                    _bmpSP = new Bitmap(picSP.Width, picSP.Height);
                }
                return _bmpSP;
            }
            // Setter stores without disposing; picSP_Draw disposes the previous bitmap itself
            // after the swap.
            set
            {
                _bmpSP = value;
            }
        }
        #endregion  //  bmpSP

        #region "  eMouseClickAction  "
        /***********************************************************************************
        * 
        ***********************************************************************************/
        static enuMouseClickAction _eMouseClickAction = enuMouseClickAction.Idle;
        /// <summary>
        /// On a change: highlights the word analyzer only for SearchWordAnalyzer, reschedules the
        /// hide ticket through instance, redraws the icon and passes the action to the active
        /// editor.
        /// </summary>
        static enuMouseClickAction eMouseClickAction
        {
            get { return _eMouseClickAction; }
            set {
                if (_eMouseClickAction != value)
                {
                    _eMouseClickAction = value;
                    switch (eMouseClickAction)
                    {
                      case enuMouseClickAction.SearchWordAnalyzer:
                        groupboxWordAnalyzer.Highlight = true;
                        break;
                      default:
                        groupboxWordAnalyzer.Highlight = false;
                        break;
                    }
                    instance.cEventTicket_HideMouseClickAction.Reschedule();
                    picSP_Refresh();
                    panelEditor pnlEditor = (groupboxPolishTable.PolishTable_RetainsFocus ? pnlPolishTableEditor : pnlEditor_Focused);
                    if (pnlEditor != null) pnlEditor.eMouseClickAction = eMouseClickAction;
                }
            }
        }
        #endregion  //  eMouseClickAction

        #region "  bmpTemp  "
        /// <summary>
        /// Working copy: each redraw copies bmpSP into it, so the hover outline and icon can be
        /// erased by copying again while bmpSP stays clean.
        /// </summary>
        static Bitmap bmpTemp = null;
        #endregion  //  bmpTemp

        #region "  fntSP  "
        public static Font fntSP = new Font("ms sans-serif", 10);
        #endregion  //  fntSP
    
        #region "  pnlPolishTableEditor  "
        /******************************************************************************************
        * 
        ******************************************************************************************/
        static panelEditor pnlPolishTableEditor { get { return groupboxPolishTable.pnlEditor; } }
        #endregion  //  pnlPolishTableEditor

        #region "  fntSP_Increase()  "
        /// <summary>
        /// Grows by one point with no upper limit and redraws.
        /// </summary>
        static void fntSP_Increase()
        {
            float flt = fntSP.Size + 1;
            fntSP = new Font(fntSP.Name, flt);
            picSP_Draw();
        }
        #endregion  //  fntSP_Increase()

        #region "  fntSP_Decrease()  "
        /// <summary>
        /// Shrinks by one point but never below 7; for example, 7.5 would become 6.5 and is raised
        /// to 7.
        /// </summary>
        static void fntSP_Decrease()
        {
            float flt = fntSP.Size - 1;
            float fltMin = 7;
            if (flt < fltMin) flt = fltMin;
            fntSP = new Font(fntSP.Name, flt);
            picSP_Draw();
        }
        #endregion  //  fntSP_Decrease()

        #region "  fntsSetSize()  "
        public static void fntsSetSize(float fltSize)
        {
            // Does not redraw; the new size appears on the next picSP_Draw.
            fntSP = new Font(fntSP.Name, fltSize);
        }
        #endregion  //  fntsSetSize()

        #region "  picSP_Refresh()  "
        /********************************************************************************
        * 
        ********************************************************************************/
        static void picSP_Refresh()
        {
            // Row height comes from measuring "###" in the current font.
            Size sz = TextRenderer.MeasureText("###", fntSP);
            szSPItem = new Size(picSP.Width, sz.Height);

            bmpTemp_Refresh();
            if (cEleUnderMouse != null) // Highlight the element under the mouse.
            {
                using (Graphics g = Graphics.FromImage(bmpTemp))
                {
                    g.DrawRectangle(Pens.Black, cEleUnderMouse.rec);
                    Bitmap bmp = panelDefinitionPort.MouseClickImage(eMouseClickAction, Color.White);
                    // Icon sits at the row's right edge, centred vertically; for example, a row
                    // top of 40, height 20 and an icon 24 high give top 40 minus 2, which is 38.
                    Rectangle rec = new Rectangle(
                        cEleUnderMouse.rec.Right - bmp.Width,
                        cEleUnderMouse.rec.Top - (bmp.Height - cEleUnderMouse.rec.Height) / 2,
                        bmp.Width,
                        bmp.Height
                        );
                    g.DrawImage(bmp, rec);
                }
            }
            picSP.Image = bmpTemp;
        }
        #endregion  //  picSP_Refresh()

        #region "  bmpTemp_Refresh()  "
        /********************************************************************************
        * 
        ********************************************************************************/
        static void bmpTemp_Refresh()
        {
            // Three cases: a size mismatch disposes and re-clones, null clones, otherwise bmpSP is
            // drawn over the existing bitmap; reading bmpSP here can itself replace it with a
            // blank bitmap after a resize.
            if ((bmpTemp != null) && ((bmpTemp.Width != bmpSP.Width) || (bmpTemp.Height != bmpSP.Height)))
            {
                bmpTemp.Dispose();
                bmpTemp = new Bitmap(bmpSP);
            } else if (bmpTemp == null)
            {
                bmpTemp = new Bitmap(bmpSP);
            } else
            {
                using (Graphics g = Graphics.FromImage(bmpTemp))
                {
                    g.DrawImage(bmpSP, new PointF(0, 0));
                }
            }
        }
        #endregion  //  bmpTemp_Refresh()

        #region "  recScrollBar  "
        /// <summary>
        /// Thumb rectangle in picSP coordinates, set by picSP_Draw and read by picSP_MouseDown for
        /// hit testing.
        /// </summary>
        public static Rectangle recScrollBar = new Rectangle();
        #endregion  //  recScrollBar

        #region "  intScrBarWidth  "
        static int intScrBarWidth = 14;
        #endregion  //  intScrBarWidth

        #region "  intScrBar_SmallStep  "
        static int intScrBar_SmallStep = 1;
        #endregion  //  intScrBar_SmallStep

        #region "  intScrBar_LargeStep  "
        /// <summary>
        /// Page step; picSP_Draw overwrites it with the number of rows that fit.
        /// </summary>
        static int intScrBar_LargeStep = 14;
        #endregion  //  intScrBar_LargeStep

        #region "  vscScroll_Up()  "
        /********************************************************************************
        * 
        ********************************************************************************/
        void vscScroll_Up(int intStep)
        {
            // Clamps like the TopIndex setter, which clamps once more.
            int intNewIndex = TopIndex - intStep;
            if (intNewIndex + NumVisible > lstSearchResults.Count) intNewIndex = lstSearchResults.Count - NumVisible;
            if (intNewIndex < 0) intNewIndex = 0;
            TopIndex = intNewIndex;
        }
        #endregion  //  vscScroll_Up()

        #region "  vscScroll_Down()  "
        /********************************************************************************
        * 
        ********************************************************************************/
        void vscScroll_Down(int intStep)
        {
            // Same clamping as vscScroll_Up, moving toward the end of the list.
            int intNewIndex = TopIndex + intStep;
            if (intNewIndex + NumVisible > lstSearchResults.Count) intNewIndex = lstSearchResults.Count - NumVisible;
            if (intNewIndex < 0) intNewIndex = 0;
            TopIndex = intNewIndex;
        }
        #endregion  //  vscScroll_Down()

        /********************************************************************************
        * 
        ********************************************************************************/
        void picSP_MouseWheel(object sender, MouseEventArgs e)
        {
            // Only Control alone changes the font size, and any other modifier set scrolls; a
            // positive Delta (wheel turned away from the user) scrolls up one row.
            switch (ModifierKeys)
            {
              case Keys.Control:
                if (e.Delta < 0)
                {
                    fntSP_Decrease();
                } else
                {
                    fntSP_Increase();
                }
                break;
              default:
                if (e.Delta > 0)
                {
                    vscScroll_Up(intScrBar_SmallStep);
                } else
                {
                    vscScroll_Down(intScrBar_SmallStep);
                }
                break;
            }
        }

        #region "  picSP_Draw()  "
        /******************************************************************************************
        * 
        ******************************************************************************************/
        static void picSP_Draw()
        {
            // Rows leave room for the scroll track on the right.
            Size sz = TextRenderer.MeasureText("###", fntSP);
            szSPItem = new Size(picSP.Width - intScrBarWidth, sz.Height);

            bmpTemp_Refresh();

            using (Graphics g = Graphics.FromImage(bmpTemp))
            {
                // Clears with white before drawing the track, thumb and rows.
                g.FillRectangle(Brushes.White, new RectangleF(0, 0, bmpSP.Width, bmpSP.Height));
                if (bmpTemp.Width > intScrBarWidth)
                {
                    // Rows that fit, by integer division, also become the page step; for example,
                    // 300 pixels and 16 pixel rows give 18.
                    int intCount = intScrBar_LargeStep = (bmpTemp.Height / szSPItem.Height);
                    g.FillRectangle(Brushes.LightGray, new Rectangle(bmpTemp.Width - intScrBarWidth, 0, intScrBarWidth, bmpTemp.Height));
                    // Thumb top and height follow the list proportionally: index 50 of 200 results
                    // on 300 pixels gives top 75, and 18 rows give height 27, never under 10.
                    int intTop = (int)(((float)TopIndex / (float)lstSearchResults.Count) * bmpTemp.Height);
                    int intHeight = (int)((float)intCount / (float)lstSearchResults.Count * bmpTemp.Height);
                    if (intHeight < 10) intHeight = 10;
                    recScrollBar = new Rectangle(bmpTemp.Width - intScrBarWidth, intTop, intScrBarWidth, intHeight);
                    // recScrollBar Constraints
                    if (recScrollBar.Height > bmpTemp.Height) recScrollBar.Height = bmpTemp.Height;
                    if (recScrollBar.Width > bmpTemp.Width) recScrollBar.Width = bmpTemp.Width;
                    if (recScrollBar.X > bmpTemp.Width) recScrollBar.X = bmpTemp.Width;
                    if (recScrollBar.Y > bmpTemp.Height - recScrollBar.Height) recScrollBar.Y = bmpTemp.Height - recScrollBar.Height;
                    if (recScrollBar.Y < 0) recScrollBar.Y = 0;

                    g.FillRectangle(Brushes.DarkBlue, recScrollBar);
                    // Old rows are cleared so hit tests match only what is drawn now; NumVisible
                    // counts these.
                    cSP.lstElements.Clear();

                    for (int intOffset = 0; intOffset < intCount; intOffset++)
                    {
                        // Stops at the end of the results, so the last page can hold fewer rows
                        // and NumVisible shrinks with it.
                        if (intOffset + TopIndex >= lstSearchResults.Count) break;
                        if (intOffset + TopIndex < 0) break;          // Test should never fail but just in case.
                        int intQueueIndex = intOffset + TopIndex;
                        classSearchResult cSearchResult = lstSearchResults[intQueueIndex];
                        classSweepAndPrune.classElement ele = new classSweepAndPrune.classElement(ref cSP);
                        ele.obj = cSearchResult;
                        // Row i starts at i times the row height; row 3 at 16 pixels starts at 48.
                        ele.rec = new Rectangle(0, intOffset * szSPItem.Height, szSPItem.Width, szSPItem.Height);
                        g.DrawRectangle(Pens.LightGray, ele.rec);
                        g.DrawString(
                            cSearchResult.Heading.Trim(),
                            fntSP,
                            Brushes.Black,
                            new Point(ele.rec.Left + 2, ele.rec.Top + 2)
                            );
                        cSP.Add(ref ele);
                    }
                }
            }
            // A copy of the finished bitmap is shown before the previous one is disposed, so picSP
            // never points at a disposed bitmap.
            Bitmap bmpOld = _bmpSP;
            bmpSP = new Bitmap(bmpTemp);
            picSP.Image = bmpSP;
            if (bmpOld != null) bmpOld.Dispose();
        }
        #endregion  //  picSP_Draw()

        #region "  NumVisible  "
        static int NumVisible
        {
            // Rows actually drawn last time, not the rows that fit.
            get { return cSP.lstElements.Count; }
        }
        #endregion  //  NumVisible

        #region "  lstSearchResults_  "
        static List<classSearchResult> _lstSearchResults_ = new List<classSearchResult>();

        /// <summary>
        /// Setter replaces the list; if it is non-empty, the first result goes to the definition
        /// port with the engine's first set of search words and the title shows the count. Example:
        /// heading "Main" with 3 results gives "Main - 3 results found.", and 1 result gives "1
        /// result".
        /// </summary>
        public static List<classSearchResult> lstSearchResults
        {
            get { return _lstSearchResults_; }
            set { 
                _lstSearchResults_ = value;
                // Control.Refresh repaints the PictureBox; it is not picSP_Refresh.
                groupboxDefinitionContentSearch.picSP.Refresh();
                if (lstSearchResults.Count > 0)
                {
                    List<classSearchResult> lstSearchResults_DefinitionContent = new List<classSearchResult>();
                    lstSearchResults_DefinitionContent.Add(lstSearchResults[0]);
                    pnlDefPort.eSearchType = enuSearchType.Content;
                    pnlDefPort.lstSearchWords = classDictionarySearchEngine.lstSearchParameters[0].lstWords;
                    int intNumResults = lstSearchResults.Count;
                    if ((instance != null) && (instance.cDictionary != null))
                    {
                        instance.Text = instance.cDictionary.Heading.Trim() + " - " + intNumResults.ToString() + " result" + (intNumResults > 1 ? "s" : "") + " found.";
                        instance.pnlSearch.SendToBack( );
                    }
                }
                // Either branch redraws once: the TopIndex setter draws, and when the index is
                // already 0 the draw is called directly.
                if (TopIndex != 0) TopIndex = 0;
                else picSP_Draw();
            }
        }
        #endregion  //  lstSearchResults_

        #region "  picSP  "
        static PictureBox picSP = new PictureBox();
        #endregion  //  picSP

        #region "  SP 'Search Panel'  "
        /***********************************************************************************
        * 
        ***********************************************************************************/
        static Size szSPItem = new Size();
        static classSweepAndPrune cSP = new classSweepAndPrune();
        #endregion  // SP 'Search Panel'

        #region "  instance  "
        /// <summary>
        /// Last constructed object; bmpSP and the eMouseClickAction setter dereference it, so it
        /// must be set before they run.
        /// </summary>
        public static groupboxDefinitionContentSearch instance = null;
        #endregion  //  instance

        #region "  pnlDefPort  "
        public static panelDefinitionPort pnlDefPort = null;
        #endregion  //  pnlDefPort

        #region "  ptGrab  "
        Point _ptGrab = new Point();
        /// <summary>
        /// Offset of the press inside the thumb, set on mouse-down and read by the grab tick.
        /// </summary>
        public Point ptGrab
        {
            get { return _ptGrab; }
            set { _ptGrab = value; }
        }
        #endregion  //  ptGrab

        #region "  strDictionaryHeading  "
        static string strDictionaryHeading = "";
        #endregion  //  strDictionaryHeading

        #region "  strLoadDateFilename  "
        /// <summary>
        /// A relative name; LoadDateFilename joins it to the current directory.
        /// </summary>
        static string strLoadDateFilename = "DefinitionContent_Load.txt";
        #endregion  //  strLoadDateFilename

        #region "  pnlEditor_Focused  "
        public static panelEditor pnlEditor_Focused { get { return formWordinator.pnlEditor_Focused; } }
        #endregion  //  pnlEditor_Focused

        #region "  picSP_MouseDown()  "
        /******************************************************************************************
        * 
        ******************************************************************************************/
        private void picSP_MouseDown(object sender, MouseEventArgs e)
        {
            // The editor is chosen here, before the switch, because insert and replace act on it.
            panelEditor pnlEditor = (groupboxPolishTable.PolishTable_RetainsFocus ? pnlPolishTableEditor : pnlEditor_Focused);

            switch (e.Button) {
              case MouseButtons.Left:
                // recScrollBar's left edge equals the track's left edge, so anything to its right
                // counts as the scroll bar: above the thumb pages up, below pages down, on it
                // starts a drag.
                if (e.X > recScrollBar.Left)
                {
                    if (e.Y < recScrollBar.Top)   vscScroll_Up(intScrBar_LargeStep);
                    else if (e.Y > recScrollBar.Bottom) vscScroll_Down(intScrBar_LargeStep);
                    else
                    {
                        ptGrab = new Point(e.X - recScrollBar.Left, e.Y - recScrollBar.Top);
                        cEventTicket_ScrBar_Grab.Reschedule();
                    }
                } else if ((cEleUnderMouse != null) && (eMouseClickAction != enuMouseClickAction.Idle))
                {
                    classSearchResult cSearchResult = (classSearchResult)cEleUnderMouse.obj;
                    if (cSearchResult != null)
                    {
                        switch (eMouseClickAction)
                        {
                          case enuMouseClickAction.DisplayDefinition:
                            // Centre of the definition text in screen coordinates; the pointer
                            // moves there only when the point lies inside the primary screen's
                            // working-area width and height.
                            Point ptNewMouse = pnlDefPort.rtx.PointToScreen(new Point(pnlDefPort.rtx.Width/2, pnlDefPort.rtx.Height/2));
                            if (
                                (ptNewMouse.X > 0) 
                                && (ptNewMouse.Y > 0) 
                                && (ptNewMouse.X < Screen.PrimaryScreen.WorkingArea.Width)
                                && (ptNewMouse.Y < Screen.PrimaryScreen.WorkingArea.Height)
                                )
                            {
                                Cursor.Position = ptNewMouse;
                            }
                            break;
                          case enuMouseClickAction.InsertWord:
                            if (pnlEditor != null)
                            {
                                pnlEditor.rtx.Word_Insert(cSearchResult.Heading.Trim());
                                // Each edit is followed by an edit-recall capture.
                                classEditRecall_Capture.CaptureImage();
                            }
                            break;
                          case enuMouseClickAction.ReplaceWord:
                            if (pnlEditor != null)
                            {
                                pnlEditor.Word_Replace(cSearchResult.Heading.Trim());
                                classEditRecall_Capture.CaptureImage();
                            }
                            break;
                          case enuMouseClickAction.SearchWordAnalyzer:
                            // Uses the untrimmed heading, unlike insert and replace.
                            groupboxWordAnalyzer.instance.rtxSearch.Text = cSearchResult.Heading;
                            groupboxWordAnalyzer.instance.Search(cSearchResult.Heading);
                            return;
                        }
                    }
                }
                break;
              case MouseButtons.Right:
                break;
              default:
                break;
            }

        }
        #endregion  //  picSP_MouseDown()
    }
}
