/*
 * Shows text wrapped to the control's width, with a classScrollBar child that scrolls by whole
 * lines. Setting Text or resizing calls Reset, which rebuilds the line list through Parse_Text and
 * then sets the scroll bar's visibility, page size and position. Each classLine stores its stacked
 * position and renders its own bitmap on demand. Draw blits lines starting at the scroll bar's
 * Value and frees the bitmaps of lines that scrolled out of view. The mouse handlers move the
 * scroll bar, and WordUnderMouse maps the last mouse position back to a word among the drawn
 * lines.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace IxnoBex
{
    public class TextDisplay: SweepPrune_Object
    {
        TextDisplay cMyRef = null;
        /// <summary>
        /// Registers with the container, creates the scroll bar in the same container, and wires
        /// the size, wheel and mouse handlers. MouseClick is not wired here.
        /// </summary>
        public TextDisplay(ref SPContainer SPContainer) : base(ref SPContainer)
        {
            cMyRef = this;
            this.SPContainer = SPContainer;
            SPContainer.Add(ref cMyRef);
            cScrollBar = new classScrollBar(ref SPContainer);
            cScrollBar.ValueChanged = new EventHandler(cScrollBar_ValueChanged);
            Sizechanged = new EventHandler(Event_SizeChanged);
            MouseWheel = new MouseEventHandler(Event_MouseWheel);
            MouseDown = new MouseEventHandler(Event_MouseDown);
            MouseUp = new MouseEventHandler(Event_MouseUp);
            MouseMove = new MouseEventHandler(Event_MouseMove);
        }
        public override void Draw()
        {
            // Redraws only when flagged and not during a container build.
            if (!cEle.NeedsToBeRedrawn || SPContainer.BuildingInProgress)
                return;
            Bitmap bmp = new Bitmap(recSP.Width, recSP.Height);
            Graphics g = Graphics.FromImage(bmp);
            Pen p = new Pen(ForeColor);
            if (BackgroundImage != null)
                g.DrawImage(BackgroundImage, new Point(0, 0));
            else
                g.FillRectangle(sbrBackColor, new RectangleF(0, 0, bmp.Width, bmp.Height));
            if (DrawBorder)
                g.DrawRectangle(p, new Rectangle(0, 0, bmp.Width - 1, bmp.Height - 1));
            Point pt = new Point(0, 0);
            // The first line drawn is the scroll bar's Value, treated as 0 when negative.
            int i = cScrollBar.Value;
            if (i < 0)
                i = 0;
            List<classLine> lstTemp = new List<classLine>();
            // Stacks line bitmaps from the top until one ends below Height, so the last drawn line
            // may be cut off.
            while (i < lstLines.Count)
            {
                g.DrawImage(lstLines[i].bmp, pt);
                pt.Y += lstLines[i].bmp.Height;
                // Lines drawn again are taken out of the previous drawn list, so only lines now
                // off screen remain there. Their bitmaps are freed and the new list replaces the
                // old one.
                lstLinesDrawn.Remove(lstLines[i]);
                lstTemp.Add(lstLines[i]);
                i++;
                if (pt.Y > Height || i >= lstLines.Count)
                    break;
            }
            while (lstLinesDrawn.Count > 0)
            {
                lstLinesDrawn[0].FreeBitmap();
                lstLinesDrawn.RemoveAt(0);
            }
            lstLinesDrawn = lstTemp;
            if (cScrollBar.Visible)
            {
                cScrollBar.recDraw = new Rectangle(bmp.Width - cScrollBar.Thickness, 0, cScrollBar.Thickness, bmp.Height);
                cScrollBar.recSliderDraw = recSlider;
                g.FillRectangle(Brushes.Gray, cScrollBar.recDraw);
                g.FillRectangle(Brushes.DarkGray, cScrollBar.recSliderDraw);
            }

            // Child elements' images are drawn over the text at their own rectangles, and their
            // redraw flags are cleared.
            for (int z = 0; z < cEle.lstEle.Count; z++)
            {
                var cEleChild = cEle.lstEle.lst[z];
                var bmpChild = cEleChild.MyImage;
                if (bmpChild != null)
                {
                    g.DrawImage(bmpChild, cEleChild.rec);
                    cEleChild.NeedsToBeRedrawn = false;
                }
            }

            g.Dispose();

            // Makes BackColor pixels transparent when the container background should show
            // through.
            if (BackTransSPContainer)
                bmp.MakeTransparent(BackColor);
            MyImage = bmp;
        }
        public void Reset()
        {
            // The order matters: lines must be parsed before the scroll bar's page size and
            // visibility can be worked out from their positions.
            lstLines.Clear();
            Parse_Text();
            cScrollBar.recDraw = new Rectangle(Width - cScrollBar.Thickness, 0, cScrollBar.Thickness, Height);
            if (lstLines.Count > 0 && lstLines[lstLines.Count - 1].rec.Bottom > Height)
            {
                int i = 0;
                while (i < lstLines.Count && lstLines[i].rec.Bottom < Height)
                    i++;
                cScrollBar.LargeChange = i - 1;
                cScrollBar.Visible = true;
            }
            else
                cScrollBar.Visible = false;
            cScrollBar.Value = 0;
        }


        bool bolDrawBorder = false;
        public bool DrawBorder
        {
            get
            {
                return bolDrawBorder;
            }
            set
            {
                bolDrawBorder = value;
            }
        }
        int LineHeight
        {
            get
            {
                // Uses the height of the first line's bitmap as every line's height. Reading it
                // renders that bitmap again if it was freed.
                if (lstLines.Count == 0)
                    return 0;
                return lstLines[0].bmp.Height;
            }
        }
        int TotalHeight
        {
            get
            {
                if (lstLines.Count == 0)
                    return 0;
                return lstLines[lstLines.Count - 1].rec.Bottom;
            }
        }
        int SliderHeight
        {
            get
            {
                // Same proportion as the list control uses: Height squared over the total text
                // height.
                return (int)(Math.Pow((double)Height, 2) / TotalHeight);
            }
        }
        int SliderTop
        {
            get
            {
                // Maps the scrolled pixel offset of Value lines onto the free track length.
                return (Height - SliderHeight) * (cScrollBar.Value * LineHeight) / (TotalHeight - Height);
            }
        }
        Rectangle _recSlider = new Rectangle();
        int intScrollBarWidth = 10;
        Rectangle recSlider
        {
            get
            {
                Size sz = new Size(intScrollBarWidth, SliderHeight);
                Point st = new Point(Width - intScrollBarWidth, SliderTop);
                _recSlider = new Rectangle(st, sz);
                return _recSlider;
            }
        }
        public override string Text
        {
            get
            {
                return strText;
            }
            set
            {
                    // Tabs become three spaces before measuring. Every set rebuilds the lines and
                    // scrolls back to the top.
                    strText = value.Replace("\t", "   ");
                Reset();
            }
        }
        void Parse_Text()
        {
            // Empty text leaves the line list as it is and skips the scroll bar update.
            if (Text.Length == 0)
                return;
            lstLines.Clear();
            int intLastSpace = 0;
            int index = 0;
            int indexLastLine = 0;

            // Splits on both CR and LF and drops the empty pieces, so blank lines and CRLF pairs
            // both disappear and each remaining piece wraps on its own.
            List<string> lst = Text.Split(new char[] { '\r', '\n' }).ToList();
            while (lst.Contains(""))
                lst.Remove("");


            // Width left for text once the scroll bar's thickness is reserved.
            int intMaxWidth = Width - cScrollBar.Thickness;
            string strTest = "";
            for (int i = 0; i < lst.Count; i++)
            {
                string str = lst[i];
                index = 0;
                indexLastLine = 0;
                strTest = "";
                while (index < str.Length)
                {
                    char c = str[index];
                    strTest += c;
                    // Characters are added one at a time until the measured text is wider than the
                    // space. The line then ends at the last break character seen, or one character
                    // before the overflow when there was none since the line start. Example: in
                    // "the cat sat" overflowing at the s of sat (index 8) with the last space at
                    // 7, the line is "the cat" and the next one starts at 7.
                    if (TextRenderer.MeasureText(strTest, Font).Width > intMaxWidth)
                    {
                        // An overflow within two characters of the line start stops parsing
                        // entirely. The lines made so far are kept and the scroll bar update below
                        // is skipped.
                        if (index < indexLastLine + 2)
                            return;
                        if (intLastSpace == indexLastLine)
                            intLastSpace = index - 1;
                        int len = intLastSpace - indexLastLine;

                        if (intLastSpace > str.Length)
                            len = str.Length - indexLastLine;

                        strTest = str.Substring(indexLastLine, len);
                        classLine cLine = new classLine(ref cMyRef, strTest);
                        // Each line is placed directly below the previous one, so rec.Bottom of
                        // the last line is the total text height.
                        Point h = lstLines.Count > 0 ? new Point(0, lstLines[lstLines.Count - 1].rec.Bottom) : new Point(0, 0);

                        cLine.rec = new Rectangle(h, cLine.Size);
                        lstLines.Add(cLine);
                        indexLastLine = index = intLastSpace;
                        strTest = "";
                    }
                    // Any character other than a letter, a digit or one of .,!?:; marks a possible
                    // break point, so punctuation stays with its word.
                    if (!char.IsLetterOrDigit(c) && !".,!?:;".Contains(c))
                        intLastSpace = index;
                    index++;
                }

                // Whatever remains after the last break becomes the final line for this piece.
                if (indexLastLine < str.Length)
                {
                    classLine cLine = new classLine(ref cMyRef, str.Substring(indexLastLine));
                    Point p = lstLines.Count > 0 ? new Point(0, lstLines[lstLines.Count - 1].rec.Bottom) : new Point(0, 0);
                    cLine.rec = new Rectangle(p, cLine.Size);
                    lstLines.Add(cLine);
                }
            }
            // Lines per view and Max: 20 lines of 15 pixels in a 100-pixel box give 6 per page and
            // Max 14.
            int lngLines = lstLines.Count > 0 ? Height / lstLines[0].bmp.Height : 0;
            if (lstLines.Count == 0)
                cScrollBar.Max = 0;
            else
                cScrollBar.Max = lstLines.Count - lngLines;
            cScrollBar.Value = 0;
            cScrollBar.LargeChange = lngLines;
            cEle.NeedsToBeRedrawn = true;
        }
        public classScrollBar cScrollBar = null;
        private void cScrollBar_ValueChanged(object sender, EventArgs e)
        {
            // Drops the cached image and asks for a redraw so the new first line is shown.
            _MyImage = null;
            cEle.NeedsToBeRedrawn = true;
        }
        List<classLine> lstLines = new List<classLine>();
        List<classLine> lstLinesDrawn = new List<classLine>();
        private void Event_SizeChanged(object sender, EventArgs e)
        {
            Reset();
        }
        public void Event_MouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta < 0)
                cScrollBar.ScrollDown();
            else
                cScrollBar.ScrollUp();
        }
        public void Event_MouseDown(object sender, MouseEventArgs e)
        {
            // Reads the position saved by the last MouseMove rather than e. Within the slider's
            // column, a press above the slider steps up and a press below it steps down. A press
            // on the slider starts a grab that records the slider's offset from the cursor, which
            // is zero or negative.
            if (ptMouse.X > cScrollBar.recSliderDraw.Left && ptMouse.X < cScrollBar.recSliderDraw.Right)
            {
                if (ptMouse.Y < cScrollBar.recSliderDraw.Top)
                {
                    cScrollBar.StepUp();
                }
                else if (ptMouse.Y > cScrollBar.recSliderDraw.Bottom)
                {
                    cScrollBar.StepDown();
                }
                else
                {
                    cScrollBar.ptGrab = new Point(cScrollBar.recSliderDraw.Left - ptMouse.X, cScrollBar.recSliderDraw.Top - ptMouse.Y);
                    cScrollBar.Grabbed = true;
                }
            }
        }
        public void Event_MouseUp(object sender, MouseEventArgs e)
        {
            cScrollBar.Grabbed = false;
        }
        public void Event_MouseClick(object sender, MouseEventArgs e)
        {
            if (MouseClick != null)
                MouseClick(sender, e);
        }
        Point ptMouse
        {
            get
            {
                return _ptMouse;
            }
            set
            {
                _ptMouse = value;
            }
        }
        public void Event_MouseMove(object sender, MouseEventArgs e)
        {
            ptMouse = new Point(e.X, e.Y);
            if (cScrollBar.Grabbed)
            {
                // The slider top, found as cursor Y plus the negative grab offset, maps linearly
                // onto 0..Max. Example: Max 14, Height 100, a 20-pixel slider and a slider top of
                // 40 give 14 * 40 / 80 = 7.
                cScrollBar.Value = cScrollBar.Max * (ptMouse.Y + cScrollBar.ptGrab.Y) / ((Height - cScrollBar.recSliderDraw.Height));
            }
        }

        public string WordUnderMouse
        {
            get
            {
                // Finds the drawn line under ptMouse by a halving search that starts near the
                // middle and moves toward the cursor. Once the step falls to 1 it moves one line
                // at a time, and after 32 such steps it returns an empty string. Y is compared in
                // view coordinates, offset by the first drawn line's top.
                if (lstLinesDrawn.Count == 0)
                    return "";
                var i = lstLinesDrawn.Count;
                var lngNum = lstLinesDrawn.Count;
                int diff = -1;
                int intTries = 0;
                while (true)
                {
                    lngNum /= 2;
                    if (lngNum < 1)
                    {
                        lngNum = 1;
                        intTries++;
                        if (intTries > 32)
                            return "";
                    }
                    i += diff * lngNum;
                    if (i < 0)
                        i = 0;
                    else if (i >= lstLinesDrawn.Count)
                        i = lstLinesDrawn.Count - 1;

                    if (lstLinesDrawn[i].LineContainsPoint(ptMouse))
                        break;

                    diff = ptMouse.Y > (lstLinesDrawn[i].rec.Bottom - lstLinesDrawn[0].rec.Top) ? 1 : -1;
                }
                string strLine = lstLinesDrawn[i].Text;
                // Walks the line collecting characters. At each non-letter-or-digit it returns the
                // word collected before it once the text before that character is wider than the
                // cursor X. Otherwise it returns whatever was collected after the last break.
                int strI = 0;
                string lettersSoFar = "";
                while (strI < strLine.Length)
                {
                    char x = strLine[strI];
                    lettersSoFar += x;
                    if (!char.IsLetterOrDigit(x))
                    {
                        if (TextRenderer.MeasureText(strLine.Substring(0, strI), Font).Width > ptMouse.X)
                            return lettersSoFar.Substring(0, lettersSoFar.Length - 1);
                        lettersSoFar = "";
                    }
                    strI++;
                }
                return lettersSoFar;
            }
        }
        /// <summary>
        /// One wrapped line: its text, its position in full-text coordinates, and a lazily rendered
        /// bitmap.
        /// </summary>
        public class classLine
        {
            TextDisplay txtDisplay = null;
            public classLine(ref TextDisplay txtDisplay, string strText)
            {
                this.txtDisplay = txtDisplay;
                this.strText = strText;
            }
            Rectangle _rec = new Rectangle();
            public Rectangle rec
            {
                get
                {
                    return _rec;
                }
                set
                {
                    _rec = value;
                }
            }
            public bool LineContainsPoint(Point pt)
            {
                // Vertical bounds are shifted up by the first drawn line's top so they match
                // on-screen coordinates. Points on the edges do not count as inside.
                return pt.X > rec.Left && pt.X < rec.Right && pt.Y > (rec.Top - txtDisplay.lstLinesDrawn[0].rec.Top) && pt.Y < (rec.Bottom - txtDisplay.lstLinesDrawn[0].rec.Top);
            }
            Size _sz = new Size(0, 0);
            public Size Size
            {
                get
                {
                    // Measured once and cached. Empty text measures zero width, so it is measured
                    // again on each read.
                    if (_sz.Width == 0)
                        _sz = TextRenderer.MeasureText(Text, txtDisplay.Font);
                    return _sz;
                }
            }
            public int Index
            {
                get
                {
                    // Linear search, so its cost grows with the line count.
                    return txtDisplay.lstLines.IndexOf(this);
                }
            }
            string strText = "";
            public string Text
            {
                get
                {
                    return strText;
                }
            }

            Bitmap _bmp = null;
            public Bitmap bmp
            {
                get
                {
                    // Rendered on first use with the control's colours and font, 10 pixels wider
                    // than the text. After FreeBitmap, the next read renders it again.
                    if (_bmp == null)
                    {
                        Size szText = TextRenderer.MeasureText(strText, txtDisplay.Font);
                        _bmp = new Bitmap(szText.Width + 10, szText.Height);
                        using (Graphics g = Graphics.FromImage(_bmp))
                        {
                            g.FillRectangle(txtDisplay.sbrBackColor, new RectangleF(0, 0, _bmp.Width, _bmp.Height));
                            g.DrawString(strText, txtDisplay.Font, new SolidBrush(txtDisplay.ForeColor), new Point(0, 0));
                        }
                    }
                    return _bmp;
                }
            }
            public void FreeBitmap()
            {
                // Disposes the bitmap; Draw calls this for lines that have left the view.
                _bmp.Dispose();
                _bmp = null;
            }
        }

        Point _ptMouse = new Point();
    }
}
