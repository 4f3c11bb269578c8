/*
 * Lets the user mark a block of lines in the editor's rich text box, drag a vertical column
 * boundary across it, and then rewrite the leading part of each line to a chosen number of spaces
 * while keeping the box's RTF formatting. Mouse and key handlers on the text box and on its
 * overlay picture box drive a four-state machine (Idle, mseSelect, mseHold, mseAdjustWidth) held
 * in eFSM_WordColumnTab. The state's setter builds the preview images on entering mseHold and
 * calls SetText on the return to Idle. Capture snaps a character range to whole visual lines and
 * splits it into classLine objects, each cut at the pixel column Width. Space widths are measured
 * by laying out long runs of spaces in hidden static RichTextBox controls guarded by semaphores,
 * and the last measured space count (SpaceMeasure_LastIndex) becomes the padding SetText writes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Wordinator
{
    /// <summary>
    /// One instance is bound to one panelEditor, appended to the static lstInstances list and given
    /// the next sequential ID. Its capture, state and images live in instance fields, while the
    /// measuring text boxes and their semaphores are static and shared by every instance.
    /// </summary>
    public class classWordColumn_Tab
    {
        #region === Variables ======================
        /// <summary>
        /// Pixel X at or below which CanVerseReset reports true, so in mseHold the cursor becomes
        /// an I-beam near the left edge of the text box.
        /// </summary>
        const int conVerseResetMin = 5;
        /// <summary>
        /// Time of the last left mouse-down seen by DoubleClickDetected; the default value lies far
        /// in the past, so the very first press never counts as a double click.
        /// </summary>
        DateTime dtMouseDownPrevious = new DateTime();
        /// <summary>
        /// Binary semaphore shared by Rtx_MouseMove and picVeneer_MouseMove, so only one of them
        /// updates ptMouseRtx, Width and the cursor at a time.
        /// </summary>
        Semaphore semRTX_MouseMove = new Semaphore(1, 1);
        
        /// <summary>
        /// Overlay picture box owned by the editor panel; the constructor hooks its mouse events
        /// next to those of rtx.
        /// </summary>
        public PictureBox picVeneer
        {
            get
            {
                return pnlEditor.picVeneer;
            }

        }

        #region Properties
        #region Debug
        void Debug()
        {
            Debug("");
        }
        /// <summary>
        /// Prints the given text followed by the current state name, for example "drag : mseHold".
        /// </summary>
        void Debug(string strText)
        {
            System.Diagnostics.Debug.Print(strText + " : " + eFSM_WordColumnTab.ToString());
        }
        #endregion

        #region Capture
        /// <summary>
        /// Records one capture: the snapped start and end character indices in rtx.Text and the
        /// pixel column width, with -1 meaning not yet set. VerseReset reads it to capture the same
        /// range again at a new width.
        /// </summary>
        [Serializable]
        public class classCapture
        {
            #region Variables

            int _intindex_Start = -1;
            int _intindex_end = -1;
            int _intWidth = -1;
            bool bolToggle = false;

            #endregion

            #region Constructor
            public classCapture()
            {
            }

            /// <summary>
            /// Stores the raw arguments; Capture overwrites the indices with the snapped line
            /// bounds only when the snapped range is valid.
            /// </summary>
            public classCapture(int start, int end, int width)
            {
                index_Start = start;
                index_end = end;
                Width = width;
            }
            #endregion

            #region Properties
            public int index_Start
            {
                get
                {
                    return _intindex_Start;
                }
                set
                {
                    _intindex_Start = value;
                }
            }
            public int index_end
            {
                get
                {
                    return _intindex_end;
                }
                set
                {
                    _intindex_end = value;
                }
            }
            public int Width
            {
                get
                {
                    return _intWidth;
                }
                set
                {
                    _intWidth = value;
                }
            }
            public bool Toggle
            {
                get
                {
                    return bolToggle;
                }
                set
                {
                    bolToggle = value;
                }
            }
            #endregion
        }
        /// <summary>
        /// Last capture made by a mouse-up over the overlay in mseSelect or by Shift+Return; null
        /// when Capture rejected the indices.
        /// </summary>
        classCapture _cCapture = null;
        public classCapture cCapture
        {
            get
            {
                return _cCapture;
            }
            set
            {
                _cCapture = value;
            }
        }
        #endregion

        #region SpaceMeasure
        static char Char_Space = ' ';
        static char Char_NL = '\n';
        /// <summary>
        /// Hidden box shared by every instance for rtxWorker_getSpacePositions; semRtxWorker lets
        /// only one caller lay it out at a time.
        /// </summary>
        static RichTextBox rtxWorker = new RichTextBox();
        static Semaphore semRtxWorker = new Semaphore(1, 1);
        /// <summary>
        /// Static flag: while it is false, every read of bmpHashMarks repaints the ruler. Because
        /// it is shared, a font change in one instance makes every instance repaint.
        /// </summary>
        static bool bolHashTagBmp_Valid = false;
        /// <summary>
        /// Second hidden box, used by WidthFromSpaces and SpaceMeasureFromPoint under
        /// semStaticSpaces; each call refills it with 4096 spaces in rtx's selection font.
        /// </summary>
        static RichTextBox rtxStaticSpaces = new RichTextBox();
        static Semaphore semStaticSpaces = new Semaphore(1, 1);
        Font _fntSpaceMeasure = new Font("arial", 10);
        /// <summary>
        /// Cached X positions of consecutive spaces in fntSpaceMeasure; an empty list means not yet
        /// measured.
        /// </summary>
        List<int> _lstSpacesMeasures = new List<int>();
        /// <summary>
        /// Space count from the most recent WidthFromSpaces or SpaceMeasureFromPoint call; SetText
        /// pads every captured line with this many spaces, so any call to those two methods changes
        /// the edit.
        /// </summary>
        int _SpaceMeasure_LastIndex_ = 0;
        int _SpaceMeasure_FirstIndex_ = 0;

        public Font fntSpaceMeasure
        {
            get
            {
                return _fntSpaceMeasure;
            }
            set
            {
                // Only a real change drops the cached positions and invalidates the ruler, so both
                // are rebuilt in the new font on their next read.
                if (_fntSpaceMeasure != value)
                {
                    _fntSpaceMeasure = value;
                    _lstSpacesMeasures.Clear();
                    HashTagBmp_Valid = false;
                }
            }
        }

        public static bool HashTagBmp_Valid
        {
            get
            {
                return bolHashTagBmp_Valid;
            }
            set
            {
                if (bolHashTagBmp_Valid != value)
                {
                    bolHashTagBmp_Valid = value;

                }
            }
        }
        public List<int> lstSpacesMeasures
        {
            get
            {
                // Measures lazily: the first read after the list is cleared lays out the spaces,
                // and later reads return the cached list.
                if (_lstSpacesMeasures.Count == 0) _lstSpacesMeasures = rtxWorker_getSpacePositions(fntSpaceMeasure);
                return _lstSpacesMeasures;
            }
        }
        public int SpaceMeasure_LastIndex
        {
            get
            {
                return _SpaceMeasure_LastIndex_;
            }
            set
            {
                _SpaceMeasure_LastIndex_ = value;
            }
        }
        public int SpaceMeasure_FirstIndex
        {
            get
            {
                return _SpaceMeasure_FirstIndex_;
            }
            set
            {
                _SpaceMeasure_FirstIndex_ = value;
            }
        }
        /// <summary>
        /// Converts a space count to a pixel X. The hidden box holds only spaces, at zoom 1 and
        /// screen width, so the X of character index n lies n space widths past the first
        /// character's X; with 4-pixel spaces, 10 gives that X plus 40. A count below 1 returns 0
        /// without touching SpaceMeasure_LastIndex, while a layout exception returns 0 but still
        /// stores the count.
        /// </summary>
        public int WidthFromSpaces(int intNumSpaces)
        {
            if (intNumSpaces < 1) return 0;
            semStaticSpaces.WaitOne();
            int x = 0;
            try
            {
                if (!rtxStaticSpaces.IsHandleCreated) rtxStaticSpaces.CreateControl(); // Mono lays text out only once a handle exists
                rtxStaticSpaces.Font = rtx.SelectionFont;
                rtxStaticSpaces.ZoomFactor = 1;
                rtxStaticSpaces.Text = "".PadRight(4096, ' ');
                rtxStaticSpaces.Width = Screen.PrimaryScreen.Bounds.Width;
                Point pt = rtxStaticSpaces.GetPositionFromCharIndex(intNumSpaces);
                x = pt.X;
            }
            catch (Exception)
            {
            }
            // The empty catch swallows any layout error, so execution always reaches this release.
            semStaticSpaces.Release();
            SpaceMeasure_LastIndex = intNumSpaces;
            return x;
        }
        /// <summary>
        /// Inverse of WidthFromSpaces: lays out the same run of spaces and returns the character
        /// index at ptMouse.X on the first row, that is, how many space widths fit left of that X.
        /// Only X is used; a negative X or an exception gives 0. The result is stored in
        /// SpaceMeasure_LastIndex as well.
        /// </summary>
        public int SpaceMeasureFromPoint(Point ptMouse)
        {
            semStaticSpaces.WaitOne();
            int intNumSpaces = 0;
            try
            {
                if (ptMouse.X >= 0)
                {
                    if (!rtxStaticSpaces.IsHandleCreated) rtxStaticSpaces.CreateControl(); // Mono lays text out only once a handle exists
                    rtxStaticSpaces.Font = rtx.SelectionFont;
                    rtxStaticSpaces.ZoomFactor = 1;
                    rtxStaticSpaces.Text = "".PadRight(4096, ' ');
                    // Widens the box to 100 pixels past the point when the point lies beyond its
                    // right edge, so the hit test falls inside the box.
                    if (rtxStaticSpaces.Width < ptMouse.X) rtxStaticSpaces.Width = ptMouse.X + 100;
                    intNumSpaces = rtxStaticSpaces.GetCharIndexFromPosition(new Point(ptMouse.X, 0));
                }
            }
            catch (Exception)
            {
            }

            SpaceMeasure_LastIndex = intNumSpaces;
            semStaticSpaces.Release();

            return intNumSpaces;
        }
        /// <summary>
        /// Lays out 1024 spaces in the given font in the shared worker box and records the X of
        /// each character index in order, stopping when the text ends or once a recorded X reaches
        /// the primary screen width. The width test runs before the next position is read, so the
        /// last entry can be at or past the screen width; bmpHashMarks also bounds its loop by the
        /// bitmap width.
        /// </summary>
        private static List<int> rtxWorker_getSpacePositions(Font fnt)
        {
            semRtxWorker.WaitOne();

            #region Get centered Points betwen spaces
            int intLength = 1024;
            List<int> lstPositions = new List<int>();

            if (!rtxWorker.IsHandleCreated) rtxWorker.CreateControl(); // Mono lays text out only once a handle exists
            rtxWorker.Text = "".PadLeft(intLength, ' ');
            rtxWorker.SelectAll();
            rtxWorker.SelectionFont = fnt;
            rtxWorker.Width = Screen.PrimaryScreen.WorkingArea.Width;
            Point pt = new Point();
            int intWidth = Screen.PrimaryScreen.Bounds.Width;
            for (int index = 0; pt.X < intWidth && index < rtxWorker.Text.Length; index++)
            {
                pt = rtxWorker.GetPositionFromCharIndex(index);
                lstPositions.Add(pt.X);
            }
            #endregion

            semRtxWorker.Release();

            return lstPositions;
        }
        /// <summary>
        /// For use in MouseDown
        /// </summary>
        public static bool MouseOverSpaces(object sender, MouseEventArgs e)
        {
            // Returns true only when the character under the point and the one after it are both
            // spaces. The upper bound stops one short of the end so that index + 1 stays inside
            // the text; a point over the last character gives false.
            RichTextBox rtx = (RichTextBox)sender;

            int index = rtx.GetCharIndexFromPosition(new Point(e.X, e.Y));
            if (index >= 0 && index < rtx.Text.Length - 1)
            {
                char ch0 = rtx.Text[index];
                char ch1 = rtx.Text[index + 1];
                return ch0 == Char_Space && ch1 == Char_Space;
            }
            return false;
        }
        #endregion
        #region SOURCE DATA
        /// <summary>
        /// Writes the column edit into rtx. Each line's NumSpaces is first reset to
        /// SpaceMeasure_LastIndex. Then, on an RTF copy, each line's cut is replaced by NumSpaces
        /// spaces followed by DeletedText, and the copy's RTF is pasted back over the whole box so
        /// formatting survives. Afterwards the line list is cleared, the grammar cursor follows the
        /// caret and the veneer is hidden.
        /// </summary>
        private void SetText()
        {
            if (cLine_First == null) return;

            cLine_First.Set_NumSpaceToIntendedWidth();


            if (lstLines.Count > 0)
            {
                #region RTF Patch
                using (RichTextBox rtxSource = new RichTextBox())
                {

                    // Counts the trailing newlines before the paste, so that any extra ones
                    // produced by the RTF round trip can be removed afterwards.
                    int intTrailingNL = rtx.TextLength - rtx.Text.TrimEnd('\n').Length;
                    rtxSource.Rtf = rtx.Rtf;
                    // Patches run from the last line to the first. intIndex_Capture holds offsets
                    // in the unedited text, and editing a later line never moves an earlier one;
                    // forward order would shift every following offset by the change in length.
                    for (int index = lstLines.Count - 1; index >= 0; index--)
                    {
                        classLine cLine = lstLines[index];
                        // The length replaced is the cut made in Text_Set, not the current
                        // NumSpaces, which Set_NumSpaceToIntendedWidth may just have changed. For
                        // example, with a cut of 6, NumSpaces 10 and DeletedText "ab", 6
                        // characters are replaced by 12.
                        rtxSource.Select(cLine.intIndex_Capture, cLine.Text_SOURCE.Length - cLine.Text.Length);
                        String strPatchText = "".PadLeft(cLine.NumSpaces, ' ') + cLine.DeletedText;
                        rtxSource.SelectedText = strPatchText;
                        rtxSource.SelectionLength = 0;
                    }

                    // Remembers the selection and the character at the top-left corner, so that
                    // the paste leaves neither the view nor the caret moved.
                    int intSelectStartPrev = rtx.SelectionStart;
                    int intSelectLengthPrev = rtx.SelectionLength;
                    int intIndexPrev = rtx.GetCharIndexFromPosition(new Point());

                    rtxSource.SelectAll();
                    rtx.SelectAll();
                    rtx.SelectedRtf = rtxSource.SelectedRtf;
                    int intExcessNL = (rtx.TextLength - rtx.Text.TrimEnd('\n').Length) - intTrailingNL; // Mono's Rtf adds paragraph ends
                    // Deletes only the surplus newlines at the very end: with 1 trailing newline
                    // before the paste and 3 after it, the last 2 are removed.
                    if (intExcessNL > 0) { rtx.Select(rtx.TextLength - intExcessNL, intExcessNL); rtx.SelectedText = ""; }
                    int intIndexTest = rtx.GetCharIndexFromPosition(new Point());
                    // If a different character now sits at the top-left, the view is scrolled back
                    // by putting the caret on the old top character; only then is the old
                    // selection restored.
                    if (intIndexTest != intIndexPrev)
                    {
                        rtx.Select(intIndexPrev, 0);
                        rtx.ScrollToCaret();
                    }
                    rtx.Select(intSelectStartPrev, intSelectLengthPrev);
                }
                #endregion
            }
            // While the polish table keeps focus, an edit-recall image is captured, and the table
            // editor's save button is set toggled when that editor is visible.
            if (groupboxPolishTable.PolishTable_RetainsFocus)
            {
                classEditRecall_Capture.CaptureImage();
                if (pnlPolishTableEditor.Visible)
                {
                    pnlPolishTableEditor.ToolBar.btnPolishTable_Save.Toggled = true;
                }
            }

            // Clearing the lines makes cLine_First null, so the draw callbacks and Images_Create
            // do nothing until the next successful Capture.
            lstLines.Clear();

            // Repair grammar cursor
            if (pnlEditor.cGrammar != null)
            {
                pnlEditor.cGrammar.Index = rtx.SelectionStart;
            }
            rtx.SelectionLength = 0;

            picVeneer_Hide();
        }

        /// <summary>
        /// Editor panel of the polish table group box, reached statically and therefore the same
        /// for every instance.
        /// </summary>
        static panelEditor pnlPolishTableEditor
        {
            get
            {
                return groupboxPolishTable.pnlEditor;
            }
        }
        #endregion
        #region feature
        public static List<classWordColumn_Tab> lstInstances = new List<classWordColumn_Tab>();
        private static int intID = 0;
        /// <summary>
        /// Field initializers run once per construction, so instances get IDs 0, 1, 2 and so on in
        /// creation order.
        /// </summary>
        private int _ID = intID++;
        public int ID
        {
            get
            {
                return _ID;
            }
        }
        #endregion
        #region chip
        /// <summary>
        /// States of the column tool. Idle waits for a press; mseSelect follows a drag that marks
        /// lines; mseHold shows the preview and waits for a grab, a key or a release;
        /// mseAdjustWidth moves the column while the button is held.
        /// </summary>
        public enum enuFSM_WordColumnTab
        {
            Idle,
            mseSelect,
            mseHold,
            mseAdjustWidth,
            _numFSM,
        }
        enuFSM_WordColumnTab _eFSM_WordColumnTab = enuFSM_WordColumnTab.Idle;
        public enuFSM_WordColumnTab eFSM_WordColumnTab
        {
            get
            {
                return _eFSM_WordColumnTab;
            }
            set
            {
                // Changes are ignored while Toggle is off or when the value does not change. The
                // first switch chooses exit actions by the old state and the second applies them
                // on entry to the new one. The preview is built only when mseHold is entered from
                // Idle or mseSelect, and SetText runs only when Idle is entered from mseHold or
                // mseAdjustWidth with lines captured; moving between mseHold and mseAdjustWidth
                // keeps the preview and writes nothing.
                if (value != _eFSM_WordColumnTab && Toggle)
                {
                    bool bolShowVeneer = false;
                    bool bolSetText = false;
                    switch(_eFSM_WordColumnTab)
                    {
                        case enuFSM_WordColumnTab.Idle:
                            switch (value)
                            {
                                case enuFSM_WordColumnTab.mseHold:
                                    bolShowVeneer = true;
                                    break;
                                case enuFSM_WordColumnTab.mseSelect:
                                    // Entering mseSelect is refused, and the state stays Idle,
                                    // unless the start point is over two spaces and every
                                    // character from the line start up to it is a space. On the
                                    // line "    word" a press on the second space passes, while a
                                    // press on the spaces of "ab  cd" fails at the 'b'.
                                    if (!MouseOverSpaces(rtx, new MouseEventArgs(MouseButtons.Left, 1, ptMouse_Select_Start.X, ptMouse_Select_Start.Y, 0))) return;
                                    int index = rtx.GetCharIndexFromPosition(ptMouse_Select_Start);
                                    while (index > 0)
                                    {
                                        char ch = rtx.Text[--index];
                                        if (ch == Char_NL) break;
                                        if (ch != ' ') return;
                                    }
                                    break;
                            }
                            break;
                        case enuFSM_WordColumnTab.mseAdjustWidth:
                            bolSetText = true;
                            break;
                        case enuFSM_WordColumnTab.mseHold:
                            bolSetText = true;
                            break;
                        case enuFSM_WordColumnTab.mseSelect:
                            bolShowVeneer = true;
                            break;
                    }
                    _eFSM_WordColumnTab = value;
                    switch (_eFSM_WordColumnTab)
                    {
                        case enuFSM_WordColumnTab.Idle:
                            if (bolSetText && cLine_First != null)
                            {
                                SetText();
                            }
                            // The keyboard panel state follows the tool: idle on the return to
                            // Idle, and WordColumnTab while holding or adjusting.
                            panelKeyboard.eState = panelKeyboard.enuKeyboard_States.idle;
                            break;
                        case enuFSM_WordColumnTab.mseHold:
                            if (bolShowVeneer)
                            {
                                picVeneer_Show();
                            }

                            panelKeyboard.eState = panelKeyboard.enuKeyboard_States.WordColumnTab;
                            break;
                        case enuFSM_WordColumnTab.mseSelect:
                            break;
                        case enuFSM_WordColumnTab.mseAdjustWidth:
                            panelKeyboard.eState = panelKeyboard.enuKeyboard_States.WordColumnTab;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the three preview bands that DrawGraphicsDelegate_WordColumnTab paints while in
        /// mseHold or mseAdjustWidth.
        /// </summary>
        private void picVeneer_Show()
        {
            Images_Create();
        }
        /// <summary>
        /// Hiding only asks the editor's text box to refresh its graphics; the band bitmaps stay in
        /// their fields.
        /// </summary>
        private void picVeneer_Hide()
        {
            pnlEditor.rtx.Graphics_Refresh();
        }
        #region Images
        /// <summary>
        /// One-pixel-high ruler as wide as the primary screen, with a dot at the X of each measured
        /// space: black at every fifth index (0, 5, 10 and so on) and gray in between, on a
        /// background that is then made transparent. The bitmap is allocated once and repainted on
        /// each read while HashTagBmp_Valid is false.
        /// </summary>
        public Bitmap bmpHashMarks
        {
            get
            {
                if (_bmpHashMarks == null)
                {
                    _bmpHashMarks = new Bitmap(Screen.PrimaryScreen.Bounds.Width, 1);
                }
                if (!bolHashTagBmp_Valid)
                {
                    Color[] lstHashColor = new Color[] { Color.Gray, Color.Black };

                    Color clrUnused = Color.White;
                    using (Graphics g = Graphics.FromImage(_bmpHashMarks))
                    {
                        g.FillRectangle(new SolidBrush(clrUnused), new RectangleF(0, 0, _bmpHashMarks.Width, _bmpHashMarks.Height));
                    }
                    // Stops at the end of the positions or at the first position beyond the
                    // bitmap's width, so SetPixel stays in range.
                    for (int i = 0; i < lstSpacesMeasures.Count && lstSpacesMeasures[i] < _bmpHashMarks.Width; i++)
                    {
                        Color clr = i % 5 == 0 ? lstHashColor[1] : lstHashColor[0];
                        int intPixel = lstSpacesMeasures[i];
                        _bmpHashMarks.SetPixel(intPixel, 0, clr);
                    }
                    _bmpHashMarks.MakeTransparent(clrUnused);

                }
                return _bmpHashMarks;
            }
        }
        Bitmap _bmpHashMarks = null;
        /// <summary>
        /// Green one-pixel pen used for the selection frame.
        /// </summary>
        Pen _pDrawRectangle = new Pen(Color.Green, 1.0f);
        Pen pDrawRectangle
        {
            get
            {
                return _pDrawRectangle;
            }
            set
            {
                _pDrawRectangle = value;
            }
        }
        Pen _pDrawLine = new Pen(Color.Red, 3.0f);
        Pen pDrawLine
        {
            get
            {
                return _pDrawLine;
            }
            set
            {
                _pDrawLine = value;
            }
        }
        /// <summary>
        /// Draw callback for the selection frame. In mseSelect the rectangle runs from the left
        /// edge at the drag's start Y to the current mouse point; in the other states it frames the
        /// captured lines from the left edge across Width pixels. It returns false without drawing
        /// when the box is disposed, no lines are captured, or the stored selection lies outside
        /// the text.
        /// </summary>
        public Boolean DrawGraphicsDelegate_WordColumnTab_DrawFrame(ref Graphics g, ref Object obj)
        {
            if (rtx == null || rtx.IsDisposed) return false;

            switch (eFSM_WordColumnTab)
            {
                case enuFSM_WordColumnTab.mseSelect:
                    {
                        Point ptStart = new Point(0, ptMouse_Select_Start.Y);
                        Point ptEnd = new Point(ptMouseRtx.X, ptMouseRtx.Y);
                        Point pt0 = ptStart;
                        Point pt1 = ptEnd;
                        Rectangle rct = new Rectangle(pt0, new Size(pt1.X - pt0.X, pt1.Y - pt0.Y));
                        g.DrawRectangle(pDrawRectangle, rct);
                    }
                    break;
                default:
                    {
                        if (cLine_First == null) return false;
                        if (Selection_Start < 0 || Selection_Start + Selection_Length > rtx.Text.Length) return false;

                        Point pt0 = rtx.GetPositionFromCharIndex(Selection_Start);
                        Point pt1 = rtx.GetPositionFromCharIndex(Selection_Start + Selection_Length);
                        Point pt2 = pt0;
                        Point pt3 = pt1;
                        Rectangle rct = new Rectangle(0, pt2.Y, Width, pt3.Y + cLine_Last.Font.Height);
                        g.DrawRectangle(pDrawRectangle, rct);
                    }
                    break;
            }
            return true;
        }
        /// <summary>
        /// Paint callback for the preview. In mseHold and mseAdjustWidth it clears the box to the
        /// saved back color, draws bmpTop at the origin, bmpText at X = Width just below it, and
        /// bmpBottom under that. In other states, or before Images_Create has built the bands, it
        /// returns false.
        /// </summary>
        public Boolean DrawGraphicsDelegate_WordColumnTab(ref Graphics g, ref Object obj)
        {
            if (bmpVeneer == null || cLine_First == null || bmpTop == null || bmpText == null || bmpBottom == null) return false;
            switch (eFSM_WordColumnTab)
            {
                case enuFSM_WordColumnTab.mseHold:
                case enuFSM_WordColumnTab.mseAdjustWidth:
                    g.FillRectangle(new SolidBrush(clrBackColor), new RectangleF(0, 0, rtx.Width, rtx.Height));
                    Point pt0 = new Point(0, 0);
                    g.DrawImage(bmpTop, pt0);
                    Point pt1 = new Point(Width, pt0.Y + bmpTop.Height);
                    Point pt2 = new Point(Width, bmpTop.Height + pt0.Y);
                    g.DrawImage(bmpText, pt2);
                    PointF pt3 = new PointF(pt0.X, pt2.Y + bmpText.Height);
                    g.DrawImage(bmpBottom, pt3);
                    return true;
                default:
                    return false;
            }
        }
        Bitmap bmpVeneer
        {
            get
            {
                return rtx.bmpVeneer;
            }
        }
        Bitmap _bmpTop = null;
        Bitmap bmpTop
        {
            get
            {
                return _bmpTop;
            }
            set
            {
                _bmpTop = value;
            }
        }
        Bitmap _bmpBottom = null;
        Bitmap bmpBottom
        {
            get
            {
                return _bmpBottom;
            }
            set
            {
                _bmpBottom = value;
            }
        }
        Bitmap _bmpText = null;
        Bitmap bmpText
        {
            get
            {
                return _bmpText;
            }
            set
            {
                _bmpText = value;
            }
        }
        /// <summary>
        /// Cuts a snapshot of rtx into three horizontal bands. bmpTop copies everything above the
        /// captured lines, bmpText copies the captured lines from X = Width to the right edge with
        /// a red edge at its left, and bmpBottom copies the rest below. Because the paint callback
        /// puts the bands back at their places over a plain fill, the text left of the column on
        /// the captured lines disappears. The ruler is stamped on the last row of the top band and
        /// the first row of the bottom band.
        /// </summary>
        private void Images_Create()
        {
            if (cLine_First == null) return;
            // Same size as rtx; used only to size the bottom band.
            Size szBmp = new Size((int)(((float)rtx.Width) * 1f), (int)(((float)rtx.Height) * 1f));
            using (Bitmap bmpText = new Bitmap(rtx.Width, rtx.Height))
            {
                rtx.DrawToBitmap(bmpText, new Rectangle(0, 0, rtx.Width, rtx.Height));
                Point pt0 = rtx.GetPositionFromCharIndex(Selection_Start);
                Point pt1 = rtx.GetPositionFromCharIndex(Selection_Start + Selection_Length);
                // Adds one line height to the position after the selection, so that the band
                // includes the whole last line.
                pt1.Y += (int)cLine_Last.szSingleSpace.Height;
                Point pt2 = pt0;
                Point pt3 = pt1;
                pt3.X = Width;
                string str0 = rtx.Text.Substring(_intSelection_Start, _intSelection_Length);
                Point pt4 = new Point(Width, pt2.Y);
                // The middle band's height is the selection's vertical span plus 3 pixels: from Y
                // 40 to Y 100 it is 63 pixels tall, and the bottom band then starts at 40 + 63 =
                // 103.
                Size szRect = new Size(Width, (int)(pt3.Y - pt2.Y + 3));
                Size szEraseR = new Size(rtx.Width, pt2.Y);
                // A bitmap cannot be zero-sized, so the top band is at least 1 pixel tall even
                // when the selection starts at Y 0.
                if (szEraseR.Width < 1) szEraseR.Width = 1;
                if (szEraseR.Height < 1) szEraseR.Height = 1;
                Bitmap bmpEraseR = new Bitmap(szEraseR.Width, szEraseR.Height);
                Size szEraseT = new Size(bmpText.Width, pt2.Y);
                Point pt5 = new Point(0, 0);
                // The middle band's width is the box width minus Width, so Width must be below the
                // box width for this bitmap to be created.
                Size szShow = new Size(bmpText.Width - szRect.Width, szRect.Height);
                Bitmap bmpShow = new Bitmap(szShow.Width, szShow.Height);
                Point pt6 = new Point(0, bmpEraseR.Height + bmpShow.Height);
                Size szEraseB = new Size(bmpText.Width, szBmp.Height - pt6.Y);
                if (szEraseB.Height < 1) szEraseB.Height = 1;
                if (szEraseB.Width < 1) szEraseB.Width = 1;
                Bitmap bmpEraseB = new Bitmap(szEraseB.Width, szEraseB.Height);
                using (Graphics gTop = Graphics.FromImage(bmpEraseR))
                using (Graphics gMid = Graphics.FromImage(bmpShow))
                using (Graphics gBot = Graphics.FromImage(bmpEraseB))
                {
                    Rectangle rctSource0 = new Rectangle(new Point(0, 0), szEraseT);
                    Rectangle rctTarget0 = new Rectangle(new Point(0, 0), szEraseT);
                    // This DrawImage overload takes the destination rectangle before the source,
                    // so the rectangles named Source are the destinations: each band is filled
                    // from its own origin with its region of the snapshot.
                    gTop.DrawImage(bmpText, rctSource0, rctTarget0, GraphicsUnit.Pixel);

                    Rectangle rctTarget1 = new Rectangle(pt4, szShow);
                    Rectangle rctSource1 = new Rectangle(new Point(0, 0), szShow);
                    gMid.DrawImage(bmpText, rctSource1, rctTarget1, GraphicsUnit.Pixel);
                    // Marks the column at the band's left edge, which the paint callback draws at
                    // X = Width.
                    gMid.DrawLine(new Pen(Color.Red, 3.0f), new Point(0, 0), new Point(0, rctSource1.Height));

                    Rectangle rctTarget2 = new Rectangle(pt6, szEraseB);
                    Rectangle rctSource2 = new Rectangle(new Point(0, 0), szEraseB);
                    gBot.DrawImage(bmpText, rctSource2, rctTarget2, GraphicsUnit.Pixel);
                    Rectangle rctSource3 = new Rectangle(0, 0, bmpHashMarks.Width, bmpHashMarks.Height);
                    // The whole screen-wide ruler is scaled into the top band's width along its
                    // bottom row; in the bottom band it is drawn into the first row.
                    Rectangle rctTarget3 = new Rectangle(0, bmpEraseR.Height - bmpHashMarks.Height, bmpEraseR.Width, bmpHashMarks.Height);
                    gTop.DrawImage(bmpHashMarks, rctTarget3, rctSource3, GraphicsUnit.Pixel);
                    Rectangle rctSource4 = new Rectangle(0, 0, bmpEraseR.Width, bmpHashMarks.Height);
                    gBot.DrawImage(bmpHashMarks, rctSource4, rctSource3, GraphicsUnit.Pixel);
                }
                // The new bands replace the old ones in the fields; the snapshot itself is
                // disposed when the using block ends.
                bmpTop = bmpEraseR;
                bmpBottom = bmpEraseB;
                this.bmpText = bmpShow;
            }
        }
        #endregion
        #endregion
        #region Toggle Changed
        /// <summary>
        /// Raised by Toggle after the new value is stored, with this instance as the sender.
        /// </summary>
        public EventHandler eventToggle_Changed
        {
            get
            {
                return _eventToggle_Changed;
            }
            set
            {
                _eventToggle_Changed = value;
            }
        }
        EventHandler _eventToggle_Changed = null;
        /// <summary>
        /// Back color of rtx, saved when the tool is turned on and restored when it is turned off;
        /// it is also the fill behind the preview.
        /// </summary>
        Color clrBackColor = Color.White;
        bool __bolToggle__ = false;
        /// <summary>
        /// Turns the tool on or off; while it is off, every handler and state change is ignored.
        /// Graphics refresh is disabled during the switch. An exception is swallowed before the new
        /// value is stored, which leaves Toggle unchanged and the event unraised.
        /// </summary>
        public bool Toggle
        {
            get { return __bolToggle__; }
            set
            {
                if (__bolToggle__ != value)
                {
                    pnlEditor.DisableGraphicsRefresh = true;
                    #region try import

                    try
                    {
                        if (value)
                        {
                            #region Visible area only, will crash if source is exceptionally large
                            //
                            // remember selection: compare, if not connected then adjust view
                            //
                            int intIndex0 = rtx.GetCharIndexFromPosition(new Point(0, 1));
                            // The top and bottom visible characters are taken 1 pixel below the
                            // top edge and 15 pixels above the bottom edge.
                            int intIndex1 = rtx.GetCharIndexFromPosition(new Point(0, rtx.Height - 15));
                            int intIndexCurrentSelection = rtx.SelectionStart;
                            // The caret ends on the top visible character, unless the old caret
                            // lay strictly between the top and bottom ones, in which case it is
                            // put back.
                            rtx.Select(intIndex1, 0);
                            rtx.Select(intIndex0, 0);
                            if (intIndexCurrentSelection > intIndex0 && intIndexCurrentSelection < intIndex1)
                                rtx.Select(intIndexCurrentSelection, 0);


                            rtx.Focus();
                            clrBackColor = rtx.BackColor;
                            // The PeachPuff background stays while the tool is on.
                            rtx.BackColor = Color.PeachPuff;
                            pnlEditor.ToolBar.Buttons_Draw();
                            #endregion
                        }
                        else
                        {
                            // The state is reset while __bolToggle__ is still true, because the
                            // eFSM_WordColumnTab setter ignores changes once Toggle is off; this
                            // order lets a pending mseHold or mseAdjustWidth edit still be written
                            // by SetText.
                            eFSM_WordColumnTab = enuFSM_WordColumnTab.Idle;
                            rtx.BackColor = clrBackColor;

                            #region Mark texts for resetting
                            if (rtx.Parent != null)
                            {
                                // The cast expects rtx to sit directly in a panelEditor; any other
                                // parent throws, and the catch swallows it, so Toggle stays on.
                                panelEditor rtxParent = (panelEditor)rtx.Parent;
                                classEncapsulateText cText = rtxParent.cGrammar.cEncapText;
                                if (cText != null)
                                {
                                    cText.eFSM_DrawStage = classEncapsulateText.enuFSM_DrawPoints.DetermineType_1_Init;
                                }
                            }
                            #endregion
                        }

                        __bolToggle__ = value;
                        if (eventToggle_Changed != null)
                        {
                            eventToggle_Changed(this, new EventArgs());
                        }
                    }
                    catch(Exception)
                    {
                    }
                    #endregion
                    pnlEditor.DisableGraphicsRefresh = false;
                }
            }
        }
        #endregion
        /// <summary>
        /// Half-width in pixels of the zone around Width in which CanGrab reports true.
        /// </summary>
        private int intGrabTolerance = 5;
        /// <summary>
        /// Last mouse position in rtx client coordinates; picVeneer_MouseMove converts overlay
        /// coordinates before storing them here.
        /// </summary>
        private Point _ptMouseRtx = new Point();
        Point ptMouseRtx
        {
            get
            {
                return _ptMouseRtx;
            }
            set
            {
                _ptMouseRtx = value;
            }
        }
        /// <summary>
        /// Start of the current drag in rtx coordinates. It must be set before mseSelect is
        /// entered, because that transition's check reads it, and the overlay mouse-up reuses it as
        /// the Capture start.
        /// </summary>
        Point _ptMouse_Select_Start = new Point();
        /// <summary>
        /// For use in WordColumnTabWords, when the right mouse button is pressed, text type box is not visible
        /// </summary>
        Point ptMouse_Select_Start
        {
            get
            {
                return _ptMouse_Select_Start;
            }
            set
            {
                _ptMouse_Select_Start = value;
            }
        }
        #region pnlEditor & rtx
        private panelEditor _pnlEditor = null;
        /// <summary>
        /// Lines of the current capture in text order. classLine.Prev, Next and Index find
        /// themselves by position in this list, so its order defines the neighbours.
        /// </summary>
        private List<classLine> lstLines = new List<classLine>();

        private panelEditor pnlEditor
        {
            get
            {
                return _pnlEditor;
            }
        }
        /// <summary>
        /// The editor's text box, or null when there is no panel.
        /// </summary>
        public panelEditor._RichTextBox rtx
        {
            get
            {
                return pnlEditor == null ? null : pnlEditor.rtx;
            }
        }
        #endregion
        #region classLine
        /// <summary>
        /// One captured line, cut at the column into the trimmed text before the cut and the text
        /// kept after it. It holds a reference to its owner and finds its neighbours through the
        /// owner's lstLines.
        /// </summary>
        public class classLine
        {
            #region Variables
            int _intIndex_Capture = 0;
            int _intNumSpaces_Start = 0;
            /// <summary>
            /// Starts at -1; the NumSpaces getter turns any negative value into 0 on its first
            /// read.
            /// </summary>
            int _intNumSpaces = -1;
            Font _fntFont = new Font("Ms Sans-serif", 12);
            SizeF _szszSingleSpace = new Size();
            string strText = "";
            string strDeletedText = "";
            classWordColumn_Tab _cWC = null;
            string _Text_SOURCE = "";
            #endregion
            #region constructor
            public classLine(ref classWordColumn_Tab cWC)
            {
                this.cWC = cWC;
            }
            #endregion
            #region properties
            /// <summary>
            /// Adds the Text_SOURCE lengths of all earlier lines to the owner's Selection_Start;
            /// each call recurses through every earlier line.
            /// </summary>
            public int CharIndex_Start
            {
                get
                {
                    if (Prev == null) return cWC.Selection_Start;
                    return Prev.CharIndex_Start + Prev.Text_SOURCE.Length;
                }
            }
            public int intIndex_Capture
            {
                get
                {
                    return _intIndex_Capture;
                }
                set
                {
                    _intIndex_Capture = value;
                }
            }
            public int intNumSpaces_Start
            {
                get
                {
                    return _intNumSpaces_Start;
                }
                set
                {
                    _intNumSpaces_Start = value;
                }
            }
            public int NumSpaces
            {
                get
                {
                    if (_intNumSpaces < 0) _intNumSpaces = 0;
                    return _intNumSpaces;
                }
                set
                {
                    _intNumSpaces = value;
                }
            }
            public Font Font
            {
                get
                {
                    return _fntFont;
                }
                set
                {
                    // Setting the font re-measures the width of one space, which Text_Set then
                    // divides into the cut width.
                    _fntFont = value;
                    szSingleSpace_SetToFont();
                }
            }
            public SizeF szSingleSpace
            {
                get
                {
                    return _szszSingleSpace;
                }
                set
                {
                    _szszSingleSpace = value;
                }
            }
            public string Text
            {
                get
                {
                    return strText;
                }
                set
                {
                    strText = value;
                }
            }
            public string DeletedText
            {
                get
                {
                    return strDeletedText;
                }
                set
                {
                    strDeletedText = value;
                }
            }
            public classWordColumn_Tab cWC
            {
                get
                {
                    return _cWC;
                }
                set
                {
                    _cWC = value;
                }
            }
            #region convenience
            public classLine Prev
            {
                get
                {
                    if (cWC == null) return null;
                    // Index uses IndexOf, so each call to Prev, Next or Index scans the owner's
                    // list.
                    return Index > 0 ? cWC.lstLines[Index - 1] : null;
                }
            }
            public classLine Next
            {
                get
                {
                    if (cWC == null) return null;
                    return Index < cWC.lstLines.Count - 1 ? cWC.lstLines[Index + 1] : null;
                }
            }
            public int Index
            {
                get
                {
                    return cWC == null ? -1 : cWC.lstLines.IndexOf(this);
                }
            }
            #endregion
            #endregion
            #region methods
            /// <summary>
            /// Measures "x", 1024 spaces and "x" as one text, subtracts the width of "xx", and
            /// divides by 1024 to get the average width of one space, truncated to whole pixels.
            /// For example, 4120 minus 16 is 4104, which gives 4. The height is that of the
            /// measured text.
            /// </summary>
            private void szSingleSpace_SetToFont()
            {
                int intMaxLength = 1024;
                Size sz = TextRenderer.MeasureText("x" + "".PadLeft(intMaxLength, ' ') + "x", Font);     // Mono measures no spaces at the ends
                sz.Width -= TextRenderer.MeasureText("xx", Font).Width;
                szSingleSpace = new Size((int)(sz.Width / (float)(intMaxLength)), (int)(sz.Height));
            }
            /// <summary>
            /// Sets this line and every later one to the last measured space count, walking the
            /// list through Next.
            /// </summary>
            public void Set_NumSpaceToIntendedWidth()
            {
                NumSpaces = this.cWC.SpaceMeasure_LastIndex;
                if (Next != null) Next.Set_NumSpaceToIntendedWidth();
            }
            public String Text_SOURCE
            {
                get
                {
                    return _Text_SOURCE;
                }
            }
            /// <summary>
            /// Cuts a line at a pixel width. The cut index is the width divided by one space's
            /// width, held between 0 and the last index. DeletedText is the trimmed text before the
            /// cut and Text is the rest. For example, "    ab  cdef" at width 24 with 4-pixel
            /// spaces is cut at 6, giving DeletedText "ab" and Text "  cdef". An empty line is
            /// clamped to -1, which NumSpaces reads as 0, so both parts come out empty.
            /// </summary>
            public void Text_Set(string strText, Font fnt, int intWidthCut)
            {
                _Text_SOURCE = strText;
                Font = fnt;
                Size sz0 = TextRenderer.MeasureText(strText, fnt);
                Size sz1 = TextRenderer.MeasureText(strText.Trim(), fnt);
                int intMaxIndex = (int)(intWidthCut / szSingleSpace.Width);
                if (intMaxIndex < 0) intMaxIndex = 0;
                if (intMaxIndex >= strText.Length) intMaxIndex = strText.Length - 1;
                NumSpaces = intMaxIndex;
                strDeletedText = strText.Substring(0, NumSpaces).Trim();
                Text = strText.Substring(NumSpaces);
            }
            #endregion
        }
        #endregion
        #region Capture
        /// <summary>
        /// Uses the current mouse X as the column width; out-of-range indices return null here,
        /// before anything is changed.
        /// </summary>
        public classCapture Capture(int intIndexStart, int intIndexEnd)
        {
            if (intIndexStart < 0 || intIndexStart > intIndexEnd || intIndexEnd > rtx.Text.Length) return null;
            Point ptClient = rtx.PointToScreen(new Point(0, 0));
            int intWidth = ptMouseRtx.X;
            return Capture(intIndexStart, intIndexEnd, intWidth);
        }
        /// <summary>
        /// Snaps the range to whole visual lines, splits it at newlines into classLine objects cut
        /// at intWidth, and records Selection_Start and Selection_Length. Invalid input returns
        /// null. A range that collapses after snapping returns a classCapture that still holds the
        /// raw indices, while lstLines and the selection keep their old values.
        /// </summary>
        public classCapture Capture(int intIndexStart, int intIndexEnd, int intWidth)
        {
            classCapture cCapture = new classCapture(intIndexStart, intIndexEnd, intWidth);
            if (intIndexStart < 0 || intIndexStart > intIndexEnd || intIndexEnd > rtx.Text.Length) return null;

            Width = intWidth;
            int intIndex = intIndexStart + 1;

            #region intStart
            // Walks back from the character after the start while the previous character is on the
            // same row, stopping at the first character of that visual row or at 0. Because it
            // compares Y positions, a wrapped line snaps to its displayed row rather than to the
            // preceding newline.
            Point pt = rtx.GetPositionFromCharIndex(intIndex);
            Point pt2 = pt;
            while (pt.Y >= pt2.Y && intIndex > 0)
            {
                pt = rtx.GetPositionFromCharIndex(--intIndex - 1);
            }
            intIndexStart = intIndex;
            #endregion
            #region intEnd
            // The end walks forward while the characters stay on the end's row, bounded two
            // characters short of the text's end. intIndexEnd then becomes the last index on that
            // row, unless the bound stopped the walk first.
            if (intIndexEnd >= rtx.Text.Length) intIndexEnd = rtx.Text.Length - 1;
            if (intIndexEnd >= 0)
            {
                Point pt0 = rtx.GetPositionFromCharIndex(intIndexEnd);
                Point pt1 = pt0;
                intIndex = intIndexEnd;
                while (pt0.Y <= pt1.Y && intIndex < rtx.Text.Length - 2)
                {
                    pt0 = rtx.GetPositionFromCharIndex(++intIndex);
                }
            }
            intIndexEnd = intIndex - 1;
            #endregion
            if (intIndexStart >= 0 && intIndexStart < intIndexEnd && intIndexEnd < rtx.Text.Length)
            {
                #region break text into computable chunks
                char[] lstBreak = new char[] { Char_NL };
                // The substring excludes the character at intIndexEnd, the end of the last row.
                string strCapture = rtx.Text.Substring(intIndexStart, intIndexEnd - intIndexStart);
                Font fntTextBox = rtx.SelectionFont;
                List<StringLibrary.classStringLibrary.classSplitResult> lstSplit = StringLibrary.classStringLibrary.Split(strCapture, lstBreak);
                classWordColumn_Tab cWC = this;
                lstLines.Clear();
                for (int index = 0; index < lstSplit.Count; index++)
                {
                    StringLibrary.classStringLibrary.classSplitResult cSplitResult = lstSplit[index];
                    classLine cLine = new classLine(ref cWC);
                    cLine.Text_Set(cSplitResult.Text, fntTextBox, this.Width);
                    // Turns the piece's offset inside strCapture into an absolute index in
                    // rtx.Text, adding 1 for each piece after the first; SetText patches at this
                    // index.
                    cLine.intIndex_Capture = cSplitResult.Index_Start + (index > 0 ? 1 : 0) + intIndexStart;
                    // Column width in whole spaces: 100 pixels with 4-pixel spaces gives 25.
                    cLine.intNumSpaces_Start = (int)(this.Width / cLine.szSingleSpace.Width);
                    lstLines.Add(cLine);
                }
                #endregion
                Selection_Start = intIndexStart;
                Selection_Length = intIndexEnd - intIndexStart;
                cCapture.index_Start = intIndexStart;
                cCapture.index_end = intIndexEnd;
            }

            return cCapture;
        }
        #endregion
        #region Width
        /// <summary>
        /// Pixel X of the column in rtx client coordinates, -1 before first use. Mouse moves, arrow
        /// keys, Capture and VerseReset set it, and CanGrab tests the mouse against it.
        /// </summary>
        private int _intWidth = -1;
        public int Width
        {
            get
            {
                return _intWidth;
            }
            set
            {
                _intWidth = value;
            }
        }
        classLine cLine_First
        {
            get
            {
                if (lstLines.Count > 0) return lstLines[0];
                return null;
            }
        }
        classLine cLine_Last
        {
            get
            {
                if (lstLines.Count > 0) return lstLines[lstLines.Count - 1];
                return null;
            }
        }
        #endregion
        /// <summary>
        /// Start and length of the snapped capture in rtx.Text, -1 until a Capture succeeds. The
        /// draw callbacks and Images_Create read them, and SetText leaves them as they are.
        /// </summary>
        private int _intSelection_Start = -1;
        public int Selection_Start
        {
            get
            {
                return _intSelection_Start;
            }
            set
            {
                _intSelection_Start = value;
            }
        }
        private int _intSelection_Length = -1;
        public int Selection_Length
        {
            get
            {
                return _intSelection_Length;
            }
            set
            {
                _intSelection_Length = value;
            }
        }
        #endregion
        #endregion
        #region construct
        /// <summary>
        /// Needs a panel whose rtx and picVeneer exist, since both get event handlers here; with a
        /// null panel rtx is null and the first subscription throws.
        /// </summary>
        public classWordColumn_Tab(ref panelEditor pnlEditor)
        {
            _pnlEditor = pnlEditor;
            lstInstances.Add(this);
            #region rtx
            rtx.MouseDown += Rtx_MouseDown;
            rtx.MouseUp += Rtx_MouseUp;
            rtx.KeyDown += Rtx_KeyDown;
            rtx.MouseMove += Rtx_MouseMove;
            #endregion
            #region veneer
            picVeneer.MouseDown += picVeneer_MouseDown;
            picVeneer.MouseMove += picVeneer_MouseMove;
            picVeneer.MouseUp += picVeneer_MouseUp;
            #endregion
        }
        #endregion
        #region PicVeneer
        /// <summary>
        /// Releasing over the overlay ends the current step. From mseHold or mseAdjustWidth it
        /// returns to Idle, which writes the edit through SetText. From mseSelect it captures the
        /// lines between the drag start and the current point and enters mseHold, which builds the
        /// preview.
        /// </summary>
        private void picVeneer_MouseUp(object sender, MouseEventArgs e)
        {
            if (!Toggle)
            {
                picVeneer_Hide();
                return;
            }
            switch (eFSM_WordColumnTab)
            {
                case enuFSM_WordColumnTab.Idle:
                    picVeneer_Hide();
                    break;
                case enuFSM_WordColumnTab.mseAdjustWidth:
                    eFSM_WordColumnTab = enuFSM_WordColumnTab.Idle;
                    break;
                case enuFSM_WordColumnTab.mseHold:
                    {
                        eFSM_WordColumnTab = enuFSM_WordColumnTab.Idle;
                        break;
                    }

                case enuFSM_WordColumnTab.mseSelect:
                    int intIndexStart = rtx.GetCharIndexFromPosition(ptMouse_Select_Start);
                    int intIndexEnd = rtx.GetCharIndexFromPosition(ptMouseRtx);
                    // cCapture becomes null when the start index is after the end index, as for a
                    // drag that ends above its start.
                    cCapture = Capture(intIndexStart, intIndexEnd);
                    eFSM_WordColumnTab = enuFSM_WordColumnTab.mseHold;
                    break;

            }
        }
        /// <summary>
        /// Overlay coordinates are converted to rtx coordinates first, so Width and the grab test
        /// use the same frame as the rtx mouse events.
        /// </summary>
        private void picVeneer_MouseMove(object sender, MouseEventArgs e)
        {
            if (!Toggle) return;
            semRTX_MouseMove.WaitOne();
            Point pt = new Point(e.X, e.Y);
            ptMouseRtx = rtx.ptConvert_PicVeneerToRtx(pt);
            
            switch (eFSM_WordColumnTab)
            {
                case enuFSM_WordColumnTab.Idle:
                    break;
                case enuFSM_WordColumnTab.mseAdjustWidth:
                    #region mseAdjustWidth
                       #region w/o veneer
                    Width = ptMouseRtx.X;
                    // Unlike the rtx move handler, this also re-measures the space count, which
                    // sets the padding SetText will write.
                    SpaceMeasure_FirstIndex = SpaceMeasureFromPoint(ptMouseRtx);
                    #endregion
                    break;
                #endregion
                case enuFSM_WordColumnTab.mseHold:
                    #region mseHold
                    {
                        // The cursor is set on the outermost ancestor: a hand fewer than 5 pixels
                        // from the column, an I-beam at X 5 or less, and an arrow elsewhere;
                        // errors are ignored.
                        Control c = rtx;
                        while (c.Parent != null)
                        {
                            c = c.Parent;
                        }
                        try
                        {
                            if (CanGrab(ptMouseRtx))
                                c.Cursor = System.Windows.Forms.Cursors.Hand;
                            else if (CanVerseReset(ptMouseRtx))
                                c.Cursor = System.Windows.Forms.Cursors.IBeam;
                            else
                                c.Cursor = System.Windows.Forms.Cursors.Arrow;
                        }
                        catch (Exception)
                        {
                        }
                    }
                    break;
                    #endregion
                case enuFSM_WordColumnTab.mseSelect:
                    break;
            }
            semRTX_MouseMove.Release();
        }
        /// <summary>
        /// Each call stores the current time, so each press is compared with the press before it.
        /// Presses at 0, 300 and 800 ms give false, true and false, because the third comes 500 ms
        /// after the second.
        /// </summary>
        private bool DoubleClickDetected()
        {
            DateTime dtNow = DateTime.Now;
            TimeSpan ts = dtNow.Subtract(dtMouseDownPrevious);
            dtMouseDownPrevious = dtNow;

            const float conInterval = 400;

            if (ts.TotalMilliseconds < conInterval)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Focuses rtx. From Idle it starts a drag at the last known mouse point and tries to enter
        /// mseSelect; Width and the space count are set even when that transition is refused. In
        /// mseHold a press near the column starts mseAdjustWidth.
        /// </summary>
        private void picVeneer_MouseDown(object sender, MouseEventArgs e)
        {
            if (!Toggle) return;
            rtx.Focus();
            switch (eFSM_WordColumnTab)
            {
                case enuFSM_WordColumnTab.Idle:
                    ptMouse_Select_Start = ptMouseRtx;
                    eFSM_WordColumnTab = enuFSM_WordColumnTab.mseSelect;
                    Width = ptMouseRtx.X;
                    SpaceMeasure_FirstIndex = SpaceMeasureFromPoint(ptMouseRtx);
                    break;
                case enuFSM_WordColumnTab.mseAdjustWidth:
                    break;
                case enuFSM_WordColumnTab.mseHold:
                    if (CanGrab(ptMouseRtx))
                    {
                        eFSM_WordColumnTab = enuFSM_WordColumnTab.mseAdjustWidth;
                    }
                    break;
                case enuFSM_WordColumnTab.mseSelect:
                    
                    break;
            }
        }
        #endregion
        #region RTX
        /// <summary>
        /// A key with Ctrl alone returns without further handling; only Ctrl+Home in mseHold is
        /// swallowed. Shift+Return in Idle captures from the caret at the caret's column. In
        /// mseHold the arrow keys move the column by one space, Escape and Return apply the edit
        /// through Idle, and every other key is swallowed too. In the other states only Escape
        /// acts: it resets to Idle, which writes a pending edit when leaving mseAdjustWidth, and
        /// turns the tool off.
        /// </summary>
        public void Rtx_KeyDown(object sender, KeyEventArgs e)
        {
            if (!Toggle) return;
            if (e.Modifiers == Keys.Control)
            {
                switch (e.KeyCode)
                {
                    case Keys.Return:
                        rtx.Refresh();
                        break;
                    case Keys.Home:
                        switch(eFSM_WordColumnTab)
                        {
                            case enuFSM_WordColumnTab.mseHold:
                                e.SuppressKeyPress = true;
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }
                return;
            }
            else if(e.Modifiers == Keys.Shift)
            {
                switch(eFSM_WordColumnTab)
                {
                    case enuFSM_WordColumnTab.Idle:
                        switch (e.KeyCode)
                        {
                            case Keys.Return:
                                // intIndex becomes the first character of the caret's line: one
                                // past the newline found before the caret, or 0 when the result is
                                // negative. With that newline at 3 and the caret at 8, 4
                                // characters lie before the caret, and their count is turned into
                                // a pixel width.
                                int intIndex = rtx.IndexOfPrev("\n", rtx.SelectionStart);
                                if (intIndex < 0) intIndex = 0;
                                else intIndex++;
                                string strCapture = rtx.Text.Substring(intIndex, rtx.SelectionStart - intIndex);
                                int intWidth = WidthFromSpaces(strCapture.Length);
                                cCapture = Capture(rtx.SelectionStart, rtx.SelectionStart + rtx.SelectionLength, intWidth);
                                eFSM_WordColumnTab = enuFSM_WordColumnTab.mseHold;
                                e.SuppressKeyPress = true;
                                return;
                        }
                        break;
                }
            }
            switch (eFSM_WordColumnTab)
            {
                case enuFSM_WordColumnTab.mseHold:
                    switch (e.KeyCode)
                    {
                        case Keys.Left:
                            // Converts Width to a space count, steps it by one and converts it
                            // back, so the column snaps to whole spaces and the new count is left
                            // in SpaceMeasure_LastIndex. Left stops at 0 spaces.
                            int intNumLessSpaces = SpaceMeasureFromPoint(new Point(Width, 0));
                            if (intNumLessSpaces > 0)
                            {
                                intNumLessSpaces--;
                                Width = WidthFromSpaces(intNumLessSpaces);
                            }
                            e.SuppressKeyPress = true;
                            break;
                        case Keys.Right:
                            int intNumMoreSpaces = SpaceMeasureFromPoint(new Point(Width, 0));
                            if (intNumMoreSpaces >= 0)
                            {
                                intNumMoreSpaces++;
                                Width = WidthFromSpaces(intNumMoreSpaces);
                            }
                            e.SuppressKeyPress = true;
                            break;
                        case Keys.Escape:
                            eFSM_WordColumnTab = enuFSM_WordColumnTab.Idle;
                            e.SuppressKeyPress = true;
                            break;
                        case Keys.Return:
                            eFSM_WordColumnTab = enuFSM_WordColumnTab.Idle;
                            e.SuppressKeyPress = true;
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    switch (e.KeyCode)
                    {
                        case Keys.Escape:
                            eFSM_WordColumnTab = enuFSM_WordColumnTab.Idle;
                            Toggle = false;
                            break;
                        default:
                            return;
                    }
                    break;
            }
            // Reached by every key in mseHold and by Escape in the other states, so those keys
            // never reach the text.
            e.SuppressKeyPress = true;
        }
        /// <summary>
        /// Tracks the mouse in rtx coordinates. In mseSelect and mseAdjustWidth Width follows the
        /// mouse X without re-measuring the space count, and in mseHold the cursor shows what a
        /// press would do.
        /// </summary>
        public void Rtx_MouseMove(object sender, MouseEventArgs e)
        {
            if (!Toggle) return;
            semRTX_MouseMove.WaitOne();
            ptMouseRtx = new Point(e.X, e.Y);
            switch (eFSM_WordColumnTab)
            {
                case enuFSM_WordColumnTab.Idle:
                    break;
                case enuFSM_WordColumnTab.mseAdjustWidth:
                    #region mseAdjustWidth
                    Width = ptMouseRtx.X;
                    break;
                #endregion
                case enuFSM_WordColumnTab.mseHold:
                    #region mseHold
                    {
                        Control c = rtx;
                        while (c.Parent != null)
                        {
                            c = c.Parent;
                        }
                        try
                        {
                            if (CanGrab(ptMouseRtx))
                                c.Cursor = System.Windows.Forms.Cursors.Hand;
                            else if (CanVerseReset(ptMouseRtx))
                                c.Cursor = System.Windows.Forms.Cursors.IBeam;
                            else
                                c.Cursor = System.Windows.Forms.Cursors.Arrow;
                        }
                        catch (Exception)
                        {
                        }
                    }
                    break;
                    #endregion
                case enuFSM_WordColumnTab.mseSelect:
                    Width = ptMouseRtx.X;
                    break;
            }
            semRTX_MouseMove.Release();
        }
        private string SelectedText
        {
            get
            {
                return rtx.SelectedText;
            }
            set
            {
                rtx.SelectedText = value;
            }
        }
        /// <summary>
        /// Left button only. A release within 4 pixels of the drag start on both axes counts as a
        /// click: over two spaces it moves the start to the character before and enters mseHold,
        /// and elsewhere nothing changes. A longer drag moves mseSelect or mseAdjustWidth into
        /// mseHold. Unlike the overlay handler, it does not call Capture.
        /// </summary>
        public void Rtx_MouseUp(object sender, MouseEventArgs e)
        {
            if (!Toggle) return;
            switch (e.Button)
            {
                case MouseButtons.Left:
                    break;
                default:
                    return;
            }
            Point pt = new Point(e.X, e.Y);
            ptMouseRtx = pt;
            Point ptEnd = pt;
            const int conTol = 4;
            if (Math.Abs(ptEnd.X - ptMouse_Select_Start.X) < conTol && Math.Abs(ptEnd.Y - ptMouse_Select_Start.Y) < conTol)
            {
                #region Check if clicked textbox is a space
                {
                    if (MouseOverSpaces(sender, e))
                    {
                        int intIndex = rtx.GetCharIndexFromPosition(ptEnd);
                        int intIndexStart = intIndex > 1 ? intIndex - 1 : 0;
                        ptMouse_Select_Start = rtx.GetPositionFromCharIndex(intIndexStart);
                        #region selection detect
                        eFSM_WordColumnTab = enuFSM_WordColumnTab.mseHold;
                        #endregion
                    }
                }
                #endregion
                return;
            }
            switch (eFSM_WordColumnTab)
            {
                case enuFSM_WordColumnTab.Idle:
                    break;
                case enuFSM_WordColumnTab.mseAdjustWidth:
                    eFSM_WordColumnTab = enuFSM_WordColumnTab.mseHold;
                    break;
                case enuFSM_WordColumnTab.mseHold:
                    break;
                case enuFSM_WordColumnTab.mseSelect:
                    eFSM_WordColumnTab = enuFSM_WordColumnTab.mseHold;
                    break;
            }
        }
        /// <summary>
        /// Left button only; a press within 400 ms of the previous press is ignored. From Idle it
        /// records the press as both the drag start and the current point before trying mseSelect,
        /// and in mseHold a press near the column starts mseAdjustWidth.
        /// </summary>
        public void Rtx_MouseDown(object sender, MouseEventArgs e)
        {
            if (!Toggle) return;
            switch (e.Button)
            {
                case MouseButtons.Left:
                    break;
                default:
                    return;
            }
            #region Check if double click
            if (DoubleClickDetected()) { return; }
            #endregion
            switch (eFSM_WordColumnTab)
            {
                case enuFSM_WordColumnTab.Idle:
                    ptMouse_Select_Start = ptMouseRtx = new Point(e.X, e.Y);
                    eFSM_WordColumnTab = enuFSM_WordColumnTab.mseSelect;
                    break;
                case enuFSM_WordColumnTab.mseAdjustWidth:
                    break;
                case enuFSM_WordColumnTab.mseHold:
                    if (CanGrab(ptMouseRtx))
                    {
                        eFSM_WordColumnTab = enuFSM_WordColumnTab.mseAdjustWidth;
                    }
                    break;
                case enuFSM_WordColumnTab.mseSelect:
                    break;
            }
        }
        #endregion
        #region canClickFunctions
        private bool CanVerseReset(Point pt)
        {
            return pt.X <= conVerseResetMin;
        }
        /// <summary>
        /// Re-cuts the last capture at a width widened by the smallest leading indent. Each line's
        /// indent is the pixel width of Text minus that of Text without its leading whitespace; the
        /// minimum over all lines is added to cCapture.Width, and Capture runs again on the stored
        /// indices while cCapture itself keeps its old values. With width 80 and indents of 12 and
        /// 20 the new width is 92. Afterwards the padding is reset, Width is zeroed and the state
        /// returns to Idle, which writes the edit when leaving mseHold or mseAdjustWidth.
        /// </summary>
        public void VerseReset()
        {
            picVeneer_Hide();
            pnlEditor.placeObjects();

            if(lstLines != null && lstLines.Count > 0 && cCapture != null)
            {
                // Starting from int.MaxValue ensures the first line sets the minimum.
                int intMinLeadSpace = int.MaxValue;
                for (int index = 0; index < lstLines.Count; index++)
                {
                    classLine cLine = lstLines[index];
                    Size sz = TextRenderer.MeasureText(cLine.Text, cLine.Font);
                    string str = cLine.Text.TrimStart();
                    Size szTrimmed = TextRenderer.MeasureText(str, cLine.Font);
                    int intIndentCount = sz.Width - szTrimmed.Width;
                    if (intIndentCount < intMinLeadSpace) intMinLeadSpace = intIndentCount;
                }
                int intMinWidth = cCapture.Width + intMinLeadSpace;
                Capture(cCapture.index_Start, cCapture.index_end, intMinWidth);

                #region Set
                if (cLine_First != null) cLine_First.Set_NumSpaceToIntendedWidth();
                #endregion

                Width = 0;
                eFSM_WordColumnTab = enuFSM_WordColumnTab.Idle;
            }
        }
        /// <summary>
        /// True when X lies strictly within 5 pixels of Width: with Width 100, X values from 96 to
        /// 104 grab, while 95 and 105 do not. Y is not tested.
        /// </summary>
        private bool CanGrab(Point pt)
        {
            bool out0 = Width > pt.X - intGrabTolerance;
            if (!out0) return false;
            bool out1 = Width < pt.X + intGrabTolerance;
            if (!out1) return false;
            return true;
        }
        #endregion
    }
}
