/*
 * Snapshots the visible part of an editor's rich text as Edit Recall entries and hands them to
 * classEditRecall_FileSystem for storage. Typing calls UserIsTyping, which reschedules a shared
 * event ticket. When the ticket fires while typing is still flagged, CaptureImage runs once and
 * clears the flag. CaptureImage checks the recording switches, then takes either the polish-table
 * path or the main-editor path. Both copy the live RTF into an off-screen RichTextBox, scroll it
 * to match, cut it down to what is visible and append an entry. RtfLastCopy and
 * intSelectionStart_MostRecent carry state between captures, to skip repeats and to record the
 * prior view when the caret jumps far.
 */
using StringLibrary;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Wordinator
{
    /// <summary>
    /// All state is static, so there is one capture session for the whole application, tied to the
    /// note held by classEditRecall_FileSystem.
    /// </summary>
    public class classEditRecall_Capture
    {
        private static List<System.Windows.Forms.Keys> _lstKeyStrokes = new List<System.Windows.Forms.Keys>();
        private static bool _bolToggle = false;
        private static classEventController.classEventTicket _cEventTicket_UserTypingDelay = null;
        private static bool _bolCaptureDelay = false;
        private static bool _bolUserKeepsTyping = false;

        /// <summary>
        /// Created on first use and reused afterwards, so every reschedule reaches the same ticket
        /// rather than a new one. Its handler is tmrUserTypingDelay_Tick and its delay value is
        /// 1200.
        /// </summary>
        private static classEventController.classEventTicket cEventTicket_UserTypingDelay
        {
            get
            {
                if (_cEventTicket_UserTypingDelay == null)
                {
                    classEventController cEvents = formWordinator.cEventController;
                    _cEventTicket_UserTypingDelay = cEvents.Ticket("cEditecall_UserTypingDelay", 1200, new EventHandler(tmrUserTypingDelay_Tick));
                }
                return _cEventTicket_UserTypingDelay;
            }
        }
        private static groupboxEditRecall grbEditRecall
        {
            get
            {
                return groupboxEditRecall.instance;
            }
        }

        /// <summary>
        /// Master recording switch: while false, CaptureImage returns before doing anything.
        /// </summary>
        public static bool Toggle
        {
            get
            {
                return _bolToggle;
            }
            set
            {
                _bolToggle = value;
            }
        }
        private static List<Keys> lstKeyStrokes
        {
            get
            {
                return _lstKeyStrokes;
            }
            set
            {
                _lstKeyStrokes = value;
            }
        }

        /// <summary>
        /// The currently focused panelEditor.
        /// </summary>
        public static panelEditor pnlFocused
        {
            get
            {
                return formWordinator.pnlEditor_Focused;
            }
        }



        /// <summary>
        /// While true, CaptureImage also returns at once, so captures can be held off without
        /// turning recording off.
        /// </summary>
        public static bool CaptureDelay
        {
            get
            {
                return _bolCaptureDelay;
            }
            set
            {
                _bolCaptureDelay = value;
            }
        }
        /// <summary>
        /// Reads and writes the note held by classEditRecall_FileSystem. Setting it also clears the
        /// last-copy RTF, so the first capture for a new note is never skipped as a repeat, even
        /// when the file-system setter ignores the change.
        /// </summary>
        public static classNotesInfo cNoteLoaded
        {
            get
            {
                return classEditRecall_FileSystem.cNoteLoaded;
            }
            set
            {
                classEditRecall_FileSystem.cNoteLoaded = value;
                _strRtfLastCopy = "";
            }
        }

        /// <summary>
        /// Setting it to either value reschedules the typing-delay ticket. A run of keystrokes
        /// keeps pushing the tick back, so one capture follows the end of a burst rather than one
        /// per key.
        /// </summary>
        public static bool UserKeepsTyping
        {
            get
            {
                return _bolUserKeepsTyping;
            }
            set
            {
                _bolUserKeepsTyping = value;
                cEventTicket_UserTypingDelay.Reschedule();
            }
        }

        public static void UserIsTyping(bool value)
        {
            UserKeepsTyping = value;
        }

        /// <summary>
        /// Captures only if typing was flagged since the last capture. Clearing the flag afterwards
        /// reschedules the ticket once more, and that later tick finds false and does nothing.
        /// </summary>
        private static void tmrUserTypingDelay_Tick(object sender, EventArgs e)
        {
            if (UserKeepsTyping)
            {
                CaptureImage();
                UserKeepsTyping = false;
            }
        }

        /// <summary>
        /// This stores the last Rtf copy I ran.  If the copy is the same,
        /// then the recording is skipped.
        /// </summary> 
        private static string _strRtfLastCopy = "";

        private static string RtfLastCopy
        {
            get
            {
                return _strRtfLastCopy;
            }
            set
            {
                _strRtfLastCopy = value;
            }
        }
        /// <summary>
        /// Polish-table focus takes priority. Otherwise the note must be in the project's recall
        /// list and the caret must not sit inside image data. AppendLestFiles_Start runs after
        /// either path, even when the polish-table path found nothing new, but not when the
        /// main-editor checks return early.
        /// </summary>
        public static void CaptureImage()
        {
            if (Toggle == false) return;
            if (CaptureDelay == true) return;
            if (cNoteLoaded == null) return;




            if (groupboxPolishTable.PolishTable_RetainsFocus == true)
            {
                CaptureImage_PolishTable();
            }
            else
            {
                if (cNoteLoaded.IAmInProjectNoteRecallList == false) return;
                if (cNoteLoaded.pnlEditor != null && cNoteLoaded.pnlEditor.rtx.CursorIsInsideImageData()) return;

                CaptureImage_MainEditor();
            }
            classBT_EditRecall.AppendLestFiles_Start();

        }
        static DateTime dtTextChangedFocusMsg = DateTime.Now;

        /// <summary>
        /// Caret position of the live editor at the previous main-editor capture. It is -1 until
        /// the first capture, which disables jump detection for that capture.
        /// </summary>
        private static int intSelectionStart_MostRecent = -1;
        /// <summary>
        /// Caret jump, in characters, beyond which the previous snapshot is recorded again before
        /// the current one.
        /// </summary>
        private static int intSelDifferenceMax = 500;
        private static panelEditor pnlPolishTableEditor
        {
            get
            {
                return groupboxPolishTable.pnlEditor;
            }
        }
        /// <summary>
        /// Off-screen box kept for the life of the class and refilled from the live editor on each
        /// polish-table capture.
        /// </summary>
        private static RichTextBox _rtxPolishTable_Copy = new RichTextBox();
        private static RichTextBox rtxPolishTable_Copy
        {
            get
            {
                return _rtxPolishTable_Copy;
            }
        }




        /// <summary>
        /// Copies the polish table and cuts it at the last visible character. It then appends the
        /// part before the first line that starts with '-' as an entry flagged as polish-table
        /// sourced.
        /// </summary>
        public static void CaptureImage_PolishTable()
        {
            panelEditor cPanelEditor = pnlPolishTableEditor;

            if (cPanelEditor.rtx != null)
            {
                rtxPolishTable_Copy.Size = cPanelEditor.rtx.Size;
                rtxPolishTable_Copy.Rtf = cPanelEditor.rtx.Rtf;
                // Scrolled to the top; the copy is then trimmed by character index rather than by
                // its own view.
                rtxPolishTable_Copy.Select(0, 0);
                rtxPolishTable_Copy.ScrollToCaret();

            }

            // RTF captured.
            // Delete text beyond that which is visible.
            int idx = cPanelEditor.rtx.GetCharIndexFromPosition(new System.Drawing.Point(cPanelEditor.rtx.Width, cPanelEditor.rtx.Height));
            // GetCharIndexFromPosition gives the character nearest the live editor's bottom-right
            // corner. A negative result is treated as everything being visible, so the whole text
            // is kept.
            if (idx < 0) idx = rtxPolishTable_Copy.Text.Length;

            // Example: with 5000 characters and the corner at index 1200, the last 3800 characters
            // are deleted. An index of 0, or one at the end, leaves the text untouched.
            if (idx > 0 && idx < rtxPolishTable_Copy.Text.Length)
            {
                int intLength = rtxPolishTable_Copy.Text.Length - idx;
                if (intLength > 0)
                {
                    rtxPolishTable_Copy.Select(idx, intLength);
                    rtxPolishTable_Copy.SelectedText = "";
                }

            }

            // Visible text is now parsed.
            if (string.Compare(RtfLastCopy, rtxPolishTable_Copy.Rtf) == 0)
            {

                // Nothing visible changed since the last capture, so there is no entry, no
                // RtfLastCopy update and no groupbox reload.
                return;
            }
            // So I create an Entry out of it... but, I don't want to 
            // have everything included, only the text up to the next line starting with "-".

            int intIdx_Reject = rtxPolishTable_Copy.Text.IndexOf("\n-");
            // With no line starting with '-', the whole visible text is kept.
            if (intIdx_Reject < 0)
            {
                intIdx_Reject = rtxPolishTable_Copy.Text.Length;
            }
            // Now I select all up to the indicated position.
            rtxPolishTable_Copy.Select(0, intIdx_Reject);
            string strRtf = rtxPolishTable_Copy.SelectedRtf;
            // The text with non-alpha ends stripped decides whether anything is worth storing. An
            // empty result skips the entry, but RtfLastCopy is still updated below.
            string strText = rtxPolishTable_Copy.SelectedText.clean_nonAlpha_Ends();

            if (strText.Length > 0)
            {
                classEditRecall_Entry cPolishTableEntry = new classEditRecall_Entry(strRtf, cPanelEditor.rtx.SelectionStart, true);
                // This sets the file-system note directly rather than through this class's
                // cNoteLoaded, so RtfLastCopy is kept. If the note changes, its files are
                // rescanned before Entry_Append runs.
                classEditRecall_FileSystem.cNoteLoaded = panelEditor.pnlEd_ProjectRecall.cNoteLoaded;
                classEditRecall_FileSystem.Entry_Append(cPolishTableEntry);
            }
            // Stores the whole trimmed copy, not just the part before the '-' line, so the
            // comparison above treats the same visible text as unchanged next time.
            RtfLastCopy = rtxPolishTable_Copy.Rtf;

            // Adding this is a sure fire of noticing when 
            // Wrongness strikes.
            classNotesInfo cCurrNoteCopy = cNoteLoaded;
            // A property cannot be passed by ref, so the note goes through a local, and the
            // groupbox is handed the current note after every capture.
            grbEditRecall.loadNote(ref cCurrNoteCopy);
        }
        /// <summary>
        /// Snapshots the visible part of the focused editor. When the caret moved more than
        /// intSelDifferenceMax since the last capture, it first records the previous snapshot and
        /// then the current one, so the view before the jump is kept.
        /// </summary>
        public static void CaptureImage_MainEditor()
        {
            panelEditor cPanelEditor = pnlFocused;

            if (cPanelEditor != null)
            {
                using (RichTextBox rtxCopy = new RichTextBox())
                {
                    rtxCopy.CreateControl(); // Mono lays out text (char index <-> position) only once a handle exists
                    // Switching notes goes through this class's setter, which clears RtfLastCopy,
                    // so no jump replay can use RTF from another note.
                    if (pnlFocused.cNoteLoaded != cNoteLoaded)
                    {
                        cNoteLoaded = pnlFocused.cNoteLoaded;
                    }


                    Point pt = new Point();
 
                    // The top probe point is moved below the ruler when the toolbar or ruler
                    // shows, so the first visible character is not taken from under it.
                    if (cPanelEditor.ToolBar.Visible || cPanelEditor.Ruler.Visible) pt.Y += cPanelEditor.Ruler.Height;

 

                    int idxStart = cPanelEditor.rtx.GetCharIndexFromPosition(pt);
                    int idxEnd = cPanelEditor.rtx.GetCharIndexFromPosition(new System.Drawing.Point(cPanelEditor.rtx.Width, cPanelEditor.rtx.Height));

                    int intIdx = idxStart;
                    int intLength = idxEnd - idxStart;







                    // Now, set the dummy RichTextBox to closely reflect what's in the focused RichTextBox...
                    // It really just copies current RTF, puts it into my dummy richtextbox, and scrolls my dummy RichTextbox's caret
                    // to the exact same scroll position as the editor.  Pretty good trick if you ask me.
                    if (cPanelEditor.rtx != null)
                    {
                        // Copies the foreground colour and, where set, the selection indents and
                        // font before loading the RTF.
                        rtxCopy.ForeColor = cPanelEditor.rtx.ForeColor;
                        if (cPanelEditor.rtx.SelectionIndent > 0) rtxCopy.SelectionIndent = cPanelEditor.rtx.SelectionIndent;
                        if (cPanelEditor.rtx.SelectionRightIndent > 0) rtxCopy.SelectionRightIndent = cPanelEditor.rtx.SelectionRightIndent;
                        if (cPanelEditor.rtx.SelectionHangingIndent > 0) rtxCopy.SelectionHangingIndent = cPanelEditor.rtx.SelectionHangingIndent;
                        if (cPanelEditor.rtx.SelectionFont != null) rtxCopy.SelectionFont = cPanelEditor.rtx.SelectionFont;


                        // Same size as the live editor, so that after scrolling to idxStart the
                        // helper's corner probes cover about the same text.
                        rtxCopy.Size = cPanelEditor.rtx.Size;
                        rtxCopy.Rtf = cPanelEditor.rtx.Rtf;
                        rtxCopy.Select(intIdx, 0);
                        rtxCopy.ScrollToCaret();

                    }

                    int intSelStartTemp = pnlFocused.rtx.SelectionStart;


                    if (intSelectionStart_MostRecent >= 0)
                    {
                        // Example: a caret at 100 last time and 900 now gives 800, over the 500
                        // limit, so two entries are appended. A move from 100 to 450 gives one
                        // entry.
                        int intSelectionDifference = Math.Abs(intSelectionStart_MostRecent - intSelStartTemp);
                        if (intSelectionDifference > intSelDifferenceMax)
                        {
                            // Needs a previous snapshot. RtfLastCopy is empty before the first
                            // capture and after a note switch.
                            if (RtfLastCopy != null && RtfLastCopy.Length > 0)
                            {
                                // Takes the live editor's current top-left character, so the
                                // previous RTF is scrolled there and not to where the old view
                                // was.
                                int cbCharIndex = pnlFocused.rtx.GetCharIndexFromPosition(new Point());
                                if (cbCharIndex < 0) cbCharIndex = 0;


                                // The helper cuts the box down to its visible RTF, so the current
                                // copy is saved here and restored below.
                                string strUnsaved = rtxCopy.Rtf;
                                rtxCopy.Rtf = RtfLastCopy;

                                rtxCopy.Select(cbCharIndex, 0);
                                rtxCopy.ScrollToCaret();
                                intSelectionStart_MostRecent = intSelStartTemp;
                                RichTextBox rtxPrevious = rtxCopy;
                                classEditRecall_Capture._CaptureImage_Helper(ref rtxPrevious);

                                // Now, I go back to capturing the last entry.
                                rtxCopy.Rtf = strUnsaved;
                                rtxCopy.Select(intIdx, 0);
                                rtxCopy.ScrollToCaret();

                            }
                        }
                    }


                    // Recorded before the current snapshot is cut, so RtfLastCopy holds the full
                    // document RTF for the next jump replay.
                    intSelectionStart_MostRecent = intSelStartTemp;
                    RtfLastCopy = rtxCopy.Rtf;



                    RichTextBox rtxCurrent = rtxCopy;
                    // The helper trims rtxCopy in place; the box is disposed when the using block
                    // ends.
                    classEditRecall_Capture._CaptureImage_Helper(ref rtxCurrent);



                    // Adding this is a sure fire of noticing when 
                    // Wrongness strikes.
                    classNotesInfo cCurrNoteCopy = cNoteLoaded;
                    grbEditRecall.loadNote(ref cCurrNoteCopy);

                }
            }
        }
        /// <summary>
        /// Trims the given box to the text between its top-left and bottom-right visible characters
        /// and appends that as a non-polish entry. The box's RTF is replaced, so callers that need
        /// the full text must keep it. The entry's SelectionStart is the live focused editor's
        /// caret, not a position in the box. Nothing is appended when the start lies outside the
        /// text, when the end is not after the start, or when the trimmed text is empty after
        /// clean_nonAlpha_Ends.
        /// </summary>
        private static void _CaptureImage_Helper(ref RichTextBox rtx)
        {
            int intIdxStart = rtx.GetCharIndexFromPosition(new Point());
            Point ptEnd = new Point(rtx.Width, rtx.Height);
            int intIdxEnd = rtx.GetCharIndexFromPosition(ptEnd);

            if (intIdxStart >= 0 && intIdxStart < rtx.Text.Length)
            {
                if (intIdxEnd > intIdxStart && intIdxEnd <= rtx.Text.Length)
                {
                    int intLength = intIdxEnd - intIdxStart;
                    rtx.Select(intIdxStart, intLength);

                    // Replacing the whole RTF with the selection leaves only the visible part in
                    // Text below.
                    rtx.Rtf = rtx.SelectedRtf;
                    string strRtf = rtx.Rtf;
                    string strText = rtx.Text.clean_nonAlpha_Ends();
                    if (strText.Length > 0)
                    {
                        classEditRecall_Entry cNewEntry = new classEditRecall_Entry(strRtf, pnlFocused.rtx.SelectionStart, false);

                        classEditRecall_FileSystem.Entry_Append(cNewEntry);
                    }
                }
            }
        }

        /// <summary>
        /// One stored snapshot: its RTF, the caret position at capture, whether it came from the
        /// polish table, optional leading and trailing text read back from storage, and a timestamp
        /// kept as six range-checked fields.
        /// </summary>
        public class classEditRecall_Entry
        {
            public string Rtf
            {
                get
                {
                    return _strRtf;
                }
            }
            public bool IsPolishTableSourced
            {
                get
                {
                    return bolIsPolishTableSourced;
                }
                 set
                {
                    bolIsPolishTableSourced = value;
                }
            }

            public string Text_Leading // For editing...
            {
                get
                {
                    return _strText_Leading;
                }
                set
                {
                    _strText_Leading = value;
                }
            }
             public string Text_Trailing // For editing...
            {
                get
                {
                    return _strText_Trailing;
                }
                set
                {
                    _strText_Trailing = value;
                }
            }
            public int SelectionStart
            {
                get
                {
                    return _intSelectionStart;
                }
            }
            /// <summary>
            /// Fourteen zero-padded digits from year to second, so ordinal string order matches
            /// time order. For example, month 3 becomes 03 and hour 9 becomes 09.
            /// classEditRecall_FileSystem writes this form and binary-searches on it.
            /// </summary>
            public string DateTimeStamp_Storage
            {
                get
                {
                    string strYear = year.ToString("0000");
                    string strMonth = month.ToString("00");
                    string strDay = day.ToString("00");
                    string strHour = hour.ToString("00");
                    string strMinute = minute.ToString("00");
                    string strSecond = second.ToString("00");
                    string strDateTimeStamp = strYear + strMonth + strDay + strHour + strMinute + strSecond;
                    return strDateTimeStamp;
                }
            }

            /// <summary>
            /// The same fields with separators, plus the caret position in brackets.
            /// Entry_ByIndex's positional parse can read this layout, since it only looks at fixed
            /// offsets.
            /// </summary>
            public string DateTimeStamp_Display// Nice to look at, when you don't need to push precision timestamps.
            {
                get
                {
                    string strYear = year.ToString("0000") + "/" + month.ToString("00") + "/" + day.ToString("00");
                    string strTime = hour.ToString("00") + ":" + minute.ToString("00") + ":" + second.ToString("00");
                    string strDateTimeStamp = strYear + " " + strTime + " (" + SelectionStart.ToString() + ")";
                    return strDateTimeStamp;
                }
            }
            #region DateTimeStampfields

            /// <summary>
            /// Setting the year also writes it to classDebug.instance.Counter_1.
            /// </summary>
            public int year
            {
                get
                {
                    return _intyear;
                }
                set
                {
                    _intyear = value;
                    classDebug.instance.Counter_1 = _intyear;
                }
            }

            /// <summary>
            /// Out-of-range values are dropped silently and the field keeps its prior value. Zero
            /// is accepted for month and day.
            /// </summary>
            public int month
            {
                get
                {
                    return _intmonth;
                }
                set
                {
                    if (value >= 0 && value <= 12) _intmonth = value;
                }
            }
            public int day
            {
                get
                {
                    return _intday;
                }
                set
                {
                    if (value >= 0 && value <= 31) _intday = value;

                }
            }
            public int hour
            {
                get
                {
                    return _inthour;
                }
                set
                {
                    if (value >= 0 && value < 24) _inthour = value;
                }
            }
            public int minute
            {
                get
                {
                    return _intminute;
                }
                set
                {
                    if (value >= 0 && value < 60) _intminute = value;

                }
            }
            public int second
            {
                get
                {
                    return _intsecond;
                }
                set
                {
                    if (value >= 0 && value < 60) _intsecond = value;
                }
            }
            #endregion
            #region privates

            private string _strRtf = "";
            private bool bolIsPolishTableSourced = false;
            private string _strText_Leading = "";
            private string _strText_Trailing = "";
            private int _intSelectionStart = 0;

            /// <summary>
            /// Placeholder values for entries built with the parameterless constructor; the other
            /// constructor overwrites them with the current time.
            /// </summary>
            private int _intyear = 1845;
            private int _intmonth = 05;
            private int _intday = 17;
            private int _inthour = 12;
            private int _intminute = 00;
            private int _intsecond = 00;
            #endregion

            public classEditRecall_Entry()
            {
            }
            /// <summary>
            /// Stamps the entry with the local time at construction. Entry_ByIndex then overwrites
            /// the stamp with the stored one.
            /// </summary>
            public classEditRecall_Entry(string strRtf, int intSelectionStart, bool bolIsPolishTable)
            {
                _strRtf = strRtf;
                _intSelectionStart = intSelectionStart;
                DateTime dtNow = DateTime.Now;
                year = dtNow.Year;
                month = dtNow.Month;
                day = dtNow.Day;
                hour = dtNow.Hour;
                minute = dtNow.Minute;
                second = dtNow.Second;
                IsPolishTableSourced = bolIsPolishTable;
            }
        }

        public enum enuDateTimeStampFields { Year, Month, Day, Hour, Minute, Second };
    }
}
