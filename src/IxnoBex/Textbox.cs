/*
 * Draws a single-line text box as a bitmap of per-character glyph images, and mirrors its text and
 * selection onto the container's RichTextBox. Draw lays the characters out left to right in
 * lstChar and pastes the glyphs and cursor into MyImage; hit-testing then searches those
 * rectangles. Glyphs come from a per-textbox classFont cache backed by two shared files: an index
 * tree keyed by font family and size, and a data file of crop rectangles for 256 codes in 16
 * styles, which Font_Create appends when a font is missing. Changing Font, ForeColor or BackColor
 * empties the caches so the next Draw rebuilds everything.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;


namespace IxnoBex
    {
    /// <summary>
    /// Registers itself with its container on construction. Text, selection and cursor state live
    /// here, and changes to text and selection are written through to the container's RichTextBox
    /// so both stay in step.
    /// </summary>
    public class Textbox : SweepPrune_Object
        {
        // class level variables
        private Point ptCursor0_OLD;
        /// <summary>
        /// Endpoints of the last cursor line drawn, kept so DrawCursor can paint over it in
        /// BackColor once the cursor moves.
        /// </summary>
        private Point ptCursor1_OLD;
        public Semaphore semDrawSelected = new Semaphore(1, 1);


        // constructor
        public Textbox(ref SPContainer SPContainer)
            : base(ref SPContainer)
            {
            // The container is stored before registration, and the glyph cache is created only
            // after it, with this instance as owner. The local X exists because C# does not allow
            // this to be passed by ref.
            this.SPContainer = SPContainer;
            Textbox X = this;
            SPContainer.Add(ref X);
            cFontImages = new classFont(ref X);
            }


        /// <summary>
        /// Focus is given to the container's shared RichTextBox rather than to anything held by
        /// this object.
        /// </summary>
        public void Focus()
            {
            SPContainer.rtxFocus.Focus();
            }


        #region cursor - draw
        private bool bolDrawCursor = false;
        public bool CursorNeedsToBeDrawn
            {
            get
                {
                return bolDrawCursor;
                }
            set
                {
                // Only a real change marks the element for redraw, so setting the same value
                // repeatedly costs nothing.
                if (!bolDrawCursor.Equals(value))
                    {
                    bolDrawCursor = value;
                    cEle.NeedsToBeRedrawn = true;
                    }
                }
            }
        #endregion


        #region char - operations
        /// <summary>
        /// Layout cache with one entry per character of Text, in the same order. It is emptied
        /// whenever Text or the appearance changes and refilled by Draw, so recDraw positions are
        /// only meaningful after a Draw.
        /// </summary>
        private List<classChar> lstChar = new List<classChar>();
        /// <summary>
        /// Returns the top-left of the character's laid-out rectangle. An index outside the list,
        /// including Count (the position after the last character), gives Point (0, 0).
        /// </summary>
        public Point GetPositionFromCharIndex(int index)
            {
            if (index >= 0 && index < lstChar.Count)
                {
                return lstChar[index].recDraw.Location;
                }
            else
                {
                return new Point();
                }
            }


        /// <summary>
        /// Turns an x position into a caret index. A hit character gives its own index; no hit
        /// (past the last character, left of the first, or an empty list) gives Count, the end of
        /// the text.
        /// </summary>
        public int getIndexAtPoint(Point pt)
            {
            classChar c = getCharAtPoint(pt);
            int index = c != null ? lstChar.IndexOf(c) : lstChar.Count;
            // IndexOf only returns -1 if the character is no longer in the list, and that case is
            // clamped to 0.
            if (index < 0) index = 0;
            return index;
            }


        /// <summary>
        /// Searches by x only. It starts at the middle and halves the step each round, moving right
        /// when the probe lies left of the point and left otherwise. Example with eight 10-pixel
        /// glyphs laid out from x=2 and pt.X=35: probe 4 spans 42-52, so it steps left by 2 to
        /// probe 2 (22-32), then right by 1 to probe 3 (32-42), which contains 35 and is returned.
        /// Both edges are inclusive, so a point on a shared edge may match either neighbour.
        /// </summary>
        public classChar getCharAtPoint(Point pt)
            {
            if (lstChar.Count > 0)
                {
                // A point right of the last glyph's right edge is answered at once with null,
                // which getIndexAtPoint reads as the end of the text.
                if (pt.X > lstChar[lstChar.Count - 1].recDraw.Right)
                    {
                    return null;
                    }
                }
            // With an empty list, index starts at 0, the loop is skipped and null is returned.
            int jump = lstChar.Count / 2;
            int index = jump;
            int mul = 1;
            while (index >= 0 && index < lstChar.Count)
                {
                classChar c = lstChar[index];
                if (c.recDraw.Left <= pt.X && c.recDraw.Right >= pt.X)
                    {
                    return c;
                    }
                if (c.recDraw.Left < pt.X)
                    {
                    mul = 1;
                    }
                else
                    {
                    mul = -1;
                    }
                jump /= 2;
                // Once halving reaches zero the step stays at 1, so the search walks one character
                // at a time until it hits or leaves the list; leaving it returns null.
                if (jump < 1) jump = 1;
                index += jump * mul;
                }
            return null;
            }
        #endregion


        #region inherited
        #region forecolor
        /// <summary>
        /// The getter returns ForeColor_Dull. Setting a different colour clears every cached glyph,
        /// since glyph bitmaps have the colours baked in, then pushes the colour to each child
        /// element and marks the element for redraw.
        /// </summary>
        public override Color ForeColor
            {
            get
                {
                return ForeColor_Dull;
                }

            set
                {
                if (!ForeColor.Equals(value))
                    {
                    ForeColor_Dull = value;
                    AppearanceReset();
                    // The element itself takes the colour only for user-defined objects; the
                    // children below always take it.
                    if (eSP_ObjectType == enuSweepPrune_ObjectType.UserDefined) cEle.ForeColor = value;
                    for (int t = 0; t < cEle.lstEle.Count; t++)
                        {
                        classSweepAndPrune_Element cE = cEle.lstEle.lst[t];
                        cE.ForeColor = value;
                        }
                    cEle.NeedsToBeRedrawn = true;
                    }
                }
            }
        #endregion


        #region backcolor
        /// <summary>
        /// Same flow as ForeColor, except that the element's own colour is left alone and only the
        /// children get the new one.
        /// </summary>
        public override Color BackColor
            {
            get
                {
                return BackColor_Dull;
                }
            set
                {
                if (!BackColor.Equals(value))
                    {
                    BackColor_Dull = value;
                    AppearanceReset();
                    for (int t = 0; t < cEle.lstEle.Count; t++)
                        {
                        classSweepAndPrune_Element cE = cEle.lstEle.lst[t];
                        cE.BackColor = value;
                        }
                    cEle.NeedsToBeRedrawn = true;
                    }
                }
            }
        #endregion


        #region font
        /// <summary>
        /// Unlike the colours, setting Font always resets the caches, even when the same font is
        /// assigned again.
        /// </summary>
        public override Font Font
            {
            get
                {
                return _Font;
                }
            set
                {
                _Font = value;
                AppearanceReset();
                }
            }


        /// <summary>
        /// Drops the cached glyph bitmaps, the character layout and the rendered image. It then
        /// sets Height to the measured height of "H" in the new font and tells the container its
        /// visible rectangles changed. It needs cFontImages, so it can only run once the
        /// constructor has created it.
        /// </summary>
        private void AppearanceReset()
            {
            cFontImages.Reset();
            lstChar.Clear();
            MyImage = null;
            cEle.NeedsToBeRedrawn = true;
            Size Sz = TextRenderer.MeasureText("H", _Font);
            Height = Sz.Height;
            this.SPContainer.RecVisible_Changed = true;
            }
        #endregion


        /// <summary>
        /// When true, DrawCursor paints the cursor in BackColor, hiding it; when false, in
        /// ForeColor. Toggling this between cursor redraws alternates the cursor between hidden and
        /// shown.
        /// </summary>
        bool bolCursorState = false;
        public bool CursorState
            {
            get
                {
                return bolCursorState;
                }
            set
                {
                bolCursorState = value;
                }
            }


        private int _intCursorIndex = 0;
        private int intCursorIndex
            {
            get
                {
                return _intCursorIndex;
                }
            set
                {
                if (value < 0)
                    {
                    _intCursorIndex = 0;
                    }
                else if (value >= Text.Length)
                    {
                    _intCursorIndex = Text.Length - 1;
                    }
                else
                    {
                    _intCursorIndex = value;
                    }
                if (SelectionLength == 0) SelectionStart = intCursorIndex;
                }
            }


        private int intSelectionStart = 0;
        /// <summary>
        /// Only a changed value does anything. Negatives become 0, the value is written to the
        /// RichTextBox, a highlighted selection is redrawn because it moved, and SelectionChanged
        /// fires unless Select is batching. There is no upper clamp, so a start past the text is
        /// stored as given.
        /// </summary>
        public int SelectionStart
            {
            get
                {
                return intSelectionStart;
                }
            set
                {
                if (intSelectionStart != value)
                    {
                    if (value < 0) value = 0;
                    // The chained assignment stores value itself, not whatever the RichTextBox
                    // ends up holding.
                    intSelectionStart = this.SPContainer.rtxFocus.SelectionStart = value;
                    if (SelectionLength > 0)
                        {
                        Draw();
                        this.SPContainer.NeedsToBeRedrawn = true;
                        }
                    if (SelectionChanged != null)
                        {
                        if (!bolIgnoreSelectChange)
                            {
                            SelectionChanged(this, new EventArgs());
                            }
                        }
                    }
                }
            }


        bool bolIgnoreSelectChange = false;    // used to prevent multiple selectionchanged events in select and selectall
        /// <summary>
        /// Start is applied before length, with the start setter's event suppressed, and then one
        /// SelectionChanged is raised here. SelectionLength does not consult the flag and raises
        /// its own event whenever the length actually changes.
        /// </summary>
        public void Select(int Start, int Length)
            {
            bolIgnoreSelectChange = true;
            SelectionStart = Start;
            SelectionLength = Length;
            if (SelectionChanged != null) SelectionChanged(this, new EventArgs());
            bolIgnoreSelectChange = false;
            }


        /// <summary>
        /// Selects the whole text from 0; an empty text gives Select(0, 0).
        /// </summary>
        public void SelectAll()
            {
            Select(0, Text.Length);
            }


        private int intSelectionLength = 0;
        /// <summary>
        /// A changed length is written to the RichTextBox and always triggers a redraw, because
        /// both the highlight and whether the cursor is drawn depend on it.
        /// </summary>
        public int SelectionLength
            {
            get
                {
                return intSelectionLength;
                }
            set
                {
                if (intSelectionLength != value)
                    {
                    intSelectionLength = this.SPContainer.rtxFocus.SelectionLength = value;
                    Draw();
                    this.SPContainer.NeedsToBeRedrawn = true;
                    if (SelectionChanged != null) SelectionChanged(this, new EventArgs());
                    }
                }
            }


        /// <summary>
        /// Clips a selection that runs past the text. With Text "hello": start 1 and length 2 give
        /// "el"; start 3 and length 5 give "lo" through the second branch; a start of 5 or more, or
        /// a length of 0, gives an empty string.
        /// </summary>
        public string SelectedText
            {
            get
                {
                if (SelectionLength > 0)
                    {
                    if (SelectionStart + SelectionLength < Text.Length)
                        return Text.Substring(SelectionStart, SelectionLength);
                    else if (SelectionStart < Text.Length)
                        return Text.Substring(SelectionStart);
                    }
                return "";
                }
            }


        private int intIndexMouseDown = 0;
        public int indexMouseDown
            {
            get
                {
                return intIndexMouseDown;
                }
            set
                {
                intIndexMouseDown = value;
                }
            }


        /// <summary>
        /// Per-textbox glyph cache, created in the constructor; Draw reaches it through
        /// classChar.bmp.
        /// </summary>
        public classFont cFontImages = null;


        /// <summary>
        /// Null and unchanged values are ignored. A new value clears the layout and the image. It
        /// is copied to the RichTextBox only when that control holds different text, and this
        /// object's selection is then applied to the control again. Draw is not called and
        /// TextChanged is not raised here.
        /// </summary>
        public override string Text
            {
            get
                {
                return strText;
                }

            set
                {
                if (value != null)
                    {
                    if (String.Compare(strText, value) != 0)
                        {
                        strText = value;
                        cEle.NeedsToBeRedrawn = true;
                        lstChar.Clear();
                        if (String.Compare(strText, this.SPContainer.rtxFocus.Text) != 0)
                            {
                            this.SPContainer.rtxFocus.Text = strText;
                            this.SPContainer.rtxFocus.SelectionStart = SelectionStart;
                            this.SPContainer.rtxFocus.SelectionLength = SelectionLength;
                            }
                        MyImage = null;
                        }
                    }
                }
            }


        private KeyEventHandler _KeyDown = null;
        private KeyEventHandler _KeyUp = null;
        private KeyPressEventHandler _KeyPress = null;
        public KeyEventHandler KeyDown
            {
            get
                {
                return _KeyDown;
                }
            set
                {
                _KeyDown = value;
                }
            }


        public KeyEventHandler KeyUp
            {
            get
                {
                return _KeyUp;
                }
            set
                {
                _KeyUp = value;
                }
            }


        public KeyPressEventHandler KeyPress
            {
            get
                {
                return _KeyPress;
                }
            set
                {
                _KeyPress = value;
                }
            }


        private EventHandler _TextChanged = null;
        public EventHandler TextChanged
            {
            get
                {
                return _TextChanged;
                }
            set
                {
                _TextChanged = value;
                }
            }


        private EventHandler _SelectionChanged = null;
        /// <summary>
        /// Invoked by the SelectionStart and SelectionLength setters and by Select, with this
        /// textbox as sender.
        /// </summary>
        public EventHandler SelectionChanged
            {
            get
                {
                return _SelectionChanged;
                }
            set
                {
                _SelectionChanged = value;
                }
            }
        #endregion


        #region draw
        // draw textbox self
        private int intDebugCounter = 0;
        /// <summary>
        /// Builds MyImage in two passes. The first makes sure lstChar has an entry for every
        /// character, marks each one as selected from the RichTextBox's current selection, and lays
        /// the glyphs out left to right from x=2, widening the image to the furthest right edge.
        /// The second fills the background, pastes each glyph at its rectangle, adds the cursor
        /// when nothing is selected and draws a one-pixel ForeColor border. Example: "ab" with
        /// glyphs 6 and 7 wide and 15 high, Width 100, Height 16: a spans 2-8, b spans 8-15, and
        /// the image is 100 by 16.
        /// </summary>
        public override void Draw()
            {
            intDebugCounter++;
            RichTextBox T = this.SPContainer.rtxFocus;
            T.Font = Font;
            // Selection is taken from the RichTextBox, so the highlight follows that control even
            // if this object's fields differ.
            int intSelectionStart = T.SelectionStart;
            int intSelectionLength = T.SelectionLength;
            // x starts at 2 to keep the first glyph clear of the border. szMax starts at 10 by 10,
            // the smallest image Draw will make.
            Point ptCursor = new Point(2, 0);
            Size szMax = new Size(10, 10);
            for (int indexChar = 0; indexChar < Text.Length; indexChar++)
                {
                char c = Text[indexChar];
                // Entries are appended lazily, and existing ones are reused without updating chr.
                // This works because any change to Text clears the list.
                if (lstChar.Count <= indexChar)
                    {
                    Textbox T0 = this;
                    classChar cNew = new classChar(ref T0);
                    cNew.chr = c;
                    lstChar.Add(cNew);
                    }
                classChar cC = lstChar[indexChar];
                // Changing Selected switches which cached variant, plain or inverted, bmp hands
                // back.
                cC.Selected = (indexChar >= intSelectionStart && indexChar < intSelectionStart + intSelectionLength);
                int intLeft = ptCursor.X;
                // Reading bmp goes to classFont.get, which on first use may read or create the
                // shared font files. A character with no bitmap (code above 255, codes 128 to 160,
                // or unreadable font data) takes no width and keeps its previous rectangle.
                Bitmap bmpC = cC.bmp;
                if (bmpC != null)
                    {
                    Size szC = cC.bmp.Size;
                    // Height follows the last glyph that had a bitmap, not the tallest one, and is
                    // raised to at least Height below.
                    szMax.Height = szC.Height;
                    ptCursor.X += szC.Width;
                    if (szMax.Width < ptCursor.X) szMax.Width = ptCursor.X;
                    cC.recDraw = new Rectangle(intLeft, 0, szC.Width, szC.Height);
                    }
                }
            if (szMax.Width < Width) szMax.Width = Width;
            if (szMax.Height < Height) szMax.Height = Height;
            Bitmap bmpDraw = new Bitmap(szMax.Width, szMax.Height);
            Graphics gDraw = Graphics.FromImage(bmpDraw);
            gDraw.FillRectangle(sbrBackColor, new RectangleF(0, 0, bmpDraw.Width, bmpDraw.Height));
            for (int intChar = 0; intChar < lstChar.Count; intChar++)
                {
                classChar cC = lstChar[intChar];
                Bitmap bmpC = cC.bmp;
                if (bmpC != null) gDraw.DrawImage(bmpC, cC.recDraw.Location);
                }
            // The cursor is only drawn when nothing is selected, and DrawCursor itself also
            // requires the RichTextBox selection to be empty.
            if (SelectionLength == 0) DrawCursor(ref gDraw);
            // The border is inset by one pixel on the right and bottom so that it lies inside the
            // bitmap.
            gDraw.DrawRectangle(new Pen(ForeColor), new Rectangle(0, 0, bmpDraw.Width - 1, bmpDraw.Height - 1));
            MyImage = bmpDraw;
            }


        /// <summary>
        /// Redraws only the cursor, on a copy of the current MyImage, and swaps the copy in. It
        /// therefore relies on Draw having produced an image first.
        /// </summary>
        public virtual void DrawCursor()
            {
            Bitmap bmpNew = new Bitmap(MyImage);
            Graphics gDraw = Graphics.FromImage(bmpNew);
            DrawCursor(ref gDraw);
            MyImage = bmpNew;
            }


        /// <summary>
        /// Draws a vertical line Font.Height tall. It sits at the left edge of the character at
        /// SelectionStart, or at the right edge of the last character when SelectionStart equals
        /// the count. When the position has moved, the previous line is first painted over in
        /// BackColor, and the new endpoints are remembered for the next call. Example with "ab" at
        /// 2-8 and 8-15: start 1 gives x=8, start 2 gives x=15, start 0 gives x=3.
        /// </summary>
        public virtual void DrawCursor(ref Graphics g)
            {
            RichTextBox T = this.SPContainer.rtxFocus;
            T.Font = Font;
            // Nothing is drawn while the RichTextBox has a selection; the position itself comes
            // from this object's SelectionStart.
            if (T.SelectionLength == 0)
                {
                int intSelectionStart = SelectionStart;
                // A start outside the list, other than exactly at its end, draws nothing; so does
                // an empty text.
                if (intSelectionStart >= 0 && intSelectionStart < lstChar.Count)
                    {
                    classChar cC = lstChar[intSelectionStart];
                    Bitmap bmpC = cC.bmp;
                    if (bmpC != null)
                        {
                        Point ptStart = new Point(cC.recDraw.X, 0);
                        // At index 0 the line moves one pixel right, from 2 to 3.
                        if (intSelectionStart == 0) ptStart.X++;
                        Point ptEnd = new Point(ptStart.X, ptStart.Y + Font.Height);
                        // Erasing happens only when the position changed; otherwise the same spot
                        // is simply redrawn in the colour CursorState chooses.
                        if (ptStart.X != ptCursor0_OLD.X || ptStart.Y != ptCursor0_OLD.Y)
                            g.DrawLine(new Pen(BackColor),
                            ptCursor0_OLD, ptCursor1_OLD);
                        g.DrawLine(new Pen(bolCursorState ? BackColor : ForeColor), ptStart, ptEnd);
                        ptCursor0_OLD = ptStart;
                        ptCursor1_OLD = ptEnd;
                        }
                    }
                else if (intSelectionStart == lstChar.Count && lstChar.Count > 0)
                    {
                    // End-of-text case: the cursor sits on the right edge of the last glyph.
                    classChar cC = lstChar[lstChar.Count - 1];
                    Bitmap bmpC = cC.bmp;
                    if (bmpC != null)
                        {
                        Point ptStart = new Point(cC.recDraw.Right, 0);
                        if (intSelectionStart == 0) ptStart.X++;
                        Point ptEnd = new Point(ptStart.X, ptStart.Y + Font.Height);
                        if (ptStart.X != ptCursor0_OLD.X || ptStart.Y != ptCursor0_OLD.Y)
                            g.DrawLine(new Pen(BackColor),
                            ptCursor0_OLD, ptCursor1_OLD);
                        g.DrawLine(new Pen(bolCursorState ? BackColor : ForeColor), ptStart, ptEnd);
                        ptCursor0_OLD = ptStart;
                        ptCursor1_OLD = ptEnd;
                        }
                    }
                }
            }
        #endregion


        #region class - classChar
        // class to keep track of x positions of characters
        public class classChar
            {
            // constructor
            public classChar(ref Textbox txt)
                {
                // Keeps the owning textbox for its layout list and glyph cache.
                this.txt = txt;
                }


            private Textbox txt = null;
            /// <summary>
            /// Found by a linear search of the owner's list, so it costs O(n) and is -1 once the
            /// entry has been removed.
            /// </summary>
            public int intIndex
                {
                get
                    {
                    return txt.lstChar.IndexOf(this);
                    }
                }


            /// <summary>
            /// A 10 by 10 placeholder at the origin until Draw lays the character out.
            /// </summary>
            private Rectangle _recDraw = new Rectangle(0, 0, 10, 10);
            public Rectangle recDraw
                {
                get
                    {
                    return _recDraw;
                    }
                set
                    {
                    _recDraw = value;
                    }
                }


            private char _chrchar = ' ';
            public char chr
                {
                get
                    {
                    return _chrchar;
                    }
                set
                    {
                    _chrchar = value;
                    }
                }


            private bool bolSelected = false;
            public bool Selected
                {
                get
                    {
                    return bolSelected;
                    }
                set
                    {
                    bolSelected = value;
                    }
                }


            /// <summary>
            /// Not stored: each read asks the owner's cache for the variant matching chr and
            /// Selected. The result may be null for codes without a glyph.
            /// </summary>
            public Bitmap bmp
                {
                get
                    {
                    return txt.cFontImages.get(chr, Selected ? Textbox.classFont.enuSelected.Selected : Textbox.classFont.enuSelected.NotSelected);
                    }
                }
            }
        #endregion


        #region class - classFont
        // class to save the effort of translating chars into images 
        public class classFont
            {
            // constructor
            public classFont(ref Textbox txt)
                {
                this.txt = txt;
                }


            public Textbox txt = null;


            /// <summary>
            /// Read on each use, so after Reset the glyphs are built in whatever font the owner has
            /// at that time.
            /// </summary>
            public Font fntStandard
                {
                get
                    {
                    return txt.Font;
                    }
                }

            /// <summary>
            /// Replaces both rows of the cache, one per enuSelected state, with 256 empty slots
            /// each.
            /// </summary>
            public void Reset()
                {
                bmp = new Bitmap[2, 256];
                }
            #region working directory
            /// <summary>
            /// Shared by all instances. An empty value means no directory holding the index file
            /// has been found yet.
            /// </summary>
            static string _strWorkingDirectory = "";
            /// <summary>
            /// Breadth-first search from the current directory for a directory containing the index
            /// file. Each scanned directory queues its subdirectories, and a scanned list stops
            /// revisits. While dirdepth is below 2, each scanned directory also queues its parent;
            /// dirdepth counts the parents added over the whole search. The first hit is cached. If
            /// nothing is found, the current directory is returned and the search runs again on the
            /// next access.
            /// </summary>
            static string strWorkingDirectory
                {
                get
                    {
                    if (_strWorkingDirectory.Length == 0)
                        {
                        int dirdepth = 0;
                        List<string> lstScanned = new List<string>();
                        List<string> lstToScan = new List<string>();
                        lstToScan.Add(Directory.GetCurrentDirectory());
                        while (lstToScan.Count > 0)
                            {
                            string strDir = lstToScan[0];
                            lstScanned.Add(strDir);
                            lstToScan.RemoveAt(0);
                            List<string> lstFiles = new List<string>();
                            try
                                {
                                // A directory that cannot be listed raises an exception that is
                                // discarded, leaving the list empty so the search moves on.
                                lstFiles = Directory.GetFiles(strDir, SPFontIndex).ToList<string>();
                                }
                            catch (Exception ex) { }
                            if (lstFiles.Count > 0)
                                {
                                // Emptying the queue ends the loop at the first match.
                                _strWorkingDirectory = strDir;
                                lstToScan.Clear();
                                }
                            else
                                {
                                List<string> lstSubs = new List<string>();
                                try
                                    {
                                    lstSubs = Directory.GetDirectories(strDir).ToList<string>();
                                    }
                                catch (Exception ex) { }
                                foreach (string str in lstSubs)
                                    {
                                    if (!lstToScan.Contains(str) && !lstScanned.Contains(str))
                                        lstToScan.Add(str);
                                    }
                                if (dirdepth < 2)
                                    {
                                    // The parent is cut at the last backslash; a position of 0 or
                                    // -1 means there is no usable parent.
                                    int intSlash = strDir.LastIndexOf('\\');
                                    if (intSlash > 0)
                                        {
                                        string strPrev = strDir.Substring(0, intSlash);
                                        if (!lstToScan.Contains(strPrev) && !lstScanned.Contains(strPrev))
                                            {
                                            lstToScan.Add(strPrev);
                                            dirdepth++;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    if (_strWorkingDirectory.Length == 0) return Directory.GetCurrentDirectory();
                    return _strWorkingDirectory;
                    }
                }
            #endregion
            #region file
            /// <summary>
            /// Both files live in the directory where the index file was found.
            /// </summary>
            static string FontFile_Filename
                {
                get
                    {
                    return Path.Combine(strWorkingDirectory, SPFontFile);
                    }
                }


            static string FontIndex_Filename
                {
                get
                    {
                    return Path.Combine(strWorkingDirectory, SPFontIndex);
                    }
                }


            #region font match
            /// <summary>
            /// File names shared by every textbox. The index name is also the pattern searched for
            /// when locating the directory.
            /// </summary>
            const string SPFontFile = "SPFont.file";
            const string SPFontIndex = "SPFont.index";
            static Font fntCreate = new Font("Arial", 7);
            /// <summary>
            /// Adds a font, keyed by family and size, to the shared files unless it is already
            /// there. The key is inserted into the index tree with Index set to the current end of
            /// the data file, and a block is then appended at that point. The block holds 16 style
            /// combinations times 256 character codes, each entry being the four serialized ints of
            /// the glyph's ink rectangle. A key already present returns before anything is
            /// measured.
            /// </summary>
            public static void Font_Create(Font fnt)
                {
                //
                // prepare "file" and "index" streams
                //
                if (fsIndex == null)
                    {
                    if (File.Exists(FontIndex_Filename)) fsIndex = new FileStream(FontIndex_Filename, FileMode.Open);
                    else fsIndex = new FileStream(FontIndex_Filename, FileMode.Create);
                    }
                if (fsFile == null)
                    {
                    if (File.Exists(FontFile_Filename)) fsFile = new FileStream(FontFile_Filename, FileMode.Open);
                    else fsFile = new FileStream(FontFile_Filename, FileMode.Create);
                    }
                // Upper-cased family name plus size text; for example, family Sans at size 9 gives
                // SANS9. Style is not part of the key because all styles share one block.
                string strKey = fnt.FontFamily.Name.ToUpper() + fnt.Size.ToString();
                classIndex_Record cIRec = new classIndex_Record();
                // The root node always sits at offset 0 of the index file.
                fsIndex.Position = 0;
                //
                // search "index" for font name and size
                //
                if (fsIndex.Length > 0)
                    {
                    while (fsIndex.Length > fsIndex.Position)
                        {
                        long lngPosition = fsIndex.Position;
                        cIRec = Index_Read(lngPosition);
                        int intComp = String.Compare(cIRec.Key, strKey);
                        // In this tree, Left leads to keys greater than the node's and Right to
                        // smaller ones. Read and Font_BinTree_Rebuild follow the same rule, so all
                        // three must stay consistent.
                        if (intComp < 0)
                            {
                            if (cIRec.Left >= 0) fsIndex.Position = cIRec.Left;
                            else
                                {
                                // No child on that side. The parent is rewritten in place with the
                                // offset of the new record, which goes at the end of the index
                                // file. The parent keeps its key, so its serialized length stays
                                // the same and the rewrite does not run into the next record.
                                cIRec.Left = fsIndex.Length;
                                Index_Write(ref cIRec, lngPosition);
                                cIRec.Key = strKey;
                                cIRec.Right = cIRec.Left = -1;
                                cIRec.Index = fsFile.Length;
                                Index_Write(ref cIRec, fsIndex.Length);
                                break;
                                }
                            }
                        else if (intComp > 0)
                            {
                            if (cIRec.Right >= 0) fsIndex.Position = cIRec.Right;
                            else
                                {
                                // Mirror of the Left branch above, for the Right side.
                                cIRec.Right = fsIndex.Length;
                                Index_Write(ref cIRec, lngPosition);
                                cIRec.Key = strKey;
                                cIRec.Right = cIRec.Left = -1;
                                cIRec.Index = fsFile.Length;
                                Index_Write(ref cIRec, fsIndex.Length);
                                break;
                                }
                            }
                        else return;
                        }
                    }
                else
                    {
                    // Empty index: the new record becomes the root at offset 0.
                    cIRec.Key = strKey;
                    cIRec.Right = cIRec.Left = -1;
                    cIRec.Index = fsFile.Length;
                    Index_Write(ref cIRec, fsIndex.Length);
                    }
                //
                // produce font
                //
                long lngAddr1 = fsFile.Length;
                // Only the data-file writes are held under the data-file semaphore, which
                // FontFile_Read also takes.
                semFontFileAccess.WaitOne();
                try
                    {
                    // Each bit of j switches on one style from fntStyleOrder: bit 0 Bold, bit 1
                    // Italic, bit 2 Strikeout, bit 3 Underline. For example, j = 5 (binary 0101)
                    // gives Bold plus Strikeout.
                    for (byte j = 0; j < 16; j++)
                        {
                        FontStyle fntstyleA = (FontStyle)(((j & (byte)Math.Pow(2, 0)) > 0) ? fntStyleOrder[0] : 0);
                        FontStyle fntstyleB = (FontStyle)(((j & (byte)Math.Pow(2, 1)) > 0) ? fntStyleOrder[1] : 0);
                        FontStyle fntstyleC = (FontStyle)(((j & (byte)Math.Pow(2, 2)) > 0) ? fntStyleOrder[2] : 0);
                        FontStyle fntstyleD = (FontStyle)(((j & (byte)Math.Pow(2, 3)) > 0) ? fntStyleOrder[3] : 0);
                        FontStyle fntstyle = fntstyleA | fntstyleB | fntstyleC | fntstyleD;

                        Font fntStyle = new Font(fnt.FontFamily.Name, fnt.Size, fntstyle);
                        // A style's block starts 256 records times its style bits past the font's
                        // start, computed from the style of the created font. For j = 5 that is
                        // 1280 records in.
                        fsFile.Position = lngAddr1 + FontStyleShift(fntStyle);
                        long lngOffset = j * 256;
                        // All 256 codes are written in order, so code c sits c records into its
                        // style block.
                        for (int j2 = 0; j2 < 256; j2++)
                            {
                            char cIn = (char)j2;
                            Rectangle rec = FontFile_Rectangle(fntStyle, cIn);

                            formatter.Serialize(fsFile, rec.Left);
                            formatter.Serialize(fsFile, rec.Top);
                            formatter.Serialize(fsFile, rec.Width);
                            formatter.Serialize(fsFile, rec.Height);
                            }
                        }
                    }
                catch (Exception ex) { }
                // Exceptions end generation early and are discarded; the semaphore is released
                // either way.
                semFontFileAccess.Release();
                }


            /// <summary>
            /// Measures where a character's ink lies. The character is drawn black on white at the
            /// origin of a scratch bitmap, and the leftmost and rightmost non-white columns give a
            /// rectangle spanning the full bitmap height. Ink in columns 1 to 4 of a 20-high bitmap
            /// gives (1, 0, 4, 20).
            /// </summary>
            static Rectangle FontFile_Rectangle(Font fnt, char cIn)
                {
                Color color0 = Color.White;
                SolidBrush sbrBG = new SolidBrush(color0);
                Color color1 = Color.Black;
                SolidBrush sbrFG = new SolidBrush(color1);

                byte intChar = (byte)cIn;
                // Codes 0 to 31 and 127 to 160 get a fixed 10 by 10 rectangle instead of being
                // measured.
                if ((intChar < 32 || intChar >= 127) && intChar <= 160) return new Rectangle(0, 0, 10, 10);
                // A space has no ink, so an underscore is measured in its place to give it a
                // width.
                if (cIn == ' ') cIn = '_';
                string str = cIn.ToString();
                Size sz = TextRenderer.MeasureText(str, fnt);
                Bitmap bmp = new Bitmap(Math.Max(1, (int)(sz.Width * (cIn == '&' ? 2.5 : 1))), sz.Height + 5); // Mono measures some chars (soft hyphen) 0 wide
                using (Graphics g = Graphics.FromImage(bmp))
                    {
                    g.FillRectangle(sbrBG, new RectangleF(0, 0, bmp.Width, bmp.Height));
                    g.DrawString(str, fnt, sbrFG, new Point(0, 0));
                    }
                int left = bmp.Width;
                int right = 0;
                if (cIn != ' ')
                    {
                    for (int x = 0; x < bmp.Width; x++)
                        {
                        for (int y = 0; y < bmp.Height; y++)
                            {
                            Color c = bmp.GetPixel(x, y);
                            // Any pixel that is not exactly the white background counts as ink, so
                            // anti-aliased edges widen the rectangle.
                            if ((c.R != sbrBG.Color.R || c.G != sbrBG.Color.G || c.B != sbrBG.Color.B))
                                {
                                if (x < left) left = x;
                                if (x > right) right = x;
                                }
                            }
                        }
                    }
                // With no ink, left stays at the bitmap width and right at 0, so width is not
                // positive and the fixed 10 by 10 rectangle is returned.
                int width = (right - left) + 1;
                if (width < 1) return new Rectangle(0, 0, 10, 10);
                Rectangle recRet = new Rectangle(left, 0, width, bmp.Height);
                return recRet;
                }


            #region Concurrency

            /// <summary>
            /// Byte length of one serialized rectangle record, the unit for every offset into the
            /// data file. It is measured once by serializing four ints to a scratch file in the
            /// current directory, which is then deleted, and the result is cached in
            /// _lngRecordSize. This relies on every serialized int taking the same space.
            /// </summary>
            static long lngRecordSize
                {
                get
                    {
                    if (_lngRecordSize < 0)
                        {
                        // If Temp.xyz is taken, Temp0.xyz, Temp1.xyz and so on are tried until a
                        // free name is found.
                        string strPath = Directory.GetCurrentDirectory() + @"\Temp.xyz";
                        int c = 0;
                        while (File.Exists(strPath))
                            {
                            string str = Directory.GetCurrentDirectory();
                            strPath = str + @"\Temp" + c++.ToString() + ".xyz";
                            }
                        FileStream fsTemp = new FileStream(strPath, FileMode.Create);
                        fsTemp.Position = 0;
                        Rectangle rec = new Rectangle(11, 0, 254, 111);
                        formatter.Serialize(fsTemp, rec.Left);
                        formatter.Serialize(fsTemp, rec.Top);
                        formatter.Serialize(fsTemp, rec.Width);
                        formatter.Serialize(fsTemp, rec.Height);
                        _lngRecordSize = fsTemp.Position;
                        fsTemp.Close();
                        File.Delete(strPath);
                        }
                    return _lngRecordSize;
                    }
                }


            /// <summary>
            /// Binary semaphores shared by all instances, one per file. Read is the only method
            /// that holds both: it takes the index one first and then, through FontFile_Read, the
            /// data-file one. A semaphore has no owner thread, so code holding one must not call a
            /// method that waits on the same one.
            /// </summary>
            public static Semaphore semFontFileAccess = new Semaphore(1, 1);
            public static Semaphore semIndexFileAccess = new Semaphore(1, 1);

            /// <summary>
            /// Walks the index tree from offset 0 with the same ordering as Font_Create. On an
            /// exact key match it reads the rectangle at block start plus style shift plus code
            /// times record size. Example: block at 0, a Bold font and 'A' (65) give 256 R + 65 R =
            /// 321 R for record size R. A missing key, an empty index or any exception returns
            /// false and leaves recRead unchanged.
            /// </summary>
            static bool Read(Font fnt, char c, enuSelected eSelected, ref Rectangle recRead)
                {
                semIndexFileAccess.WaitOne();
                try
                    {
                    // The shared streams are opened lazily by whichever method needs them first,
                    // and they stay open afterwards.
                    if (fsIndex == null)
                        {
                        if (File.Exists(FontIndex_Filename)) fsIndex = new FileStream(FontIndex_Filename, FileMode.Open);
                        else fsIndex = new FileStream(FontIndex_Filename, FileMode.Create);
                        }
                    //
                    // prepare "file" and "index" streams
                    //

                    if (fsFile == null)
                        {
                        if (File.Exists(FontFile_Filename)) fsFile = new FileStream(FontFile_Filename, FileMode.Open);
                        else fsFile = new FileStream(FontFile_Filename, FileMode.Create);
                        }
                    string strKey = fnt.FontFamily.Name.ToUpper() + fnt.Size.ToString();
                    fsIndex.Position = 0;
                    classIndex_Record cIRec = new classIndex_Record();
                    //
                    // search "index" for font name and size
                    //
                    if (fsIndex.Length > fsIndex.Position)
                        {
                        while (true)
                            {
                            cIRec.Key = (string)formatter.Deserialize(fsIndex);
                            cIRec.Left = (long)formatter.Deserialize(fsIndex);
                            cIRec.Right = (long)formatter.Deserialize(fsIndex);
                            cIRec.Index = (long)formatter.Deserialize(fsIndex);
                            int intComp = String.Compare(cIRec.Key, strKey);
                            if (intComp < 0)
                                {
                                if (cIRec.Left >= 0) fsIndex.Position = cIRec.Left;
                                else break;
                                }
                            else if (intComp > 0)
                                {
                                if (cIRec.Right >= 0) fsIndex.Position = cIRec.Right;
                                else break;
                                }
                            else
                                {
                                // The semaphore is released here because returning skips the
                                // release at the end.
                                recRead = FontFile_Read(cIRec.Index + FontStyleShift(fnt) + ((int)c) * lngRecordSize);
                                semIndexFileAccess.Release();
                                return true;
                                }
                            }
                        }
                    }
                catch (Exception ex) { }
                semIndexFileAccess.Release();
                return false;
                }


            /// <summary>
            /// Reads four ints at lngAddr. On any failure the exception is dropped, and the fields
            /// not yet read stay 0.
            /// </summary>
            static Rectangle FontFile_Read(long lngAddr)
                {
                Rectangle recRet = new Rectangle();
                semFontFileAccess.WaitOne();
                try
                    {
                    fsFile.Position = lngAddr;
                    recRet.X = (int)formatter.Deserialize(fsFile);
                    recRet.Y = (int)formatter.Deserialize(fsFile);
                    recRet.Width = (int)formatter.Deserialize(fsFile);
                    recRet.Height = (int)formatter.Deserialize(fsFile);
                    }
                catch (Exception ex) { }
                semFontFileAccess.Release();
                return recRet;
                }


            /// <summary>
            /// Sums 2 to the power of each style's position in fntStyleOrder and scales the result
            /// by 256 records. Italic plus Underline gives 2 + 8 = 10, which is 2560 records from
            /// the font's block start.
            /// </summary>
            static long FontStyleShift(Font fnt)
                {
                byte bytShift = 0;
                for (int intStyle = 0; intStyle < fntStyleOrder.Length; intStyle++)
                    {
                    if ((fnt.Style & fntStyleOrder[intStyle]) != 0)
                        {
                        bytShift += (byte)Math.Pow(2, intStyle);
                        }
                    }
                return 256 * bytShift * lngRecordSize;
                }
            #endregion


            #endregion


            /// <summary>
            /// _num is not a state; it counts the two real ones and sizes the cache's first
            /// dimension.
            /// </summary>
            public enum enuSelected { NotSelected, Selected, _num };
            /// <summary>
            /// Cache indexed by selection state and character code; get builds the slots that are
            /// still null.
            /// </summary>
            Bitmap[,] bmp = new Bitmap[(int)enuSelected._num, 256];
            SolidBrush _sBrFore = new SolidBrush(Color.Black);
            SolidBrush sBrFore
                {
                get
                    {
                    if (_sBrFore.Color != txt.ForeColor) _sBrFore = new SolidBrush(txt.ForeColor);
                    return _sBrFore;
                    }
                }


            SolidBrush _sBrBack = new SolidBrush(Color.Black);
            SolidBrush sBrBack
                {
                get
                    {
                    if (_sBrBack.Color != txt.BackColor) _sBrBack = new SolidBrush(txt.BackColor);
                    return _sBrBack;
                    }
                }


            // only the primitive values written to the font files may be read back
            sealed class classPrimitiveBinder : SerializationBinder
                {
                /// <summary>
                /// Types are matched by full name alone, ignoring the assembly. Anything other than
                /// int, long or string throws, and the callers' catch blocks turn that into a
                /// failed read.
                /// </summary>
                public override Type BindToType(string assemblyName, string typeName)
                    {
                    if (typeName == typeof(int).FullName) return typeof(int);
                    if (typeName == typeof(long).FullName) return typeof(long);
                    if (typeName == typeof(string).FullName) return typeof(string);
                    throw new SerializationException("Unexpected type in font file: " + typeName);
                    }
                }


            /// <summary>
            /// One formatter for all reads and writes of both files.
            /// </summary>
            public static BinaryFormatter formatter = new BinaryFormatter() { Binder = new classPrimitiveBinder() };
            /// <summary>
            /// The order fixes which bit each style takes in both Font_Create and FontStyleShift,
            /// and so where each style's block sits in the data file; existing files are laid out
            /// by it.
            /// </summary>
            static FontStyle[] fntStyleOrder = new FontStyle[]
                {
                FontStyle.Bold, FontStyle.Italic, FontStyle.Strikeout, FontStyle.Underline
                };
            /// <summary>
            /// Open streams shared by every textbox. The index stream is closed and reopened in
            /// Font_BinTree_Rebuild.
            /// </summary>
            static FileStream fsFile = null;
            static FileStream fsIndex = null;
            static long _lngRecordSize = -1;
            /// <summary>
            /// Gets a single-character as a Bitmap, storing it away in a 2-dimensional array for quick future retrieval.
            /// </summary>
            /// <param name="cIn">The character for which you desire a bitmap.</param>
            /// <param name="eSelected">Whether the background of the bitmap should be the enclosing object's forecolor or backcolor.</param>
            /// <returns>Returns a character rendered as a bitmap.</returns>
            public Bitmap get(char cIn, enuSelected eSelected)
                {
                // Codes above 255 have no cache slot or file entry and give null.
                if (cIn > 255) return null;
                byte c = (byte)cIn;
                if (bmp[(int)eSelected, c] == null)
                    {
                    Color color1 = txt.BackColor;
                    SolidBrush sBrColor1 = new SolidBrush(color1);
                    Color color2 = txt.ForeColor;
                    SolidBrush sBrColor2 = new SolidBrush(color2);
                    // Codes 128 to 160 are never rendered; their slot stays null and null is
                    // returned.
                    if (c < 128 || c > 160)
                        {
                        string s = cIn.ToString();
                        Rectangle recRead = new Rectangle();
                        // If the font is not yet in the files, it is created and the read is tried
                        // once more. If that also fails, null is returned without caching, so the
                        // next call tries again.
                        if (!Read(fntStandard, cIn, eSelected, ref recRead))
                            {
                            Font_Create(fntStandard);
                            if (!Read(fntStandard, cIn, eSelected, ref recRead)) return null;
                            }

                        Rectangle recRect = new Rectangle(0, 0, recRead.Width, recRead.Height);
                        Size szText = TextRenderer.MeasureText(s, fntStandard);

                        // create an image with that string drawn on it
                        Bitmap bmpTemplate = new Bitmap(szText.Width * 3, szText.Height * 2);

                        // draw character on bitmap template
                        Color color = Math3.classRND.Get_Color();
                        using (Graphics g = Graphics.FromImage(bmpTemplate))
                            {
                            // A selected glyph is inverted: ForeColor background with BackColor
                            // text.
                            g.FillRectangle(eSelected == enuSelected.Selected ? sBrColor2 : sBrColor1, new RectangleF(0, 0, bmpTemplate.Width, bmpTemplate.Height));
                            g.DrawString(s, fntStandard, eSelected == enuSelected.Selected ? sBrColor1 : sBrColor2, new Point(0, 0));
                            }

                        // cut out target character
                        Bitmap bmpRet = new Bitmap(recRect.Width, recRect.Height);
                        using (Graphics g = Graphics.FromImage(bmpRet))
                            {
                            // The glyph is drawn at the same origin as in FontFile_Rectangle, so
                            // the stored columns cut out just its ink, at full height, into a
                            // bitmap of that size.
                            g.DrawImage(bmpTemplate, recRect, recRead, GraphicsUnit.Pixel);
                            }

                        // save as character in array
                        bmp[(int)eSelected, c] = bmpRet;
                        }
                    }
                return bmp[(int)eSelected, c];
                }
            /// <summary>
            /// Rebuilds the index tree from its own records. All records are read with their links
            /// cleared, and the file is deleted and recreated. The records are then re-inserted one
            /// at a time, in an order picked with Math3.classRND.Get_Int, using the same
            /// Left-greater ordering. Each record keeps its Index, so the data-file blocks stay
            /// where they are.
            /// </summary>
            public static void Font_BinTree_Rebuild()
                {
                //
                // prepare "index" stream
                //
                if (fsIndex == null)
                    {
                    if (File.Exists(FontIndex_Filename)) fsIndex = new FileStream(FontIndex_Filename, FileMode.Open);
                    else fsIndex = new FileStream(FontIndex_Filename, FileMode.Create);
                    }
                List<classIndex_Record> lstIndex = new List<classIndex_Record>();
                fsIndex.Position = 0;
                // Steps through the records back to back, relying on Index_Read leaving the stream
                // just past the record it read.
                while (fsIndex.Position < fsIndex.Length)
                    {
                    classIndex_Record cIRec = Index_Read(fsIndex.Position);
                    cIRec.Left = cIRec.Right = -1;
                    lstIndex.Add(cIRec);
                    }
                fsIndex.Close();
                File.Delete(FontIndex_Filename);
                if (File.Exists(FontIndex_Filename)) fsIndex = new FileStream(FontIndex_Filename, FileMode.Open);
                else fsIndex = new FileStream(FontIndex_Filename, FileMode.Create);
                while (lstIndex.Count > 0)
                    {
                    int intIndex = Math3.classRND.Get_Int(0, lstIndex.Count);
                    classIndex_Record cIRecIns = lstIndex[intIndex];
                    lstIndex.Remove(cIRecIns);
                    // The first record inserted becomes the root at offset 0.
                    if (fsIndex.Length == 0)
                        {
                        Index_Write(ref cIRecIns, 0);
                        continue;
                        }
                    fsIndex.Position = 0;
                    classIndex_Record cIRec = null;
                    while (true)
                        {
                        long lngPosition = fsIndex.Position;
                        cIRec = Index_Read(fsIndex.Position);
                        int intComp = String.Compare(cIRec.Key, cIRecIns.Key);
                        if (intComp < 0)
                            {
                            if (cIRec.Left >= 0) fsIndex.Position = cIRec.Left;
                            else
                                {
                                // The new record is appended at the end of the file, and the
                                // parent, rewritten in place, is linked to it.
                                cIRec.Left = fsIndex.Length;
                                Index_Write(ref cIRec, lngPosition);
                                Index_Write(ref cIRecIns, cIRec.Left);
                                break;
                                }
                            }
                        else if (intComp > 0)
                            {
                            if (cIRec.Right >= 0) fsIndex.Position = cIRec.Right;
                            else
                                {
                                cIRec.Right = fsIndex.Length;
                                Index_Write(ref cIRec, lngPosition);
                                Index_Write(ref cIRecIns, cIRec.Right);
                                break;
                                }
                            }
                        else
                            {
                            // A duplicate key shows a message box, and that record is left out of
                            // the new tree.
                            MessageBox.Show("IxnoBex.Textbox.classFont.Font_RebuildBinTree() - this hsould not happen");
                            break;
                            }
                        }
                    }
                }


            /// <summary>
            /// Writes the four fields in the order Key, Left, Right, Index, which is the order
            /// Index_Read and Read expect; errors are discarded.
            /// </summary>
            private static void Index_Write(ref classIndex_Record cIRec, long lngPosition)
                {
                semIndexFileAccess.WaitOne();
                try
                    {
                    fsIndex.Position = lngPosition;
                    formatter.Serialize(fsIndex, cIRec.Key);
                    formatter.Serialize(fsIndex, cIRec.Left);
                    formatter.Serialize(fsIndex, cIRec.Right);
                    formatter.Serialize(fsIndex, cIRec.Index);
                    }
                catch (Exception ex) { }
                semIndexFileAccess.Release();
                }


            /// <summary>
            /// On failure the exception is dropped, and fields not yet read keep their defaults:
            /// Key empty and offsets -1.
            /// </summary>
            static classIndex_Record Index_Read(long lngAddr)
                {
                classIndex_Record cIRec = new classIndex_Record();
                semIndexFileAccess.WaitOne();
                try
                    {
                    if (fsIndex == null)
                        {
                        if (File.Exists(FontIndex_Filename)) fsIndex = new FileStream(FontIndex_Filename, FileMode.Open);
                        else fsIndex = new FileStream(FontIndex_Filename, FileMode.Create);
                        }
                    fsIndex.Position = lngAddr;
                    cIRec.Key = (string)formatter.Deserialize(fsIndex);
                    cIRec.Left = (long)formatter.Deserialize(fsIndex);
                    cIRec.Right = (long)formatter.Deserialize(fsIndex);
                    cIRec.Index = (long)formatter.Deserialize(fsIndex);
                    }
                catch (Exception ex) { }
                semIndexFileAccess.Release();
                return cIRec;
                }
            #endregion
            }
        #endregion


        /// <summary>
        /// One index tree node. Key is family plus size; Left and Right are byte offsets of child
        /// records in the index file, or -1; Index is the byte offset of the font's block in the
        /// data file.
        /// </summary>
        public class classIndex_Record
            {
            public string Key = "";
            public long Left = -1;
            public long Right = -1;
            public long Index = -1;
            }
        }
    }
