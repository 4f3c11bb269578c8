/*
 * Shows stored edit-recall entries one at a time in a WinForms group box, with controls to record,
 * take snapshots, replay, search by text or by date-time, and paste an entry back into an editor.
 * The main scroll bar vBar is the hub: its Value is the index of the entry on show, and the replay
 * counter, date fields, search-result buttons, wheel scrolling and replay timer all end by setting
 * vBar.Value, whose ValueChanged runs Display_Entry. Display_Entry fills a hidden RichTextBox,
 * swaps it to the front, and reschedules a ticket that circles search matches on the shown text.
 * Search results are held in static lists split by entry source, and chxSource picks which list
 * the result buttons and source-filtered scrolling use. Static members such as the text boxes,
 * progress bar and status text are shared, so static code reaches the view through the last
 * constructed instance.
 */
using ObdeRen;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using static Wordinator.classEditRecall_Capture;


namespace Wordinator
{
    /// <summary>
    /// Many members are static and shared, while the controls are per instance; static handlers
    /// such as tmrSearchHighlightRefresh_Tick and the EditRecall_BinTree_Worker_Update setter reach
    /// the controls through instance.
    /// </summary>
    public class groupboxEditRecall : GroupBox
    {
        #region properties
        /// <summary>
        /// Holds the most recently constructed box and is null before the first construction;
        /// tmrSearchHighlightRefresh_Tick dereferences it without a null check.
        /// </summary>
        public static groupboxEditRecall instance { get { return _instance; } }
        /// <summary>
        /// Read through on every access, so Recall acts on whichever editor formWordinator reports
        /// as focused at the moment of the click.
        /// </summary>
        public static panelEditor pnlFocused { get { return formWordinator.pnlEditor_Focused; } }
        #endregion

