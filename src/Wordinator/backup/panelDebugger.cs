/*
 * Fills the debugger tab page with a panel that holds its own editor, where the raw RTF of the
 * focused editor's selection can be shown, plus a bottom label whose context menu switches among
 * three modes. Two tickets from the form's event controller drive the updates. A 550 ticket
 * re-shows the selection RTF in Track mode. A 200 ticket, while the focused editor's debug toggle
 * is on, copies the focused rich text box into a borrowed RichTextBox laid over the panel. Much of
 * the state is static, so the constructor must run before static members such as RtfTracker_Reset
 * use the ticket or label.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Wordinator {
    public class panelDebugger : Panel {
        #region panelDebugger Singleton
        /// <summary>
        /// Set by the constructor, so it refers to the most recently constructed panel.
        /// </summary>
        public static panelDebugger _instance = null;
        public static panelDebugger instance {
            get {
                return _instance;
            }
        }
        #endregion
        #region Public Properties
        public static classTabPageManager.ck_TabPage tbPage { get { return classTabPageManager.ck_TabPage.tbPg_Debugger; } }

        private static enuDebuggerModes _Mode = enuDebuggerModes.idle;
        /// <summary>
        /// Every assignment, even of the same value, rebuilds the context menu so the check mark
        /// follows the mode, and redraws the label text.
        /// </summary>
        public static enuDebuggerModes Mode { get { return _Mode; }
            set {
                _Mode = value;
                mnuLblModeDisplay_Build();
                lblModeDisplay_Draw();

            }
        }

        private static classEventController.classEventTicket cEventTicket_TrackRtfSelected_Delay = null;
        public panelRtxImageHandler pnlRtxImageHandler = new panelRtxImageHandler();
        #endregion
        #region Private Properties
        public static panelEditor pnlFocused { get { return formWordinator.pnlEditor_Focused; } }
        public static groupboxWordAnalyzer grbWordAnalyzer { get { return groupboxWordAnalyzer.instance; } }
        #endregion
        #region Public Methods
        /// <summary>
        /// The selection's RTF source is assigned as plain Text to the debugger's own editor, so
        /// the markup itself is shown rather than the formatting. Nothing changes when the
        /// selection is empty.
        /// </summary>
        public static void DisplayRtf() {
            if (pnlFocused != null) {
                if (pnlFocused.SelectionLength > 0) {
                    pnlEditor.rtx.Text = pnlFocused.rtx.SelectedRtf;
                }
            } else { Message.Send("no Editor selected"); }
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// The menu builder casts 0 up to this count minus one back to the enum, which relies on
        /// the members keeping their default consecutive values.
        /// </summary>
        public static int enuDebuggerModes_Number { get { return Enum.GetNames(typeof(enuDebuggerModes)).Length; } }
        static private panelEditor _pnlEditor = null;
        public static panelEditor pnlEditor { get { return _pnlEditor; } }

        private static classNotesInfo _cNoteDebugger = null;
        public static classNotesInfo cNoteDebugger { get { return _cNoteDebugger; } }

        private static Label lblModeDisplay = new Label();

        private classEventController.classEventTicket _cEventTicket_rtxDebugRefresh = null;
        #endregion
        #region Constructors
        /// <summary>
        /// The panel registers itself as the instance and is added to the tab page first. The
        /// editor, label and initial mode are set up next, then the image handler panel is added
        /// hidden, and last the delayed tracking ticket is created.
        /// </summary>
        public panelDebugger() : base() {
            _instance = this;
            tbPage.Controls.Add(this);
            this.Dock = DockStyle.Fill;
            this.BackColor = Color.Red;
            classEventController cEventController;
            try {
                _cNoteDebugger = new classNotesInfo("Debugger");
                _pnlEditor = new panelEditor(ref _cNoteDebugger);
                this.Controls.Add(pnlEditor);
                pnlEditor.Dock = DockStyle.Fill;
                pnlEditor.BringToFront();

                pnlEditor.Controls.Add(lblModeDisplay);
                lblModeDisplay.Click += LblModeDisplay_Click;
                lblModeDisplay.Font = new Font("sans-serif", 12);
                lblModeDisplay.AutoSize = true;
                Mode = enuDebuggerModes.idle;
            } catch (Exception) {
            }
            this.Controls.Add(pnlRtxImageHandler);
            pnlRtxImageHandler.Dock = DockStyle.Fill;
            pnlRtxImageHandler.Hide();
            cEventController = formWordinator.cEventController;
            // RtfTracker_Reset calls Reschedule on this ticket; its handler re-reads the selection
            // only in RtfFormatting_Track mode.
            cEventTicket_TrackRtfSelected_Delay =
                cEventController.Ticket(
                    "Debugger_TrackerRtfSelected_Delay",
                    550,
                    new EventHandler(tmrTrackRtfSelected_Tick));

            this.SizeChanged += PanelDebugger_SizeChanged;
        }

        private void LblModeDisplay_Click(object sender, EventArgs e) {
            if (Mode == enuDebuggerModes.RtfFormatting_Show) {
                DisplayRtf();
            }
        }

        public static void RtfTracker_Reset() {
            cEventTicket_TrackRtfSelected_Delay.Reschedule();
        }
        private void tmrTrackRtfSelected_Tick(object sender, EventArgs e) {
            if (Mode == enuDebuggerModes.RtfFormatting_Track) {
                DisplayRtf();
            }
        }

        private void PanelDebugger_SizeChanged(object sender, EventArgs e) {
            placeObjects();
        }

        /// <summary>
        /// Created on first use with a 200 interval, and quit is called right after creation. It is
        /// later switched on and off only through AutoRepeat by rtxDebugBorrowed_Start and
        /// rtxDebugBorrowed_Stop.
        /// </summary>
        private classEventController.classEventTicket cEventTicket_rtxDebugRefresh {
            get {
                if (_cEventTicket_rtxDebugRefresh == null) {
                    _cEventTicket_rtxDebugRefresh =
                        formWordinator.cEventController.Ticket("pnlDebug_RtxDebugRefresh", 200, new EventHandler(tmr_rtxDebugBorrowed_Tick));
                    _cEventTicket_rtxDebugRefresh.quit();
                }
                return _cEventTicket_rtxDebugRefresh;
            }
        }
        public void rtxDebugBorrowed_Start() {
            cEventTicket_rtxDebugRefresh.AutoRepeat = true;
        }
        public void rtxDebugBorrowed_Stop() {
            cEventTicket_rtxDebugRefresh.AutoRepeat = false;
            if (rtxDebug_Borrowed != null) rtxDebug_Borrowed.Hide();
        }
        public static RichTextBox rtxDebug_Borrowed = null;
        /// <summary>
        /// On each tick the borrowed box is created once if needed and brought onto this panel. It
        /// takes the RTF, size, indents and selection range from the polish table's editor while
        /// that table keeps focus, otherwise from the form's focused rich text box. Scroll bars are
        /// turned off.
        /// </summary>
        public void tmr_rtxDebugBorrowed_Tick(object sender, EventArgs e) {
            if (rtxDebug_Borrowed == null) rtxDebug_Borrowed = new RichTextBox();
            this.Controls.Add(rtxDebug_Borrowed);
            panelEditor._RichTextBox cRTX;
            if (groupboxPolishTable.PolishTable_RetainsFocus) cRTX = groupboxPolishTable.pnlEditor.rtx; else cRTX = formWordinator.RTX_Focused;
            rtxDebug_Borrowed.Rtf = cRTX.Rtf;
            rtxDebug_Borrowed.Size = cRTX.Size;
            rtxDebug_Borrowed.ScrollBars = RichTextBoxScrollBars.None;
            try {
                rtxDebug_Borrowed.SelectionIndent = cRTX.SelectionIndent;
                rtxDebug_Borrowed.Select(cRTX.SelectionStart, cRTX.SelectionLength);
                rtxDebug_Borrowed.BringToFront();
                rtxDebug_Borrowed.Show();
                rtxDebug_Borrowed.BringToFront();
            } catch (Exception) {
            }
            rtxDebug_Borrowed.SelectionIndent = cRTX.SelectionIndent;
            rtxDebug_Borrowed.SelectionRightIndent = cRTX.SelectionRightIndent;
            rtxDebug_Borrowed.SelectionHangingIndent = cRTX.SelectionHangingIndent;
            rtxDebug_Borrowed.Select(cRTX.SelectionStart, cRTX.SelectionLength);
            rtxDebug_Borrowed.BringToFront();
            rtxDebug_Borrowed.Show();
            rtxDebug_Borrowed.BringToFront();
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// When the focused editor's debug toggle is on, the borrowed copy is started and the
        /// debugger's editor is hidden; otherwise copying stops and the editor shows. In both cases
        /// the mode label is pinned to the bottom-left corner.
        /// </summary>
        public void placeObjects() {
            pnlEditor.Show();
            if (pnlFocused != null && pnlFocused.ToolBar.btnDebug_Toggle.Toggled) {
                rtxDebugBorrowed_Start();
                pnlEditor.Hide();
            } else {
                rtxDebugBorrowed_Stop();
                pnlEditor.Show();
            }
            if (lblModeDisplay.Text.Length == 0) lblModeDisplay_Draw();
            lblModeDisplay.Location = new Point(0, this.Height - lblModeDisplay.Height);
            lblModeDisplay.BringToFront();
            lblModeDisplay.Show();
        }
        private static void lblModeDisplay_Draw() {
            lblModeDisplay.Text = Mode.ToString();
        }
        private static void mnuLblModeDisplay_Build() {
            // The menu is rebuilt from scratch with one item per mode; each item's Tag holds its
            // mode for mnuMode_Click, and only the current mode is checked.
            lblModeDisplay.ContextMenu = new ContextMenu();
            MenuItem mnuModeDisplay;
            EventHandler evtHandler = mnuMode_Click;
            enuDebuggerModes eMode;
            for (int i = 0; i < enuDebuggerModes_Number; i++) {
                eMode = (enuDebuggerModes)i;
                mnuModeDisplay = new MenuItem(eMode.ToString(), evtHandler);
                mnuModeDisplay.Checked = eMode == Mode;
                mnuModeDisplay.Tag = eMode;
                lblModeDisplay.ContextMenu.MenuItems.Add(mnuModeDisplay);
            }
        }
        /// <summary>
        /// Setting Mode here rebuilds this same menu, so the clicked item's replacement appears
        /// checked.
        /// </summary>
        private static void mnuMode_Click(object sender, EventArgs e) {
            MenuItem mnu = (MenuItem)sender;
            Mode = (enuDebuggerModes)mnu.Tag;
        }


        #endregion
        #region enuDebuggerModes
        /// <summary>
        /// mnuLblModeDisplay_Build casts indexes 0 to 2 to these members, so members must stay
        /// consecutive from zero.
        /// </summary>
        public enum enuDebuggerModes {
            idle,
            RtfFormatting_Show,
            RtfFormatting_Track
        }
        #endregion
    }
}
