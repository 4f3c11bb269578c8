/*
 * Shows a scrolling log of status messages in a group box and passes selected ones to an editor
 * panel and to the main window title. Message adds to a shared static log and reschedules two
 * event tickets. The list tick walks forward from the last handled entry, scrolling editor
 * messages at most once per 700 ms and moving title messages to a second queue, then trims the log
 * and redraws it. The title tick takes one title message per 1.5 s. Rows are drawn into a hidden
 * list box and the two boxes are then swapped, with TopIndex and the scroll bar kept in step. Most
 * state is static, and Message dereferences the single instance that the constructor assigns.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace Wordinator
{
    public class groupboxMessages:GroupBox
    {
        /// <summary>
        /// Set by the constructor; static helpers such as fntsSetSize and Message reach the live
        /// group box through it.
        /// </summary>
        public static groupboxMessages instance = null;
        /// <summary>
        /// Two list boxes stacked in the same place: one is shown while the other is refilled, and
        /// intLBXCounter picks which is which.
        /// </summary>
        static ListBox[] _lbx = new ListBox[] { null, null };

        static classEventController.classEventTicket cEventTicket_RefreshFormText = null;

        /// <summary>
        /// Single shared scroll bar; its Maximum tracks the log length and its Value mirrors
        /// TopIndex.
        /// </summary>
        static VScrollBar vsb = new VScrollBar();

        static public Font fntStandard = new Font("arial", 10f);
        /// <summary>
        /// Sets the shared font on both list boxes; does nothing until a group box has been built.
        /// </summary>
        public static void fntsSetSize(float fltSize)
        {
            if (instance == null) return;
            ListBox lbx = groupboxMessages.lbx, lbx_Next = groupboxMessages.lbx_Next;
            lbx.Font = lbx_Next.Font = fntStandard = new Font (fntStandard.Name, fltSize);
        }

        /// <summary>
        /// Title messages waiting for TmrMessage_Tick, filled in log order by the list tick.
        /// </summary>
        static List<classMessage> _lstMsg_Form = new List<classMessage> ();

        classEventController.classEventTicket cEventTicket_FormMessage = null;
        classEventController.classEventTicket cEventTicket_MessageList = null;

        /// <summary>
        /// Last log entry the list tick has finished with; the next tick resumes at the entry after
        /// it. If that entry has been trimmed off the log, IndexOf gives -1 and processing restarts
        /// at index 0.
        /// </summary>
        classMessage cMsgExecutedLast = null;
        /// <summary>
        /// Time of the last editor scroll, used to keep scrolled messages more than 700 ms apart.
        /// </summary>
        DateTime dtMessageLastScrolled = DateTime.Now;

        public groupboxMessages()
        {
            instance = this;

            classTabPageManager.ck_TabPage tbPg = classTabPageManager.ck_TabPage.tbPg_MessageScroll;
            tbPg.Controls.Add(this);

            // properties
            this.Dock = DockStyle.Fill;
            this.Text = "Message Scroll";

            // create 2
            ListBox lbx = new ListBox();
            lbx = new System.Windows.Forms.ListBox();
            lbx.MouseWheel += new MouseEventHandler(Lbx_MouseWheel);
            this.Controls.Add(lbx);

            ListBox lbx_Next = new ListBox();
            lbx_Next = new System.Windows.Forms.ListBox();
            lbx_Next.MouseWheel += new MouseEventHandler(Lbx_MouseWheel);
            this.Controls.Add(lbx_Next);

            _lbx[0] = lbx;
            _lbx[1] = lbx_Next;

            lbx.Font = lbx_Next.Font = fntStandard;

            this.Controls.Add(vsb);
            vsb.ValueChanged += new EventHandler (Vsb_ValueChanged);

            //form text
            classEventController evCon = formWordinator.cEventController;
            // Ticket that drives TmrMessage_Tick, which moves queued title messages into the
            // window text.
            cEventTicket_FormMessage = new classEventController.classEventTicket (ref evCon, "Message");
            cEventTicket_FormMessage.eventHandler = new EventHandler (this.TmrMessage_Tick);
            cEventTicket_FormMessage.Ticks_ConditionTestDelay = TimeSpan.TicksPerSecond * 2;
            
            //message scrolling
            cEventTicket_MessageList = evCon.Ticket("grbMessage MessageList", 100, new EventHandler (tmrMessageList_Tick));
            // Stopped straight away; Message reschedules it each time a message is queued, and the
            // tick itself sets AutoRepeat.
            cEventTicket_MessageList.quit();

            // Re-lays out and recounts visible rows whenever the group box is resized.
            SizeChanged += new EventHandler(GroupboxMessageScroll_SizeChanged);
        }

        public static panelEditor pnlFocused { get { return formWordinator.pnlEditor_Focused; } }

        private static void lstMsgForm_Append(ref classMessage cMsgNew)
        {
            lstMsg_Form.Add(cMsgNew);
        }

        /// <summary>
        /// Default overloads: normal type, black text on light gray.
        /// </summary>
        public static void Message(string strMessageNew) { Message(strMessageNew, classMessage.enuMessageTypeNew.normal); }
        public static void Message(string strMessageNew, classMessage.enuMessageTypeNew eMessageType) { Message(strMessageNew, eMessageType, Color.Black, Color.LightGray); }
        /// <summary>
        /// Ignored before the main form has finished initializing and for empty or whitespace-only
        /// text; otherwise the message is appended to the log and both tickets are rescheduled so
        /// it is processed and shown.
        /// </summary>
        public static void Message(string strMessageNew, classMessage.enuMessageTypeNew eMessageType, Color clrFore, Color clrBack)
        {
            if (!formWordinator.bolInit) return;

            if (strMessageNew.Trim().Length > 0)
            {
                classMessage cMsgNew = new classMessage(strMessageNew, eMessageType, clrFore, clrBack);

                //queue messages
                lstMsg.Add(cMsgNew);

                instance.cEventTicket_MessageList.Reschedule();
                instance.cEventTicket_FormMessage.Reschedule();
            }
        }

        public static groupboxOptions grbOptions { get { return formWordinator.grbOptions; } }

        static List<classMessage> _lstMsg = new List<classMessage>();
        static List<classMessage> lstMsg_Form { get { return _lstMsg_Form; } set { _lstMsg_Form = value; } }
        static List<classMessage> lstMsg { get { return _lstMsg; } set { _lstMsg = value; } }

        /// <summary>
        /// Handles at most one log entry per tick: the entry after cMsgExecutedLast. An entry left
        /// unmarked because it was throttled is tried again on the next tick.
        /// </summary>
        void tmrMessageList_Tick(object sender, EventArgs e)
        {
            if (lstMsg.Count == 0) return;
            classMessage cMsg = lstMsg[0];
            int i = cMsgExecutedLast != null ? lstMsg.IndexOf (cMsgExecutedLast) : -1;
            int intNext = i + 1;

            if (intNext >= 0 && intNext < lstMsg.Count)
            {
                cMsg = lstMsg[intNext];

                // Minimum gap between editor scrolls. For example, an rtx message arriving 300 ms
                // after the last scroll waits through later ticks until more than 700 ms have
                // passed.
                long msThreshold = 700;
                
                switch (cMsg.eMessageType)
                {
                    case classMessage.enuMessageTypeNew.FlickerRed:
                    case classMessage.enuMessageTypeNew.rtx:
                        {
                            TimeSpan tsSpan = DateTime.Now.Subtract(dtMessageLastScrolled);
                            if (tsSpan.TotalMilliseconds > msThreshold)
                            {
                                panelEditor.ScrollMessage (cMsg.Text, cMsg.Forecolor, cMsg.Backcolor); 
                                dtMessageLastScrolled = DateTime.Now;
                                cMsgExecutedLast = cMsg;
                            }
                        }
                        break;

                    // Title-only messages go straight to the title queue and are marked done.
                    case classMessage.enuMessageTypeNew.Form:
                        lstMsgForm_Append(ref cMsg);
                        cMsgExecutedLast = cMsg;
                        break;

                    // Queued for the title at once; if the scroll is throttled, the type is
                    // downgraded to rtx so the retry on the next tick scrolls it without queuing
                    // the title a second time.
                    case classMessage.enuMessageTypeNew.RtxAndForm:
                        lstMsgForm_Append(ref cMsg);

                        panelEditor pnlEditor = (groupboxPolishTable.PolishTable_RetainsFocus)
                            ? groupboxPolishTable.pnlEditor : pnlFocused;

                        if (DateTime.Now.Subtract(dtMessageLastScrolled).TotalMilliseconds > msThreshold)
                        {
                            panelEditor.ScrollMessage(cMsg.Text, cMsg.Forecolor, cMsg.Backcolor);
                            dtMessageLastScrolled = DateTime.Now;
                                cMsgExecutedLast = cMsg;
                        }
                        else
                            cMsg.eMessageType = classMessage.enuMessageTypeNew.rtx;

                        break;

                    // These types are only listed in the log, never scrolled.
                    case classMessage.enuMessageTypeNew.AlwaysRed:
                    case classMessage.enuMessageTypeNew.normal:
                        cMsgExecutedLast = cMsg;
                        break;
                }
        }

            // Keeps at most 1024 log entries by dropping the oldest first.
            int intStayListMax = 1024;
            while (lstMsg.Count > intStayListMax)
                lstMsg.RemoveAt (0);

            try
            {
                // The scroll bar range follows the log length, and one page equals the number of
                // rows that fit.
                vsb.Minimum = 0;
                vsb.LargeChange = NumDisplay;
                vsb.SmallChange = 1;
                int intMax = lstMsg.Count;
                if (intMax < 0) intMax = 0;
                vsb.Maximum = intMax;
            }
            catch (Exception) { };

            // Requesting Count makes the TopIndex setter clamp to Count - NumDisplay, scrolling to
            // the newest entries; for example, 50 entries and 12 visible rows give a top index of
            // 38.
            TopIndex = lstMsg.Count;
            DisplayList();

            // Keeps ticking while there was still an unhandled entry after the one found at the
            // start of this tick, compared against the trimmed count.
            cEventTicket_MessageList.AutoRepeat = i < lstMsg.Count - 1;
        }
        DateTime dt_LastMessagePickedOffList = DateTime.Now;
        /// <summary>
        /// Shows queued title messages one at a time, more than 1.5 s apart, and restores the
        /// normal title once the queue is empty. Each pick reschedules the ticket so the next
        /// message follows.
        /// </summary>
        void TmrMessage_Tick (object sender, EventArgs e)
        {   
            if (lstMsg_Form.Count > 0)
            {   DateTime dt = DateTime.Now;
                if (dt.Subtract(dt_LastMessagePickedOffList).TotalMilliseconds > 1500.0)
                {
                    classMessage cMsg = lstMsg_Form[0];
                    lstMsg_Form.RemoveAt(0);
                    formWordinator.instance.Text = cMsg.Text;
                    dt_LastMessagePickedOffList = dt;
                    cEventTicket_FormMessage.Reschedule();
                }
            }

            else
                formWordinator.instance.Text = formWordinator.instance.Title;

            DisplayList();
        }
        /// <summary>
        /// User scrolling moves the list; the setter's equality check ends the loop when it writes
        /// vsb.Value back.
        /// </summary>
        void Vsb_ValueChanged (object sender, EventArgs e)
        {
            TopIndex = vsb.Value;
        }

        /// <summary>
        /// The box currently on top.
        /// </summary>
        private static ListBox lbx { get { return _lbx[intLBXCounter]; } }
        /// <summary>
        /// The hidden box that DisplayList fills next.
        /// </summary>
        private static ListBox lbx_Next { get { return _lbx[(intLBXCounter + 1) % 2]; } }

        private static int _intLBXCounter = 0;
        /// <summary>
        /// The setter wraps to 0 or 1, so the index always selects one of the two boxes.
        /// </summary>
        private static int intLBXCounter { get { return _intLBXCounter; } set { _intLBXCounter = value % 2; } }

        private static int intNumDisplay = -1;
        private static void NumDisplay_reset() { intNumDisplay = -1; }
        /// <summary>
        /// Rows that fit in the visible box, recomputed from its height on every read; for example,
        /// a 200 px height and 16 px items give floor(12.5) = 12.
        /// </summary>
        private static int NumDisplay
        {
            get
            {
                intNumDisplay = (int)Math.Floor((decimal)lbx.Height / (decimal)lbx.ItemHeight);
                return intNumDisplay;
            }
        }

        /// <summary>
        /// Ctrl+wheel changes the font size by one point per notch, between 7 and 32, and re-lays
        /// out; a plain wheel moves the top row by one entry.
        /// </summary>
        void Lbx_MouseWheel(object sender, MouseEventArgs e)
        {
            // Only Ctrl on its own counts; with Shift or Alt also held, the wheel scrolls instead.
            if (ModifierKeys == Keys.Control) // change size of lbx
            {
                float fltSize = fntStandard.Size;
                fltSize += e.Delta > 0 ? 1 : -1;
                float fltMin = 7, fltMax = 32;
                if (fltSize < fltMin) fltSize = fltMin;
                if (fltSize > fltMax) fltSize = fltMax;

                var lbx = _lbx[0]; var lbx_Next = _lbx[1];
                lbx.Font = lbx_Next.Font = fntStandard = new Font(fntStandard.Name, fltSize);

                placeObjects();
            }

            else // scroll
            {
                if (e.Delta < 0)
                    TopIndex++; // mouse wheel down
                else TopIndex--; // mouse wheel up
            }
        }

        /// <summary>
        /// The scroll bar sits on the right edge at full height. Both list boxes sit at the origin
        /// and fill the remaining width, so either can be shown by bringing it to the front.
        /// </summary>
        void placeObjects()
        {
            vsb.Location = new Point (this.Width - vsb.Width, 0);
            lbx.Location = lbx_Next.Location = new Point(0, 0);
            lbx.Width = lbx_Next.Width = vsb.Left;
            lbx.Height = lbx_Next.Height = vsb.Height = this.Height;
        }
        void GroupboxMessageScroll_SizeChanged(object sender, EventArgs e)
        {
            placeObjects();
            NumDisplay_reset();
            DisplayList();
        }

        static int _intTopIndex = 0;
        /// <summary>
        /// First log entry shown. Values are clamped to 0..Count - NumDisplay, and a change is kept
        /// only if it is below both Count and vsb.Maximum. For example, 5 entries with 12 visible
        /// rows clamp any request to 0, and with an empty log nothing changes.
        /// </summary>
        public static int TopIndex
        {
            get { return _intTopIndex; }
            set
            {
                if (_intTopIndex != value)
                {
                    if (value > lstMsg.Count - NumDisplay) value = lstMsg.Count - NumDisplay;
                    if (value < 0) value = 0;
                    if (value >= 0 && value < lstMsg.Count && value < vsb.Maximum)
                    {
                        // Stored before vsb.Value is set, so the resulting ValueChanged call sees
                        // an equal value and returns.
                        _intTopIndex = value;
                        vsb.Value = TopIndex;
                        DisplayList();
                    }
                }
            }
        }

        public static void DisplayList() { DisplayList(TopIndex); }
        /// <summary>
        /// Fills the hidden box with rows from TopIndex onward, each as time:text, then swaps the
        /// boxes and brings the filled one to the front. The visible box is therefore never cleared
        /// while it is being refilled.
        /// </summary>
        public static void DisplayList(int intTop)
        {
            lbx_Next.Items.Clear();
            for (int i = TopIndex; i < lstMsg.Count && i < TopIndex + NumDisplay; i++)
            {
                var cMsg = lstMsg[i];
                lbx_Next.Items.Add(cMsg.dt.ToLongTimeString() + ":" + cMsg.Text);
            }
            NextLbx();
            lbx.BringToFront();
            lbx.Refresh();
        }

        private static void NextLbx()
        {
            intLBXCounter = (intLBXCounter + 1) % 2;
        }

        /// <summary>
        /// One log entry: text, type, colors and creation time, shown in the list by its long time
        /// string.
        /// </summary>
        public class classMessage
        {
            public DateTime dt { get { return _dt; } }
            public enum enuMessageTypeNew { normal, rtx, Form, RtxAndForm, AlwaysRed, FlickerRed };
            private DateTime _dt = DateTime.Now;
            enuMessageTypeNew _eMessageType = enuMessageTypeNew.rtx;
            public enuMessageTypeNew eMessageType { get { return _eMessageType; } set { _eMessageType = value; } }
            public Color Forecolor { get { return clrForecolor; } set { clrForecolor = value; } }
            Color clrForecolor = Color.Black;
            public Color Backcolor { get { return clrBackcolor; } set { clrBackcolor = value; } }
            Color clrBackcolor = Color.White;
            public string Text { get { return _Text; } set { _Text = value; } }
            public string _Text = "";

            /// <summary>
            /// The type passed here is the field default, so a message built from text alone is
            /// rtx, black on white.
            /// </summary>
            public classMessage(string strMessage) { init(strMessage, eMessageType, Color.Black, Color.White); }
            public classMessage(string strMessage, enuMessageTypeNew eMessageType) { init(strMessage, eMessageType, Color.Black, Color.White); }
            public classMessage(string strMessage, enuMessageTypeNew eMessageType, Color clrFore, Color clrBack) { init(strMessage, eMessageType, clrFore, clrBack); }
            void init(string strMessage, enuMessageTypeNew eMessageType, Color clrFore, Color clrBack)
            {
                this.Text = strMessage;
                this.eMessageType = eMessageType;
                this.Forecolor = clrFore;
                this.Backcolor = clrBack;
                _dt = DateTime.Now;
            }
        }
    }
}