        #region readonly structureal
        #region constructor
        /// <summary>
        /// Builds and wires every child control; the positions set here are placeholders, because
        /// placeObjects sets the real layout on each resize.
        /// </summary>
        public groupboxEditRecall()
            : base()
        {
            // Assigned first so that static members used during the rest of construction already
            // see this object.
            _instance = this;

            this.Name = "grbEditRecall";
            this.Text = "Animation Viewer";
            // The box is only parented to the tab page when that page exists at construction time.
            if (tb != null)
            {
                tb.Controls.Add(this);
            }
            this.Dock = DockStyle.Fill;

            // A 100 ms ticket that redraws the search circles; Display_Entry reschedules it after
            // every entry change.
            cEventTicket_SearchHighlightsRefresh = formWordinator.cEventController.Ticket(
                "grbEditRecall_SearchHighlightRefresh", 100, tmrSearchHighlightRefresh_Tick);

            // Ticket that clears the search-engine status text 2000 ms after the status setter
            // reschedules it.
            cEventTicket_BinTreeWorker_Erase = formWordinator.cEventController.Ticket(
                "grbEditRecall_BinTree_Worker_Erase", 2000, tmrBinTreeWorkerErase_Tick);
            // Stopped at once, so it only runs when EditRecall_BinTree_Worker_Update reschedules
            // it; that setter relies on this static field having been assigned here.
            cEventTicket_BinTreeWorker_Erase.quit();
            // pnlRtx is static and is where arrRtx lazily creates the two display text boxes.
            this.Controls.Add(pnlRtx);
            #region vBar
            this.Controls.Add(vBar);
            vBar.Minimum = 0;
            vBar.Value = 0;
            // With both changes at 1, each click on the bar arrow or track moves exactly one
            // entry.
            vBar.LargeChange = vBar.SmallChange = 1;
            // Any change of the shown index, from any source, redraws through Display_Entry.
            vBar.ValueChanged += VBar_ValueChanged;
            vBar.Width = 14;
            #endregion
            #region pnlUI
            this.Controls.Add(pnlUI);
            #region capture UI
            pnlUI.Controls.Add(grbUI_Capture);
            grbUI_Capture.Name = "grbUI_Capture";
            grbUI_Capture.Text = "Capture";
            grbUI_Capture.Controls.Add(chxToggle);
            chxToggle.AutoSize = true;
            chxToggle.Text = "Record";
            chxToggle.CheckedChanged += ChxToggle_CheckedChanged;
            chxToggle.SizeChanged += ChxToggle_SizeChanged;
            grbUI_Capture.Controls.Add(btnSnapShot);
            btnSnapShot.AutoSize = true;
            btnSnapShot.BackColor = grbUI_Capture.BackColor;
            btnSnapShot.ForeColor = grbUI_Capture.ForeColor;
            btnSnapShot.Text = "SnapShot";
            btnSnapShot.Click += BtnSnapShot_Click;
            grbUI_Capture.Controls.Add(btn_Recall);
            btn_Recall.AutoSize = true;
            btn_Recall.Text = "Recall";
            btn_Recall.Click += btn_Recall_Click;
            #endregion
            #region replay UI
            pnlUI.Controls.Add(grbUI_Replay);
            grbUI_Replay.Name = "grbUI_Replay";
            grbUI_Replay.Text = "Replay";
            grbUI_Replay.Controls.Add(nudCounter);
            // The counter, start and end ranges stay at 0..0 until ReplayNuds_ResetMaxMin widens
            // them after a note loads.
            nudCounter.Minimum = 0;
            nudCounter.Maximum = 0;
            nudCounter.ValueChanged += NudCounter_ValueChanged;
            // A double-click copies the current vBar position into the control, clamped to its
            // range by nud_DoubleClick.
            nudCounter.DoubleClick += nud_DoubleClick;
            grbUI_Replay.Controls.Add(lblStart);
            lblStart.AutoSize = true;
            // The Tag holds the paired up-down control, so a double-click on the label is
            // forwarded to it by Lbl_DoubleClick.
            lblStart.Tag = nudStart;
            lblStart.Text = "Start:";
            lblStart.DoubleClick += Lbl_DoubleClick;
            grbUI_Replay.Controls.Add(nudStart);
            nudStart.Minimum = 0;
            nudStart.Maximum = 0;
            nudStart.ValueChanged += NudStart_ValueChanged;
            nudStart.DoubleClick += nud_DoubleClick;
            grbUI_Replay.Controls.Add(lblEnd);
            lblEnd.AutoSize = true;
            lblEnd.Tag = nudEnd;
            lblEnd.Text = "End:";
            lblEnd.DoubleClick += Lbl_DoubleClick;
            grbUI_Replay.Controls.Add(nudEnd);
            nudEnd.Minimum = 0;
            nudEnd.Maximum = 0;
            nudEnd.ValueChanged += NudEnd_ValueChanged;
            nudEnd.DoubleClick += nud_DoubleClick;
            // These widths are overwritten to 50 by placeObjects_Replay.
            nudStart.Width = nudEnd.Width = nudCounter.Width = 40;
            grbUI_Replay.Controls.Add(btnReplay_Reset);
            btnReplay_Reset.AutoSize = true;
            btnReplay_Reset.Text = "Reset";
            btnReplay_Reset.Click += BtnReplay_Reset_Click;
            grbUI_Replay.Controls.Add(btnReplay_Toggle);
            btnReplay_Toggle.AutoSize = true;
            btnReplay_Toggle.Text = "Toggle";
            btnReplay_Toggle.Click += BtnReplay_Toggle_Click;
            grbUI_Replay.Controls.Add(chxReplay_Source);
            chxReplay_Source.CheckedChanged += ChxReplay_Source_CheckedChanged;
            chxReplay_Source.AutoSize = true;
            chxReplay_Source.Text = "search \nlist";
            // Captured once so all five date fields start from the same instant.
            DateTime dtNow = DateTime.Now;
            grbUI_Replay.Controls.Add(nudCounter_Year);
            // The handler is attached before Value is set, so assigning the current year already
            // runs a date lookup during construction; failures there are swallowed.
            nudCounter_Year.ValueChanged += nudCounter_ValueChanged;
            nudCounter_Year.Tag = enuDateTimeStampFields.Year;
            nudCounter_Year.Minimum = 0;
            nudCounter_Year.Maximum = 9999;
            nudCounter_Year.Value = dtNow.Year;
            // The order of insertion (year, month, day, hour, minute) defines the carry chain in
            // nuSearch_MouseWheel: each field's predecessor in the list is the next larger unit.
            lstNudSearchFields.Add(nudCounter_Year);
            grbUI_Replay.Controls.Add(nudCounter_Month);
            nudCounter_Month.ValueChanged += nudCounter_ValueChanged;
            // The year field gets no wheel handler, so carries stop at the year and the year never
            // wraps.
            nudCounter_Month.MouseWheel += nuSearch_MouseWheel;
            nudCounter_Month.Tag = enuDateTimeStampFields.Month;
            nudCounter_Month.Minimum = 1;
            nudCounter_Month.Maximum = 12;
            nudCounter_Month.Value = dtNow.Month;
            lstNudSearchFields.Add(nudCounter_Month);
            grbUI_Replay.Controls.Add(nudCounter_Day);
            nudCounter_Day.ValueChanged += nudCounter_ValueChanged;
            nudCounter_Day.MouseWheel += nuSearch_MouseWheel;
            nudCounter_Day.Tag = enuDateTimeStampFields.Day;
            nudCounter_Day.Minimum = 1;
            // The day range is 1..31 for every month, and no month-length check is made before the
            // stamp is built.
            nudCounter_Day.Maximum = 31;
            nudCounter_Day.Value = dtNow.Day;
            lstNudSearchFields.Add(nudCounter_Day);
            grbUI_Replay.Controls.Add(nudCounter_Hour);
            nudCounter_Hour.ValueChanged += nudCounter_ValueChanged;
            nudCounter_Hour.MouseWheel += nuSearch_MouseWheel;
            nudCounter_Hour.Tag = enuDateTimeStampFields.Hour;
            nudCounter_Hour.Minimum = 0;
            nudCounter_Hour.Maximum = 23;
            nudCounter_Hour.Value = dtNow.Hour;
            lstNudSearchFields.Add(nudCounter_Hour);
            grbUI_Replay.Controls.Add(nudCounter_Minute);
            nudCounter_Minute.ValueChanged += nudCounter_ValueChanged;
            nudCounter_Minute.MouseWheel += nuSearch_MouseWheel;
            nudCounter_Minute.Tag = enuDateTimeStampFields.Minute;
            nudCounter_Minute.Minimum = 0;
            nudCounter_Minute.Maximum = 59;
            nudCounter_Minute.Value = dtNow.Minute;
            lstNudSearchFields.Add(nudCounter_Minute);
            grbUI_Replay.Controls.Add(chxShowLeadingAndTrailingText_Toggle);
            chxShowLeadingAndTrailingText_Toggle.Text = "Show Text";
            chxShowLeadingAndTrailingText_Toggle.AutoSize = true;
            chxShowLeadingAndTrailingText_Toggle.CheckedChanged += ChxShowLeadingAndTrailingText_Toggle_CheckedChanged;
            lblStart.ForeColor = lblEnd.ForeColor = Color.Yellow;
            lblStart.BackColor = lblEnd.BackColor = Color.Blue;
            #endregion
            #region search UI
            pnlUI.Controls.Add(grbUI_Search);
            grbUI_Search.Name = "grbUI_Search";
            grbUI_Search.Text = "Search";
            grbUI_Search.Controls.Add(rtxSearch);
            // KeyDown filters which keys may type into the box, and KeyUp starts a search on
            // Return.
            rtxSearch.KeyUp += rtxSearch_KeyUp;
            rtxSearch.KeyDown += rtxSearch_KeyDown;
            // Points panelKeyboard.rtxUI at the search box each time it gains focus.
            rtxSearch.GotFocus += RtxSearch_GotFocus;
            grbUI_Search.Controls.Add(vbarSearch);
            vbarSearch.ValueChanged += VbarSearch_ValueChanged;
            // Clicking a result button jumps vBar to that entry; the wheel pages through the
            // result list.
            grbUI_Search.Controls.Add(mbpSearchResults);
            mbpSearchResults.MouseClick += MbpSearchResults_MouseClick;
            mbpSearchResults.MouseWheel += MbpSearchResults_MouseWheel;
            mbpSearchResults.BackColor = Color.MistyRose;
            grbUI_Search.Controls.Add(chxSource);
            chxSource.Text = "Source";
            // This size is replaced once placeObjects_Search turns AutoSize on.
            chxSource.Size = new Size(70, 18);
            chxSource.BackColor = Color.White;
            chxSource.ForeColor = Color.Black;
            // Checked (Polish-table entries) is set before the handler is attached, so the initial
            // state does not trigger vScrBar_Load during construction.
            chxSource.Checked = true;
            chxSource.CheckedChanged += chxSource_CheckedChanged;
            // The wheel over this checkbox steps the view to the next entry of the chosen source,
            // and the cursor changes while the pointer is over it.
            chxSource.MouseWheel += chxSource_MouseWheel;
            chxSource.MouseEnter += chxSource_MouseEnter;
            chxSource.MouseLeave += chxSource_MouseLeave;
            #endregion
            #endregion
            #region misc
            this.Controls.Add(probar);
            probar.BringToFront();
            // The progress bar is static and starts hidden; showing or hiding it triggers
            // placeObjects.
            probar.Hide();
            probar.VisibleChanged += Probar_VisibleChanged;
            // The getter creates this 4000 ms ticket and stops it, and its tick handler has an
            // empty body.
            cEventTicket_CheckUserIsBeingRecorded.AutoRepeat = true;

            this.SizeChanged += GroupboxEditRecall_SizeChanged;
            this.VisibleChanged += GroupboxEditRecall_VisibleChanged;
            #endregion
        }
        /// <summary>
        /// Redraws the current entry so the leading and trailing text are added or removed.
        /// </summary>
        private void ChxShowLeadingAndTrailingText_Toggle_CheckedChanged(object sender, EventArgs e)
        {
            Display_Entry();
        }
        /// <summary>
        /// Has no body; replay reads chxReplay_Source.Checked on each tick instead.
        /// </summary>
        private void ChxReplay_Source_CheckedChanged(object sender, EventArgs e)
        {
        }
        private void VBar_ValueChanged(object sender, EventArgs e)
        {
            Display_Entry();
        }
        private void RtxSearch_GotFocus(object sender, EventArgs e)
        {
            panelKeyboard.rtxUI = rtxSearch;
        }
        private void chxSource_MouseLeave(object sender, EventArgs e)
        {
            formWordinator.eCursor = enuCursors.Idle;
        }
        private void chxSource_MouseEnter(object sender, EventArgs e)
        {
            formWordinator.eCursor = enuCursors.MouseWheel;
        }
        /// <summary>
        /// A positive delta (wheel away from the user) goes to the previous matching entry, and any
        /// other delta goes to the next one.
        /// </summary>
        private void chxSource_MouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta > 0) Scroll_Up(); else Scroll_Down();
        }
        /// <summary>
        /// Walks backward from Value-1 while the index is above 0, so index 0 is never tested and
        /// cannot be reached here. The walk stops at the first null entry or at the first entry
        /// whose source matches chxSource; if none is found vBar is left as it was. Example: Value
        /// 5 with Source checked, entry 4 is main text and entry 3 is Polish table, so Value
        /// becomes 3.
        /// </summary>
        public void Scroll_Up()
        {
            int intNewValue = vBar.Value - 1;
            while (intNewValue > 0)
            {
                var cEntry = classEditRecall_FileSystem.Entry_ByIndex(intNewValue);
                if (cEntry == null) return;

                // Equivalent to cEntry.IsPolishTableSourced == chxSource.Checked.
                if ((chxSource.Checked && cEntry.IsPolishTableSourced) || (!chxSource.Checked && !cEntry.IsPolishTableSourced))
                {
                    vBar.Value = intNewValue;
                    return;
                }

                intNewValue--;
            }
        }
        /// <summary>
        /// Walks forward up to Maximum-1 with the same source test, without wrapping; ScrollDown is
        /// the wrapping variant.
        /// </summary>
        public void Scroll_Down()
        {
            int intNewValue = vBar.Value + 1;
            while (intNewValue < vBar.Maximum)
            {
                var cEntry = classEditRecall_FileSystem.Entry_ByIndex(intNewValue);
                if (cEntry == null) return;

                if ((chxSource.Checked && cEntry.IsPolishTableSourced) || (!chxSource.Checked && !cEntry.IsPolishTableSourced))
                {
                    vBar.Value = intNewValue;
                    return;
                }

                intNewValue++;
            }
        }
        /// <summary>
        /// Rebuilds the result window from the newly chosen list starting at 0, draws it again,
        /// then moves the main view to the next entry of the chosen source.
        /// </summary>
        private void chxSource_CheckedChanged(object sender, EventArgs e)
        {
            vScrBar_Load();
            mbpDrawButtons();
            ScrollDown();
        }
        /// <summary>
        /// A positive delta moves the result window up one row, and any other delta moves it down,
        /// stopping while Value is below Maximum-1.
        /// </summary>
        private void MbpSearchResults_MouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta > 0)
            {
                if (vbarSearch.Value > 0) vbarSearch.Value--;
            }
            else
            {
                if (vbarSearch.Value < vbarSearch.Maximum - 1)
                {
                    vbarSearch.Value++;
                }
            }
        }
        private void MbpSearchResults_MouseClick(object sender, MouseEventArgs e)
        {
            // The selected button's Tag carries the entry index, and the btnSelected setter moves
            // vBar to it.
            btnSelected = mbpSearchResults.ButtonUnderMouse;
        }
        /// <summary>
        /// The setter only acts when the button reference changes, so clicking the same button
        /// twice does not move vBar again. The jump is skipped for a null button or for an index
        /// outside 0..vBar.Maximum-1.
        /// </summary>
        private classMultiButtonPic.classButton btnSelected
        {
            get { return _btnSelected; }
            set
            {
                if (_btnSelected != value)
                {
                    _btnSelected = value;
                    if (_btnSelected != null)
                    {
                        int intIndex = (int)_btnSelected.Tag;
                        if (intIndex >= 0 && intIndex < vBar.Maximum)
                            vBar.Value = intIndex;
                    }
                }
            }
        }
        private classMultiButtonPic.classButton _btnSelected = null;
        /// <summary>
        /// Redraws the six visible results from the new offset, then shows the first of them in the
        /// main view.
        /// </summary>
        private void VbarSearch_ValueChanged(object sender, EventArgs e)
        {
            mbpDrawButtons();
            if (lstEntriesVisible.Count > 0)
            {
                var c = lstEntriesVisible[0];
                if (c >= 0 && c < vBar.Maximum)
                    vBar.Value = c;
            }
            lblSearch_Write();
        }
        private void lblSearch_Write()
        {
            // Shows offset and scroll maximum, not the total count; with 20 viable results
            // vScrBar_Load sets Maximum to 14, so the title runs from "(0/14)" to "(14/14)".
            grbUI_Search.Text = "(" + vbarSearch.Value.ToString() + "/" + vbarSearch.Maximum.ToString() + ")";
            // Called whenever the results change, so the search controls are laid out again each
            // time.
            placeObjects_Search();
        }
        /// <summary>
        /// Text for one result button: the entry's display stamp, " - ", and its index, or "null"
        /// when no entry exists at that index.
        /// </summary>
        private string mbpDrawButtons_LineText(int intEditRecallIndex)
        {
            classEditRecall_Entry cEntry = classEditRecall_FileSystem.Entry_ByIndex(intEditRecallIndex);
            if (cEntry == null) return "null";
            var strRtn = $"{cEntry.DateTimeStamp_Display} - {intEditRecallIndex.ToString()}";
            return strRtn;
        }
        /// <summary>
        /// Entry indices shown as result buttons, in display order; element 0 is the top button.
        /// </summary>
        private List<int> lstEntriesVisible { get { return _lstEntriesVisible; } set { _lstEntriesVisible = value; } }
        private List<int> _lstEntriesVisible = new List<int>();
        /// <summary>
        /// Shows a window of up to NumResultsVisible results from the viable list, starting at
        /// vbarSearch.Value. Example: 9 viable results at offset 5 give intResults = 4, showing
        /// indices 5 to 8.
        /// </summary>
        private void mbpDrawButtons()
        {
            mbpSearchResults.ClearButtons();
            int intNewValue = vbarSearch.Value;
            int intResults = NumResultsVisible;

            // Trims the window so GetRange stays inside the list; at offset equal to the count it
            // becomes 0 and draws nothing.
            if (intNewValue + intResults >= lstSearchResults_Viable.Count) intResults = lstSearchResults_Viable.Count - intNewValue;

            lstEntriesVisible.Clear();

            // An offset past the end of the list gives a negative count, and the method returns
            // with the buttons already cleared.
            if (intResults < 0) return;

            lstEntriesVisible.AddRange(lstSearchResults_Viable.GetRange(intNewValue, intResults));

            // The height is always divided by six, so fewer results leave empty space below the
            // last button.
            Size szButton = new Size(mbpSearchResults.Width, mbpSearchResults.Height / NumResultsVisible);
            classMultiButtonPic.classButton btnToHighlight = null;
            for (int i = 0; i < lstEntriesVisible.Count; i++)
            {
                var btn = new classMultiButtonPic.classButton(ref mbpSearchResults)
                {
                    Size = szButton,
                    Location = new System.Drawing.Point(0, i * szButton.Height),
                    Forecolor_Idle = Color.Black,
                    Backcolor_Highlight = Color.Black,
                    Backcolor_Idle = Color.Yellow,
                    Forecolor_Highlight = Color.Yellow
                };
                // Only the top button is highlighted, and it becomes btnSelected, which moves the
                // main view to that entry.
                if (i == 0)
                {
                    btn.Highlight = i == 0;
                    btnToHighlight = btn;
                }
                btn.Text = mbpDrawButtons_LineText(lstEntriesVisible[i]);
                btn.Tag = lstEntriesVisible[i];
                mbpSearchResults.Button_Add(ref btn);
            }
            // Manual formation makes placeButtons keep the locations assigned in the loop.
            mbpSearchResults.Formation = classMultiButtonPic.enuButtonFormation.manual;
            mbpSearchResults.placeButtons();
            mbpSearchResults.Refresh();
            // New button objects are built on every redraw, so this differs from the previous
            // selection unless both are null, and it triggers the jump.
            btnSelected = btnToHighlight;
            lblSearch_Write();
        }
        /// <summary>
        /// Letters pass straight through. The listed editing and navigation keys also pass, and
        /// every other key has its character suppressed, so digits, punctuation and Return insert
        /// nothing; Return still reaches KeyUp.
        /// </summary>
        private void rtxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            char ch = (char)e.KeyValue;
            if (char.IsLetter(ch))
            {
                return;
            }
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
                case Keys.Control: return;
                default: e.SuppressKeyPress = true; break;
            }
        }
        /// <summary>
        /// Only Return does anything, starting a search with the box's trimmed text; every other
        /// key falls through unchanged.
        /// </summary>
        private void rtxSearch_KeyUp(object sender, KeyEventArgs e)
        {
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
                case Keys.Control: break;
                case Keys.Return: Search(); break;
                default: break;
            }
        }
        /// <summary>
        /// Replacing the list re-splits it into the Polish-table and main-text lists by each
        /// entry's source flag, keeping order and dropping indices with no entry. The two lists are
        /// cleared in place, so existing references to them stay valid. Nothing here redraws the
        /// buttons; vScrBar_Load rebuilds them from the new lists.
        /// </summary>
        public static List<int> lstSearchResults
        {
            get { return _lstSearchResults; }
            set
            {
                _lstSearchResults = value;
                lstSearchResults_Rtx.Clear();
                lstSearchResults_PolishTable.Clear();
                for (int i = 0; i < lstSearchResults.Count; i++)
                {
                    classEditRecall_Entry cEntry = classEditRecall_FileSystem.Entry_ByIndex(lstSearchResults[i]);
                    if (cEntry != null)
                    {
                        if (cEntry.IsPolishTableSourced) lstSearchResults_PolishTable.Add(lstSearchResults[i]);
                        else lstSearchResults_Rtx.Add(lstSearchResults[i]);
                    }

                }
            }
        }
        private static List<int> _lstSearchResults = new List<int>();
        public static List<int> lstSearchResults_PolishTable { get { return _lstSearchResults_PolishTable; } set { _lstSearchResults_PolishTable = value; } }
        private static List<int> _lstSearchResults_PolishTable = new List<int>();
        public static List<int> lstSearchResults_Rtx { get { return _lstSearchResults_Rtx; } set { _lstSearchResults_Rtx = value; } }
        private static List<int> _lstSearchResults_Rtx = new List<int>();
        /// <summary>
        /// Returns the list itself, not a copy: Polish-table results when Source is checked,
        /// otherwise main-text results.
        /// </summary>
        public List<int> lstSearchResults_Viable
        {
            get
            {
                if (chxSource.Checked) return lstSearchResults_PolishTable;
                else return lstSearchResults_Rtx;
            }
        }
        /// <summary>
        /// Sets the result scroll range so the last page ends at the final result, then returns to
        /// offset 0. Example: 20 viable results give Maximum 14 with a page of 6; fewer than 6
        /// results give Maximum 0.
        /// </summary>
        public void vScrBar_Load()
        {
            vbarSearch.Minimum = 0;
            vbarSearch.LargeChange = NumResultsVisible;
            vbarSearch.SmallChange = 1;

            int intMax = lstSearchResults_Viable.Count - NumResultsVisible;
            if (intMax < 0) intMax = 0;
            vbarSearch.Maximum = intMax;

            // if the value is already 0, then explicitly kick off the draw routine.  
            // changing it to zero will never change it
            if (vbarSearch.Value != 0) vbarSearch.Value = 0;
            else mbpDrawButtons();
        }
        /// <summary>
        /// The window size, the scroll page size and the button height divisor all come from this
        /// constant.
        /// </summary>
        private int NumResultsVisible { get { return 6; } }
        #endregion

        #region Search
        /// <summary>
        /// Searches with the trimmed text of rtxSearch; it runs when Return is released in the box.
        /// </summary>
        public void Search()
        {
            Search(rtxSearch.Text.Trim());
        }
        /// <summary>
        /// Only forwards the string to classBT_EditRecall.Search; nothing in this method fills
        /// lstSearchResults.
        /// </summary>
        public void Search(string strSearch)
        {
            classBT_EditRecall.Search(strSearch);
        }
        #endregion
        /// <summary>
        /// Carries and borrows between date fields when the wheel pushes a field past its limit.
        /// Going up at Maximum, the predecessor is raised by one if it can be, the same handler
        /// runs on the predecessor to carry further, and this field wraps to Minimum; going down
        /// mirrors this. Example: day 10, 23:59, wheel up on minute. The hour is at its limit so it
        /// is not raised; the carry passes to the day, which becomes 11; then the hour and minute
        /// wrap, giving day 11 at 00:00.
        /// </summary>
        private void nuSearch_MouseWheel(object sender, MouseEventArgs e)
        {
            try
            {
                var nud = (NumericUpDown)sender;
                var enuField = (enuDateTimeStampFields)nud.Tag;
                if (e.Delta > 0)
                {// increase
                    if (nud.Value >= nud.Maximum)
                    {
                        var intPos = lstNudSearchFields.IndexOf(nud);
                        // The field at position 0 (year) has no predecessor, so it neither carries
                        // nor wraps.
                        if (intPos > 0)
                        {
                            var nudBefore = lstNudSearchFields[intPos - 1];
                            if (nudBefore.Value < nudBefore.Maximum) nudBefore.Value += 1;
                            nuSearch_MouseWheel(nudBefore, e);
                            nud.Value = nud.Minimum;
                        }
                    }
                }
                else
                {// decrease
                    if (nud.Value <= nud.Minimum)
                    {
                        var intPos = lstNudSearchFields.IndexOf(nud);
                        if (intPos > 0)
                        {
                            var nudBefore = lstNudSearchFields[intPos - 1];
                            if (nudBefore.Value > nudBefore.Minimum) nudBefore.Value -= 1;
                            nuSearch_MouseWheel(nudBefore, e);
                            nud.Value = nud.Maximum;
                        }
                    }
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Fourteen digits: a four-digit year, then two-digit month, day, hour and minute, and a
        /// fixed "00" for seconds; a month of 3 becomes "03".
        /// </summary>
        private string SearchDateTimeStamp
        {
            get
            {
                return nudCounter_Year.Value.ToString("0000") + nudCounter_Month.Value.ToString("00") + nudCounter_Day.Value.ToString("00")
                             + nudCounter_Hour.Value.ToString("00") + nudCounter_Minute.Value.ToString("00") + "00";
            }
        }
        /// <summary>
        /// After any date field change, looks up the entry index for the built stamp and shows it
        /// when it lies between vBar.Minimum and Maximum-1. The single-permit semaphore lets only
        /// one lookup run at a time.
        /// </summary>
        private void nudCounter_ValueChanged(object sender, EventArgs e)
        {
            semNudSearch.WaitOne();
            try
            {
                var nud = (NumericUpDown)sender;
                var enuField = (enuDateTimeStampFields)nudCounter_Year.Tag;
                int intEntryIndex = classEditRecall_FileSystem.EntryIndex_ByDateTime(SearchDateTimeStamp);
                if (intEntryIndex >= vBar.Minimum && intEntryIndex < vBar.Maximum)
                {
                    vBar.Value = intEntryIndex;
                }
            }
            catch (Exception) { }
            // Released after the catch, so the permit comes back even when the lookup throws.
            semNudSearch.Release();
        }
        /// <summary>
        /// The list order matters; see the carry chain in nuSearch_MouseWheel.
        /// </summary>
        private List<NumericUpDown> lstNudSearchFields = new List<NumericUpDown>();
        private System.Threading.Semaphore semNudSearch = new System.Threading.Semaphore(1, 1);
        public int Delay { get { return _intDelay; } set { _intDelay = value; } }
        /// <summary>
        /// Milliseconds between replay ticks, read when the replay ticket is first created and on
        /// every Toggle click.
        /// </summary>
        private int _intDelay = 100;
        #region event tickets
        /// <summary>
        /// Created on first access with the current Delay and stopped at once;
        /// BtnReplay_Toggle_Click flips its AutoRepeat and loadNote stops it again.
        /// </summary>
        public classEventController.classEventTicket cEventTicket_ScrollReplay
        {
            get
            {
                if (_cEventTicket_ScrollReplay == null)
                {
                    var cEC = formWordinator.cEventController;
                    _cEventTicket_ScrollReplay = cEC.Ticket("grbEditRecall_Replay", Delay, tmrReplay_Tick);
                    _cEventTicket_ScrollReplay.quit();
                }
                return _cEventTicket_ScrollReplay;
            }
        }
        private classEventController.classEventTicket _cEventTicket_ScrollReplay = null;
        public static classEventController.classEventTicket cEventTicket_CheckUserIsBeingRecorded
        {
            get
            {
                if (_cEventTicket_CheckUserIsBeingRecorded == null)
                {
                    var cEC = formWordinator.cEventController;
                    _cEventTicket_CheckUserIsBeingRecorded = cEC.Ticket("grbEditRecall_CheckUserIsBeingRecorded", 4000, tmrCheckUserIsBeingRecorded_Tick);
                    _cEventTicket_CheckUserIsBeingRecorded.quit();
                }
                return _cEventTicket_CheckUserIsBeingRecorded;
            }
        }
        private static classEventController.classEventTicket _cEventTicket_CheckUserIsBeingRecorded = null;
        private static void tmrCheckUserIsBeingRecorded_Tick(object sender, EventArgs e)
        {
        }
        #endregion
        #region page 1
        /// <summary>
        /// One replay step: Replay Source checked advances the search-result window, otherwise the
        /// main list advances between Start and End.
        /// </summary>
        private void tmrReplay_Tick(object sender, EventArgs e)
        {
            if (chxReplay_Source.Checked) tmrReplay_Tick_SearchResults(sender, e); else tmrReplay_Tick_MainList(sender, e);
        }
        /// <summary>
        /// Returns true only for a non-null entry whose source differs from chxSource, and false
        /// for null or a matching entry; the main-list replay loops while it is true, skipping
        /// those entries.
        /// </summary>
        private bool tmrReplay_Tick_MainList_TestValid(ref classEditRecall_Entry cEntry)
        {
            if (cEntry == null) return false;
            if (!cEntry.IsPolishTableSourced && chxSource.Checked) return true;
            if (cEntry.IsPolishTableSourced && !chxSource.Checked) return true;
            return false;
        }
        /// <summary>
        /// Advances one step, wrapping to Start once past End, then skips forward over entries
        /// rejected by the test. The result is written only if it fits nudCounter's range, and that
        /// write moves vBar through NudCounter_ValueChanged. Example: Start 2, End 5, counter 5
        /// gives 6, which wraps to 2; if entry 2 is skipped and entry 3 is not, the counter becomes
        /// 3.
        /// </summary>
        private void tmrReplay_Tick_MainList(object sender, EventArgs e)
        {
            decimal dInc = nudCounter.Value + 1;
            if (dInc > nudEnd.Value) dInc = (int)nudStart.Value;
            classEditRecall_Entry cEntry = classEditRecall_FileSystem.Entry_ByIndex((int)dInc);
            while (tmrReplay_Tick_MainList_TestValid(ref cEntry)) cEntry = classEditRecall_FileSystem.Entry_ByIndex((int)++dInc);
            if (dInc >= nudCounter.Minimum && dInc <= nudCounter.Maximum) nudCounter.Value = dInc;
        }
        /// <summary>
        /// Advances the result window by one and wraps from Maximum back to Minimum; the window's
        /// ValueChanged redraws and shows the new first result.
        /// </summary>
        private void tmrReplay_Tick_SearchResults(object sender, EventArgs e)
        {
            int intCounter = vbarSearch.Value + 1;
            if (intCounter > vbarSearch.Maximum) intCounter = vbarSearch.Minimum;

            vbarSearch.Value = intCounter;
        }
        /// <summary>
        /// Moves to the next entry whose source matches chxSource, wrapping to 0 past the last
        /// index. The walk stops on a null entry or on coming back to the current Value. Example:
        /// Maximum 10, Value 9 starts the walk at 0.
        /// </summary>
        public void ScrollDown()
        {
            int intNewValue = vBar.Value + 1;
            if (intNewValue >= vBar.Maximum) intNewValue = 0;
            classEditRecall_Entry cEntry = classEditRecall_FileSystem.Entry_ByIndex(intNewValue);
            while (cEntry != null && intNewValue != vBar.Value && cEntry.IsPolishTableSourced != chxSource.Checked)
                cEntry = classEditRecall_FileSystem.Entry_ByIndex(++intNewValue);
            // A walk that ended at Maximum or beyond leaves the view unchanged.
            if (intNewValue >= vBar.Minimum && intNewValue < vBar.Maximum)
                vBar.Value = intNewValue;
        }
        /// <summary>
        /// Moves to the previous entry whose source matches chxSource, wrapping from 0 to Maximum-1
        /// both at the start and inside the walk; it stops on a null entry or on returning to the
        /// current Value.
        /// </summary>
        public void ScrollUp()
        {
            int intNewValue = vBar.Value - 1;
            if (intNewValue < 0) intNewValue = vBar.Maximum - 1;
            classEditRecall_Entry cEntry = classEditRecall_FileSystem.Entry_ByIndex(intNewValue);
            while (cEntry != null && intNewValue != vBar.Value && cEntry.IsPolishTableSourced != chxSource.Checked)
            {
                intNewValue--;
                if (intNewValue < 0) intNewValue = vBar.Maximum - 1;
                cEntry = classEditRecall_FileSystem.Entry_ByIndex(intNewValue);
            }
            if (intNewValue >= vBar.Minimum && intNewValue <= vBar.Maximum)
                vBar.Value = intNewValue;
        }
        /// <summary>
        /// Scroll bar for the main view whose wheel handling goes to the source-filtered, wrapping
        /// ScrollUp and ScrollDown of the current instance.
        /// </summary>
        public class VScrollBar_Mine : VScrollBar
        {
            protected override void OnMouseWheel(MouseEventArgs e)
            {
                // The base method is not called, so the bar's own wheel scrolling does not run and
                // the MouseWheel event is not raised.
                if (e.Delta > 0) groupboxEditRecall.instance.ScrollUp(); else groupboxEditRecall.instance.ScrollDown();
                // Marks the wheel event handled so it is not processed further up the control
                // chain.
                if (e is HandledMouseEventArgs h) h.Handled = true;
            }
        }
        #endregion

        #region page 1
        private classTabPageManager.ck_TabPage tb { get { return classTabPageManager.ck_TabPage.tbPg_EditRecall; } }
        /// <summary>
        /// Stored in classEditRecall_FileSystem, so setting it here changes the note used by every
        /// entry lookup.
        /// </summary>
        public static classNotesInfo cNoteLoaded
        {
            get { return classEditRecall_FileSystem.cNoteLoaded; }
            set { classEditRecall_FileSystem.cNoteLoaded = value; }
        }
        private GroupBox grbUI_Capture = new GroupBox();
        private GroupBox grbUI_Replay = new GroupBox();
        private GroupBox grbUI_Search = new GroupBox();
        private Panel pnlUI = new Panel();
        private CheckBox chxToggle = new CheckBox();
        private CheckBox chxShowLeadingAndTrailingText_Toggle = new CheckBox();
        private classLabelButton btnSnapShot = new classLabelButton();
        private Label lblStart = new Label();
        private Label lblEnd = new Label();
        private NumericUpDown nudStart = new NumericUpDown();
        private NumericUpDown nudEnd = new NumericUpDown();
        private NumericUpDown nudCounter = new NumericUpDown();
        private MyNumericUpDown nudCounter_Year = new MyNumericUpDown();
        private MyNumericUpDown nudCounter_Month = new MyNumericUpDown();
        private MyNumericUpDown nudCounter_Day = new MyNumericUpDown();
        private MyNumericUpDown nudCounter_Hour = new MyNumericUpDown();
        private MyNumericUpDown nudCounter_Minute = new MyNumericUpDown();
        private CheckBox chxReplay_Source = new CheckBox();
        private classLabelButton btnReplay_Toggle = new classLabelButton();
        private classLabelButton btnReplay_Reset = new classLabelButton();
        private classLabelButton btn_Recall = new classLabelButton();
        private CheckBox chxSource = new CheckBox();
        private RichTextBox rtxSearch = new RichTextBox();
        private classMultiButtonPic mbpSearchResults = new classMultiButtonPic();
        private VScrollBar vbarSearch = new VScrollBar();
        /// <summary>
        /// Written by the constructor and read through instance.
        /// </summary>
        public static groupboxEditRecall _instance = null;
        private classEventController.classEventTicket cEventTicket_SearchHighlightsRefresh = null;
        /// <summary>
        /// Static, so one panel holds the display text boxes for every instance.
        /// </summary>
        private static Panel pnlRtx = new Panel();
        private VScrollBar_Mine vBar = new VScrollBar_Mine();
        private static string _strEditRecall_BinTree_Worker_Update = "";
        private static RichTextBox[] _arrRtx = null;
        /// <summary>
        /// Index, 0 or 1, of the text box currently in front.
        /// </summary>
        private static int intRtx_Current = 0;
        /// <summary>
        /// Status text for the search-engine build. The setter refreshes the title and restarts the
        /// erase ticket, whose tick clears the text through this same setter, which restarts the
        /// ticket again.
        /// </summary>
        public static string EditRecall_BinTree_Worker_Update
        {
            get { return _strEditRecall_BinTree_Worker_Update; }
            set
            {
                _strEditRecall_BinTree_Worker_Update = value;

                if (instance != null)
                    instance.TextRefresh();

                cEventTicket_BinTreeWorker_Erase.Reschedule();
            }
        }
        public static ProgressBar probar = new ProgressBar();
        private static classEventController.classEventTicket cEventTicket_BinTreeWorker_Erase = null;
        /// <summary>
        /// The InitData_* values apply once: InitData_Toggle sets the record checkbox on first
        /// visibility, and InitData_ZoomFactor sets the zoom of the first displayed entry, after
        /// which InitData_Used is true and later entries copy the zoom of the box in front.
        /// </summary>
        public static long InitData_Delay = 3000;
        public static bool InitData_Toggle = true;
        public static float InitData_ZoomFactor = 1f;
        public static bool InitData_Used = false;
        /// <summary>
        /// Pixel gap used by the layout methods.
        /// </summary>
        private int intPlaceObjectsGap = 4;
        /// <summary>
        /// On first access, creates two RichTextBoxes docked to fill pnlRtx, so they overlap and
        /// only the front one shows; one is filled while the other is displayed.
        /// </summary>
        private static RichTextBox[] arrRtx
        {
            get
            {
                if (_arrRtx == null)
                {
                    _arrRtx = new RichTextBox[2];
                    for (int i = 0; i < _arrRtx.Length; i++)
                    {
                        var rtx = new RichTextBox()
                        {
                            Dock = DockStyle.Fill
                        };
                        pnlRtx.Controls.Add(rtx);
                        _arrRtx[i] = rtx;
                    }
                }
                return _arrRtx;
            }
        }
        /// <summary>
        /// rtx is the box in front and rtxNext is the hidden one Display_Entry fills; the modulo
        /// keeps the index at 0 or 1.
        /// </summary>
        public static RichTextBox rtx { get { return arrRtx[intRtx_Current]; } }
        public static RichTextBox rtxNext { get { return arrRtx[(intRtx_Current + 1) % 2]; } }
        /// <summary>
        /// Flips which box is current and brings it forward, so the box just shown becomes rtxNext
        /// and is cleared on the next display.
        /// </summary>
        private static void rtxCycle()
        {
            intRtx_Current = (intRtx_Current + 1) % 2;
            rtx.BringToFront();
        }

        /// <summary>
        /// Circles whole-word, case-insensitive matches of the search text on the visible part of
        /// rtx. The scan starts at the character under the top-left corner and stops at the one
        /// under the bottom-right corner. Graphics from CreateGraphics are not kept by the control,
        /// so a repaint removes the circles, and Display_Entry reschedules this tick after each
        /// entry change.
        /// </summary>
        private static void tmrSearchHighlightRefresh_Tick(object sender, EventArgs e)
        {
            string strSearch = instance.rtxSearch.Text.Trim().ToUpper();

            int intCharIndex_Top = rtx.GetCharIndexFromPosition(new Point(0, 0));
            int intCharIndex_Bottom = rtx.GetCharIndexFromPosition(new Point(rtx.Width, rtx.Height));

            if (strSearch.Length > 0)
            {
                var intIndex = intCharIndex_Top;
                if (intIndex < 0) intIndex = 0;
                var intStart = rtx.Text.ToUpper().IndexOf(strSearch, intIndex);

                while (intStart >= 0 && intStart < intCharIndex_Bottom)
                {
                    int x, y;
                    x = intStart;
                    y = x + strSearch.Length;

                    // Out-of-range neighbours count as a space, so matches at the very start or
                    // end of the text can still pass the whole-word test.
                    char chLeft = x > 0 ? rtx.Text[x - 1] : ' ';
                    int intRight = x + strSearch.Length;
                    char chRight = (intRight < rtx.Text.Length && intRight >= 0) ? rtx.Text[intRight] : ' ';

                    Pen pn = new Pen(Color.Blue, 1f);
                    int intVertDelta = 30;
                    // Matches starting within the last 25 characters of the text are never
                    // circled.
                    if (x + 25 < rtx.Text.Length)
                    {
                        if (!char.IsLetter(chLeft))
                        {
                            if (!char.IsLetter(chRight))
                            {
                                bool bolNewLine = true;
                                while (bolNewLine)
                                {
                                    Point ptTopLeft = rtx.GetPositionFromCharIndex(x);
                                    Point ptBottomRight = rtx.GetPositionFromCharIndex(y);

                                    Point ptEnd = ptBottomRight;
                                    int intNext = y + 1;

                                    // When start and end share a row, an ellipse is drawn 3 px
                                    // outside the match, with a fixed height of 33 px from the top
                                    // offset. Example: a match from x 100 to 160 at y 40 gives an
                                    // ellipse at (97, 37), 66 wide.
                                    if (ptTopLeft.Y == ptBottomRight.Y)
                                    {
                                        while (intNext < rtx.Text.Length - 1 && ptEnd.Y == ptBottomRight.Y)
                                            ptEnd = rtx.GetPositionFromCharIndex(intNext++);
                                        using (Graphics graphics = rtx.CreateGraphics())
                                        {
                                            int intOffset = 3;
                                            Point ptPos = new Point(ptTopLeft.X - intOffset, ptTopLeft.Y - intOffset);
                                            Point ptShape = new Point(ptBottomRight.X + intOffset, ptPos.Y + intVertDelta + intOffset);
                                            graphics.DrawEllipse(pn, ptPos.X, ptPos.Y, ptShape.X - ptPos.X, ptShape.Y - ptPos.Y);
                                        }
                                        break;
                                    }
                                    else
                                    {
                                        // A match that wraps across rows moves its start forward,
                                        // normally by one character, until start and end fall on
                                        // one row, so only the part on the last row is circled.
                                        intNext = x;
                                        Point pt = rtx.GetPositionFromCharIndex(intNext);
                                        x = rtx.GetCharIndexFromPosition(pt) + 1;
                                        ptTopLeft = rtx.GetPositionFromCharIndex(x);
                                        bolNewLine = true;
                                    }
                                }
                            }
                        }
                    }
                    // Continues from one character past the last match, so overlapping matches are
                    // also checked.
                    intStart = rtx.Text.ToUpper().IndexOf(strSearch, intStart + 1);
                }
            }
        }
        #endregion
        #endregion

        #region event consumers
        private void tmrBinTreeWorkerErase_Tick(object sender, EventArgs e)
        {
            EditRecall_BinTree_Worker_Update = "";
        }
        private void nudDelay_ValueChanged(object sender, EventArgs e)
        {
            long lngDelay = Delay;                      // changing delay changes the parameter passed to the timer
            cEventTicket_ScrollReplay.Milliseconds_ConditionTestDelay = lngDelay;
        }
        /// <summary>
        /// Forwards the double-click to the up-down control held in the label's Tag; any cast
        /// failure is swallowed.
        /// </summary>
        private void Lbl_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                Label lbl = (Label)sender;
                NumericUpDown nudWidget = (NumericUpDown)lbl.Tag;
                nud_DoubleClick(nudWidget, new EventArgs());
            }
            catch (Exception) { }
        }
        private void ChxToggle_SizeChanged(object sender, EventArgs e)
        {
            placeObjects();
        }
        private void BtnSnapShot_Click(object sender, EventArgs e)
        {
            classEditRecall_Capture.CaptureImage();
        }
        /// <summary>
        /// Copies the current vBar index into the control, clamped to its range. Example: range
        /// 0..40 with vBar at 57 sets 40. On nudCounter this write moves vBar back through
        /// NudCounter_ValueChanged.
        /// </summary>
        private void nud_DoubleClick(object sender, EventArgs e)
        {
            NumericUpDown nud = (NumericUpDown)sender;
            decimal dMin = nud.Minimum;
            decimal dMax = nud.Maximum;
            decimal intValue = vBar.Value;
            if (intValue < dMin) intValue = dMin;
            if (intValue > dMax) intValue = dMax;
            nud.Value = intValue;
        }
        private void Probar_VisibleChanged(object sender, EventArgs e)
        {
            placeObjects();
        }
        /// <summary>
        /// Flips the replay ticket's AutoRepeat, reapplies the current Delay and refreshes the
        /// title.
        /// </summary>
        private void BtnReplay_Toggle_Click(object sender, EventArgs e)
        {
            cEventTicket_ScrollReplay.AutoRepeat = !cEventTicket_ScrollReplay.AutoRepeat;
            cEventTicket_ScrollReplay.Milliseconds_ConditionTestDelay = Delay;
            TextRefresh();
        }
        /// <summary>
        /// Sets the counter back to Start, which moves vBar there.
        /// </summary>
        private void BtnReplay_Reset_Click(object sender, EventArgs e)
        {
            nudCounter.Value = nudStart.Value;
        }
        private void btn_Recall_Click(object sender, EventArgs e)
        {
            Recall();
        }
        private static panelEditor pnlPolishTableEditor { get { return groupboxPolishTable.pnlEditor; } }
        /// <summary>
        /// Replaces a clause in an editor with the body of the loaded entry. If the Polish table
        /// keeps focus, its editor and Verse clause are used; otherwise the focused editor and its
        /// Sentence clause. The grammar must be valid, and the clause must have Start &gt;= 0, End
        /// &gt; Start and End + 1 below the text length.
        /// </summary>
        public void Recall()
        {
            panelEditor._RichTextBox rtx = null;
            classGrammar_Wrapper.classGrammarClause cClause = null;
            panelEditor cEd = null;
            if (groupboxPolishTable.PolishTable_RetainsFocus)
            {
                cEd = pnlPolishTableEditor;
                rtx = pnlPolishTableEditor.rtx;
                cClause = pnlPolishTableEditor.cGrammar.cClauseByType(enuClause_Types.Verse);
            }
            else
            {
                cEd = pnlFocused;
                rtx = pnlFocused.rtx;
                cClause = pnlFocused.cGrammar.cClauseByType(enuClause_Types.Sentence);
            }
            if (cEd != null)
            {
                if (cEd.cGrammar.Valid)
                {
                    if (cClause != null)
                    {
                        if ((cClause.Start >= 0 && cClause.End > cClause.Start) && cClause.End < rtx.Text.Length)
                        {
                            int intStart = cClause.Start;
                            int intLength = cClause.End - cClause.Start + 1;
                            if (intLength > 0)
                                if ((intStart + intLength) < rtx.Text.Length)
                                {
                                    if (cEntryLoaded != null)
                                    {
                                        // A temporary box parses the entry's RTF so the body can
                                        // be cut off at the first "\n-", or at the end of the text
                                        // when no marker is present.
                                        using (var rtxClause = new RichTextBox())
                                        {
                                            rtxClause.Rtf = cEntryLoaded.Rtf;
                                            string strTopDownMark = "\n-";
                                            int intTopDown = rtxClause.Text.IndexOf(strTopDownMark);
                                            if (intTopDown < 0) intTopDown = rtxClause.Text.Length;
                                            rtxClause.Select(0, intTopDown);

                                            // Selects End - Start characters, so the character at
                                            // End stays in place while the rest of the clause is
                                            // replaced by the body's RTF.
                                            rtx.Select(cClause.Start, cClause.End - cClause.Start);
                                            rtx.SelectedRtf = rtxClause.SelectedRtf;
                                        }

                                        if (rtx.Text.Length > 0)
                                        {
                                            // Moves the caret to the first letter and resets the
                                            // grammar from there. The project-recall editor is
                                            // focused first if visible, then the target editor, so
                                            // the target ends with focus.
                                            int intpos = 0;
                                            char ch = rtx.Text[intpos];
                                            while (intpos < rtx.Text.Length && !char.IsLetter(ch)) ch = rtx.Text[++intpos];
                                            rtx.Select(intpos, 0);
                                            cEd.cGrammar.Reset(intpos);

                                            if (panelEditor.pnlEd_ProjectRecall != null && panelEditor.pnlEd_ProjectRecall.Visible)
                                            {
                                                panelEditor.pnlEd_ProjectRecall.rtx.Focus();
                                            }
                                            rtx.Focus();
                                        }
                                    }
                                }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Shows the counter's entry when it lies within vBar's range, ends included.
        /// </summary>
        private void NudCounter_ValueChanged(object sender, EventArgs e)
        {
            if (nudCounter.Value >= vBar.Minimum && nudCounter.Value <= vBar.Maximum)
            {
                vBar.Value = (int)nudCounter.Value;
            }
        }
        private void NudEnd_ValueChanged(object sender, EventArgs e)
        {
            placeObjects();
        }
        private void NudStart_ValueChanged(object sender, EventArgs e)
        {
            placeObjects();
        }
        /// <summary>
        /// Runs once, on the first visibility change (shown or hidden), to apply InitData_Toggle;
        /// later changes return at once.
        /// </summary>
        private void GroupboxEditRecall_VisibleChanged(object sender, EventArgs e)
        {
            if (!bolFirstAppearance) return;
            Init_SetToggle();
            bolFirstAppearance = false;
        }
        /// <summary>
        /// Setting Checked runs ChxToggle_CheckedChanged only when the value changes, so the label
        /// is refreshed here as well.
        /// </summary>
        public void Init_SetToggle()
        {
            chxToggle.Checked = InitData_Toggle;
            grbUI_CaptureBackColor_Set();
        }
        /// <summary>
        /// Reloads the current note, which already goes to the last entry, and then sets the view
        /// to the last index again when there are entries.
        /// </summary>
        public void ShowLastImage()
        {
            classNotesInfo cNote = cNoteLoaded;
            loadNote(ref cNote);
            if (vBar.Maximum > 0) vBar.Value = vBar.Maximum - 1;
        }
        /// <summary>
        /// With no note loaded all three ranges collapse to 0..0; otherwise the maximum is the
        /// entry count.
        /// </summary>
        public void ReplayNuds_ResetMaxMin()
        {
            nudStart.Minimum = nudEnd.Minimum = nudCounter.Minimum = 0;
            nudStart.Maximum = nudEnd.Maximum = nudCounter.Maximum = (cNoteLoaded != null) ? classEditRecall_FileSystem.NumEntries : 0;
        }
        /// <summary>
        /// The title reads "Title:(value / max)", plus the build status when there is any; with no
        /// note loaded the title is left unchanged.
        /// </summary>
        public void TextRefresh()
        {
            if (cNoteLoaded != null)
            {
                this.Text =
                    cNoteLoaded.Title
                    + ":(" + vBar.Value.ToString() + " / " + vBar.Maximum.ToString() + ")"
                    + (EditRecall_BinTree_Worker_Update.Length > 0 ? " building search engine : " + EditRecall_BinTree_Worker_Update : "");
            }
        }
        /// <summary>
        /// The entry last fetched by Display_Entry, null when the index had none; Recall takes its
        /// RTF from here.
        /// </summary>
        public static classEditRecall_Entry cEntryLoaded { get { return _cEntryLoaded; } set { _cEntryLoaded = value; } }
        private static classEditRecall_Entry _cEntryLoaded = null;
        /// <summary>
        /// Renders the entry at vBar.Value into the hidden box and swaps it to the front. The box
        /// gets a blank italic line, a header with title, stamp and source ending in "\r\n-", then
        /// optionally the leading text, then the entry's RTF. With Show Text checked, everything
        /// from the first "\n-" after the body start is removed before the trailing text is
        /// appended. The title and highlight ticket are refreshed even when no entry exists.
        /// </summary>
        public void Display_Entry()
        {
            cEntryLoaded = classEditRecall_FileSystem.Entry_ByIndex(vBar.Value);

            if (cEntryLoaded != null)
            {
                float flZoomFactor = InitData_Used ? rtx.ZoomFactor : InitData_ZoomFactor;
                InitData_Used = true;
                rtxNext.Clear();
                rtxNext.SelectAll();
                rtxNext.SelectionFont = new Font("calibri", 8, FontStyle.Italic);
                rtxNext.SelectedText = "\r\n";
                string strDateStamp = cEntryLoaded.DateTimeStamp_Display;
                rtxNext.SelectedText = "\r\n " + classEditRecall_FileSystem.cNoteLoaded.Title + " :" + strDateStamp + " (" + (cEntryLoaded.IsPolishTableSourced ? "PolishTable" : "Main Text") + ")\r\n-";
                if (chxShowLeadingAndTrailingText_Toggle.Checked)
                {
                    rtxNext.Select(rtxNext.Text.Length, 0);                                 // ^
                    rtxNext.SelectedText = cEntryLoaded.Text_Leading;                   //  \
                }                                                                           //  |  write body of text
                rtxNext.Select(rtxNext.Text.Length, 0);                                     //  v
                int intStartOfRtx = rtxNext.Text.Length;                                    //  |
                rtxNext.SelectedRtf = cEntryLoaded.Rtf;
                if (chxShowLeadingAndTrailingText_Toggle.Checked)
                {
                    int intNoLongerNecessary = rtxNext.Text.IndexOf("\n-", intStartOfRtx);
                    if (intNoLongerNecessary > 0)
                    {
                        rtxNext.Select(intNoLongerNecessary, rtxNext.Text.Length - intNoLongerNecessary);
                        rtxNext.SelectedText = "";
                    }
                    rtxNext.Select(rtxNext.Text.Length, 0);                                     // ^
                    rtxNext.SelectedText = cEntryLoaded.Text_Trailing;                  //  \
                }                                                                           //  |
                rtxNext.Select(0, 0);                                                       //  + add trailing test only if requested
                rtxNext.ScrollToCaret();                                                    //  V

                DateTime dtBegin = DateTime.Now;
                // Repeats the zoom assignment until it reads back as set or 20 ms have passed,
                // then swaps.
                while (rtxNext.ZoomFactor != flZoomFactor)
                {
                    rtxNext.ZoomFactor = flZoomFactor;
                    if (DateTime.Now.Subtract(dtBegin).TotalMilliseconds > 20) break;
                }

                rtxCycle();
            }
            TextRefresh();
            cEventTicket_SearchHighlightsRefresh.Reschedule();
        }
        private bool bolFirstAppearance = true;
        /// <summary>
        /// Makes the given note current, stops replay, and sizes vBar to the entry count. Setting
        /// Value to the last index shows it through ValueChanged; when no change would fire (no
        /// entries, or already at the last index), Display_Entry is called directly. Example: 12
        /// entries make Maximum 12 and Value 11.
        /// </summary>
        public void loadNote(ref classNotesInfo cNoteNew)
        {
            if (cNoteNew != cNoteLoaded) cNoteLoaded = cNoteNew;
            if (cNoteLoaded != null)
            {
                cEventTicket_ScrollReplay.quit();
                vBar.Maximum = classEditRecall_FileSystem.NumEntries;
                if (vBar.Maximum > 0 && vBar.Value != vBar.Maximum - 1)
                    vBar.Value = vBar.Maximum - 1;
                else
                    Display_Entry();

                ReplayNuds_ResetMaxMin();
            }
            grbUI_CaptureBackColor_Set();
        }
        #region placeObjects
        /// <summary>
        /// The Source checkbox sits at the right edge, offset by the record checkbox's width. The
        /// search box fills from the gap to that checkbox, 18 px tall, with the result scroll bar
        /// and buttons below it. The two replay checkboxes are placed under the Reset button, which
        /// placeObjects_Replay has already positioned.
        /// </summary>
        private void placeObjects_Search()
        {
            chxSource.AutoSize = true;
            chxSource.Location = new Point(grbUI_Search.Width - chxToggle.Width, intPlaceObjectsGap + 15);
            chxSource.BackColor = chxSource.Parent.BackColor;
            chxSource.ForeColor = chxSource.Parent.ForeColor;

            rtxSearch.Location = new Point(intPlaceObjectsGap, intPlaceObjectsGap + 15);
            rtxSearch.Size = new Size(chxSource.Left - rtxSearch.Left, 18);
            rtxSearch.BackColor = Color.White;

            vbarSearch.Location = new Point(grbUI_Search.Width - vbarSearch.Width, rtxSearch.Bottom);

            mbpSearchResults.Location = new Point(intPlaceObjectsGap, rtxSearch.Bottom);
            if (vbarSearch.Left > 0)
            {
                mbpSearchResults.Size = new Size(vbarSearch.Left - mbpSearchResults.Left, vbarSearch.Height);
            }
            vbarSearch.SendToBack();
            chxReplay_Source.Location = new Point(btnReplay_Reset.Left, btnReplay_Reset.Bottom);
            chxShowLeadingAndTrailingText_Toggle.Location = new Point(chxReplay_Source.Left, chxReplay_Source.Bottom);
        }
        /// <summary>
        /// Year, month and day form the top row. Hour and minute sit in a second row whose right
        /// edge is the day's right edge. Counter, Start and End stack below, right-aligned to the
        /// minute field, with their labels to the left and brought to the front.
        /// </summary>
        private void placeObjects_Replay()
        {
            nudCounter.Width = nudStart.Width = nudEnd.Width = 50;
            nudCounter_Year.Width = 55;
            nudCounter_Month.Width = nudCounter_Day.Width = nudCounter_Hour.Width = nudCounter_Minute.Width = 35;

            nudCounter_Year.Location = new Point(10, intPlaceObjectsGap + 15);
            nudCounter_Month.Location = new Point(nudCounter_Year.Right, nudCounter_Year.Top);
            nudCounter_Day.Location = new Point(nudCounter_Month.Right, nudCounter_Month.Top);

            nudCounter_Minute.Location = new Point(nudCounter_Day.Right - nudCounter_Minute.Width, nudCounter_Day.Bottom);
            nudCounter_Hour.Location = new Point(nudCounter_Minute.Left - nudCounter_Hour.Width, nudCounter_Minute.Top);

            btnReplay_Toggle.Location = new Point(intPlaceObjectsGap, nudCounter_Year.Bottom);
            btnReplay_Reset.Location = new Point(btnReplay_Toggle.Left, btnReplay_Toggle.Bottom);

            nudCounter.Location = new Point(nudCounter_Minute.Right - nudCounter.Width, nudCounter_Minute.Bottom);
            nudStart.Location = new Point(nudCounter_Minute.Right - nudStart.Width, nudCounter.Bottom);
            lblStart.Location = new Point(nudStart.Left - lblStart.Width, nudStart.Top);
            lblStart.BringToFront();
            nudEnd.Location = new Point(nudCounter_Minute.Right - nudEnd.Width, nudStart.Bottom);
            lblEnd.Location = new Point(nudEnd.Left - lblEnd.Width, nudEnd.Top);
            lblEnd.BringToFront();

        }

        private void placeObjects_Capture()
        {
            chxToggle.Location = new Point(4, 15);
            btnSnapShot.Location = new Point(chxToggle.Left, chxToggle.Bottom);
            btn_Recall.Location = new Point(btnSnapShot.Left, btnSnapShot.Bottom);
        }
        /// <summary>
        /// Capture and Replay are laid out first because their contents set the group sizes. Search
        /// takes the remaining width, and the groups run Capture, Search, Replay from left to
        /// right. Example: width 800, capture 80 and replay 150 give search 570 wide at x 80 and
        /// replay at x 650. Below pnlUI, vBar runs down the right edge and pnlRtx fills the rest.
        /// </summary>
        public void placeObjects()
        {
            pnlUI.Location = new Point(0, 15);

            placeObjects_Capture();

            placeObjects_Replay();

            int intOffset = 4;

            grbUI_Replay.Size = new Size(nudCounter_Minute.Right + intOffset, nudEnd.Bottom + intOffset);
            grbUI_Capture.Size = new Size(chxToggle.Width + intOffset, grbUI_Replay.Height);
            grbUI_Search.Size = new Size(this.Width - grbUI_Capture.Width - grbUI_Replay.Width, grbUI_Capture.Height);
            grbUI_Capture.Location = new Point(0, 0);
            grbUI_Search.Location = new Point(grbUI_Capture.Right, grbUI_Capture.Top);
            grbUI_Replay.Location = new Point(grbUI_Search.Right, grbUI_Capture.Top);

            placeObjects_Search();

            pnlUI.Size = new Size(this.Width, grbUI_Search.Bottom);
            probar.Location = new Point((this.Width - probar.Width) / 2, (this.Height - probar.Height) / 2);
            vBar.Location = new Point(this.Width - vBar.Width, pnlUI.Bottom);
            vBar.Height = this.Height - vBar.Top;
            pnlRtx.Location = new Point(0, vBar.Top);
            pnlRtx.Size = new Size(vBar.Left - pnlRtx.Left, vBar.Height);
            pnlRtx.SendToBack();
            probar.BringToFront();
        }
        #endregion
        /// <summary>
        /// Sets chxToggle's text: "Recording" when capture is on and the loaded note is in the
        /// project recall list, "note invalid" when capture is on otherwise, and "idle" when
        /// capture is off.
        /// </summary>
        private void grbUI_CaptureBackColor_Set()
        {
            if (classEditRecall_Capture.Toggle)
            {
                if (cNoteLoaded != null)
                {
                    if (cNoteLoaded.IAmInProjectNoteRecallList)
                    {
                        chxToggle.Text = "Recording";
                        return;
                    }
                }
                chxToggle.Text = "note invalid";
            }
            else chxToggle.Text = "idle";
        }
        private void GroupboxEditRecall_SizeChanged(object sender, EventArgs e)
        {
            placeObjects();
        }
        /// <summary>
        /// The record checkbox drives classEditRecall_Capture.Toggle directly, then the label is
        /// updated to match.
        /// </summary>
        private void ChxToggle_CheckedChanged(object sender, EventArgs e)
        {
            classEditRecall_Capture.Toggle = chxToggle.Checked;
            grbUI_CaptureBackColor_Set();
        }
        #endregion
    }
}
