/*
 * Implements a scrollable list control that draws itself into a bitmap inside an SPContainer, with
 * a thin scroll bar along the right edge. The owner forwards mouse events to the lbx_ handlers.
 * These set ptMouse, whose setter maps the Y position to a row and drives hover, drag-to-extend
 * selection and scroll-bar grabbing. Selection is held in one index list: SelectedIndex is its
 * first entry, and a drag anchor marks where a range selection started. Each visible change sets
 * cEle.NeedsToBeRedrawn, and Draw rebuilds MyImage only when that flag is set and the container is
 * not mid-build.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace IxnoBex
{
    public class ListBox : SweepPrune_Object
    {


        /// <summary>
        /// First item row shown at the top of the view. Scrolling changes only this offset, and
        /// Draw paints NumVisible rows starting from it.
        /// </summary>
        int _Index_TopVisible = 0;
        public int Index_TopVisible
        {
            get
            {
                return _Index_TopVisible;
            }
            set
            {
                if(_Index_TopVisible!=value)
                {
                    _Index_TopVisible = value;
                }
            }
        }
        EventHandler _SelectedIndexChanged = null;
        public EventHandler SelectedIndexChanged
        {
            get
            {
                return _SelectedIndexChanged;
            }
            set
            {
                _SelectedIndexChanged = value;
            }
        }

        /// <summary>
        /// Each wheel notch moves one row, whatever the size of Delta; a zero Delta does nothing.
        /// </summary>
        public void lbx_MouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta > 0) Scroll_Up();
            else if (e.Delta < 0) Scroll_Down();
        }
        /// <summary>
        /// Draw sets this to the text of the row it paints under the mouse, and it keeps that value
        /// after the hover ends.
        /// </summary>
        string strWordsPaintedUnderMouse = "";
        public string WordsPaintedUnderMouse
        {
            get
            {
                return strWordsPaintedUnderMouse;
            }
            set
            {
                strWordsPaintedUnderMouse = value;
            }
        }
        /// <summary>
        /// The click is passed on only for the left button and only when the press did not become a
        /// drag selection, so ending a range drag does not also raise MouseClick.
        /// </summary>
        public void lbx_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                if (MouseClick != null&&!Multiselecting)
                    MouseClick(this, e);
        }
        /// <summary>
        /// Static, so one slider grab is shared by every ListBox instance; MouseDown sets it and
        /// any left-button MouseUp clears it.
        /// </summary>
        static bool _bolGrab = false;
        public static bool bolGrab
        {
            get
            {
                return _bolGrab;
            }
            set
            {
                _bolGrab = value;
            }
        }
        private Point _ptMouse = new Point();
        /// <summary>
        /// Offset of the press point from the slider's top-left corner, kept so the slider does not
        /// jump under the cursor while it is dragged.
        /// </summary>
        Point ptGrab = new Point();


        /// <summary>
        /// Setting ptMouse first refreshes the row under the cursor, which the selection below
        /// reads. While the scroll bar is shown, a press on it selects nothing, and a press within
        /// the slider's vertical span starts a drag. When there is no scroll bar, the right strip
        /// counts as part of the list.
        /// </summary>
        public void lbx_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ptMouse = new Point(e.X, e.Y);
                if (TotalHeight <= Height || !classSPMath.PointIsInsideARectangle(ptMouse, recScrollBar))
                    SelectedIndex = IndexUnderMouse;
                if (TotalHeight > Height)
                    if (classSPMath.PointIsInsideARectangle(ptMouse, recScrollBar))
                        if (ptMouse.Y > recSlider.Top && ptMouse.Y < recSlider.Bottom)
                        {
                            ptGrab = new Point(ptMouse.X - recSlider.Left, ptMouse.Y - recSlider.Top);
                            bolGrab = true;
                        }
            }
        }
        public void lbx_MouseMove(object sender, MouseEventArgs e)
        {
            if (bolGrab)
            {
                int pxY = e.Y - ptGrab.Y;
                // Inverts the SliderTop mapping. With 50 rows of 20 pixels in a 200-pixel box
                // (TotalHeight 1000, slider 40), a slider top of 80 gives 80 * 800 / (160 * 20) =
                // 20 as the new top row.
                int intIndex_TopVisible = pxY * (TotalHeight - Height) / ((Height - SliderHeight) * ItemHeight);
                // Clamps so the last page stays full: with 50 items and 10 visible, the top row
                // cannot go past 40.
                if (intIndex_TopVisible < 0)
                    intIndex_TopVisible = 0;
                else if (intIndex_TopVisible + NumVisible > Items.Count)
                    intIndex_TopVisible = Items.Count - NumVisible;
                Index_TopVisible = intIndex_TopVisible;
                cEle.NeedsToBeRedrawn = true;
            }
            else
            {
                // Without a drag only the hover row is tracked. The ptMouse setter also extends a
                // multi-selection while the left button is held.
                ptMouse = new Point(e.X, e.Y);
            }
        }
        public void lbx_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Release always ends a slider drag, even when it happens over the list.
                bolGrab = false;
                ptMouse = new Point(e.X, e.Y);
                if (TotalHeight > Height)
                    if (classSPMath.PointIsInsideARectangle(ptMouse, recScrollBar))
                    {
                        // Clicking the track above or below the slider pages by NumVisible,
                        // trimmed so the top row stays between 0 and Items.Count - NumVisible.
                        // Example with 50 items and 10 visible: top 4 pages up by 4 to reach 0,
                        // and top 35 pages down by 5 to reach 40.
                        if (ptMouse.Y < recSlider.Top)
                        {
                            int st = NumVisible;
                            if (Index_TopVisible - st < 0)
                                st = Index_TopVisible;
                            Scroll_Up(st);
                        }
                        else if (ptMouse.Y > recSlider.Bottom)
                        {
                            int st = NumVisible;
                            if (Index_TopVisible + st + NumVisible >= Items.Count)
                                st = Items.Count - NumVisible - Index_TopVisible;
                            Scroll_Down(st);
                        }
                        // Track clicks return early, so they neither select a row nor reset the
                        // drag state below.
                        return;
                    }
                // Row index from the release height. With MultiSelect on, a plain click with no
                // drag collapses the selection to this row.
                int si = Index_TopVisible + e.Y / ItemHeight;
                if (MultiSelect && !Multiselecting && si < Items.Count)
                    SelectedIndex = si;

                // Clearing the drag state and the anchor here means the next press starts a fresh
                // range.
                Multiselecting = false;
                _intSelecting_IndexSelectedFirst = -1;
                cEle.NeedsToBeRedrawn = true;
            }
        }
        public void lbxMouseLeave(object sender, MouseEventArgs e)
        {
            // Building is started only if it is not already running, and it is completed only by
            // the call that started it, so a caller's build in progress is not ended early. Draw
            // does nothing until the build completes.
            bool BuildingAlready = SPContainer.BuildingInProgress;
            SPContainer.Building_Start();
            intIndexUnderMouse = -1;
            cEle.NeedsToBeRedrawn = true;
            if (!BuildingAlready) SPContainer.Building_Complete();



        }
        public void lbx_MouseEnter(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// Item storage, created in the constructor with a reference back to this list.
        /// </summary>
        public ItemsHandler Items = null;


        /// <summary>
        /// True once a left-button drag has moved off the anchor row with MultiSelect on. It
        /// suppresses MouseClick and the single-row reselect on release.
        /// </summary>
        bool bolMultiselecting = false;

        private bool Multiselecting
        {
            get
            {
                return bolMultiselecting;
            }
            set
            {
                bolMultiselecting = value;
            }
        }
        bool bolMultiSelect = false;
        public bool MultiSelect
        {
            get
            {
                return bolMultiSelect;
            }
            set
            {
                bolMultiSelect = value;
            }
        }
        /// <summary>
        /// Anchor row of a range drag, or -1 when there is none.
        /// </summary>
        int _intSelecting_IndexSelectedFirst = -1;
        /// <summary>
        /// Selected rows. SelectedIndex reads and replaces this list as a single entry, and Draw
        /// highlights the other entries when MultiSelect is on.
        /// </summary>
        List<int> lstSelectedIndices = new List<int>();
        public int SelectedIndex
        {
            get
            {
                // Returns -1 when nothing is selected.
                return lstSelectedIndices.Count > 0 ? lstSelectedIndices[0] : -1;
            }
            set
            {
                // Replaces any range with this single value, even -1 or an out-of-range value,
                // which the getter then returns as is. The anchor is cleared so that a following
                // drag starts over.
                lstSelectedIndices.Clear();
                lstSelectedIndices.Add(value);
                if (SelectedIndexChanged != null)
                    SelectedIndexChanged(this, new EventArgs());

                cEle.NeedsToBeRedrawn = true;
                _intSelecting_IndexSelectedFirst = -1;
            }
        }
        public string SelectedItem
        {
            get
            {
                // Returns an empty string when the index is out of range or the item is missing.
                if (SelectedIndex >= 0 && SelectedIndex < Items.Count)
                {
                    classItem cItem = Items.Get(SelectedIndex);
                    if (cItem == null)
                        return "";
                    return cItem.Text;
                }
                return "";
            }
        }
        /// <summary>
        /// Setting the anchor also resets the selection to just that row when it is a valid index,
        /// or to nothing otherwise.
        /// </summary>
        int intSelecting_IndexSelectedFirst
        {
            get
            {
                return _intSelecting_IndexSelectedFirst;
            }
            set
            {
                _intSelecting_IndexSelectedFirst = value;
                lstSelectedIndices.Clear();
                if(_intSelecting_IndexSelectedFirst>=0&&_intSelecting_IndexSelectedFirst<Items.Count)
                    lstSelectedIndices.Add(_intSelecting_IndexSelectedFirst);

                cEle.NeedsToBeRedrawn = true;
            }
        }
        public List<int> SelectedIndices
        {
            get
            {
                return lstSelectedIndices;
            }
            set
            {
                // Sorts with SpecialComparer_int and then trims out-of-range values from both
                // ends. The trims remove all of them only when that sort puts the smallest values
                // first. A new list is stored, not the caller's own list.
                value = value.OrderBy(num => num, new SpecialComparer_int()).ToList();
                while (value.Count>0&&value[0] < 0)
                    value.RemoveAt(0);
                while(value.Count>0&&value[value.Count-1]>=Items.Count)
                    value.RemoveAt(value.Count - 1);
                lstSelectedIndices = value;
                cEle.NeedsToBeRedrawn = true;
            }
        }
        /// <summary>
        /// Rebuilds the selection as the inclusive run between the anchor and the row under the
        /// mouse, in either direction: anchor 3 with the mouse on 7 gives 3..7, and with the mouse
        /// on 1 gives 1..3. If there is no anchor yet, the row under the mouse becomes the anchor.
        /// </summary>
        void Selecting_SetSelected()
        {
            if (IndexUnderMouse < 0)
                return;
            if(intSelecting_IndexSelectedFirst<0)
            {
                intSelecting_IndexSelectedFirst = IndexUnderMouse;
                lstSelectedIndices.Clear();
                lstSelectedIndices.Add(IndexUnderMouse);
            }
            else
            {
                int intMin = intSelecting_IndexSelectedFirst < intIndexUnderMouse ? intSelecting_IndexSelectedFirst : intIndexUnderMouse;
                int intMax = intSelecting_IndexSelectedFirst > intIndexUnderMouse ? intSelecting_IndexSelectedFirst : intIndexUnderMouse;
                lstSelectedIndices.Clear();
                for (int i = intMin; i <= intMax; i++)
                    lstSelectedIndices.Add(i);
            }
        }
        /// <summary>
        /// Selects every row from 0 to Count-1 inside a container build, so only one redraw
        /// follows. SelectedIndexChanged is not raised here.
        /// </summary>
        public void SelectAll()
        {
            bool BuildingAlready = SPContainer.BuildingInProgress;
            SPContainer.Building_Start();
            lstSelectedIndices.Clear();
            for (int i = 0; i < Items.Count; i++)
            {
                lstSelectedIndices.Add(i);
            }
            cEle.NeedsToBeRedrawn = true;
            if (!BuildingAlready) SPContainer.Building_Complete();
        }

        /// <summary>
        /// Each assignment recomputes the row under the cursor as Y / ItemHeight rows down from the
        /// top visible row. The result is -1 when the position is past the items or over the scroll
        /// bar.
        /// </summary>
        Point ptMouse
        {
            get
            {
                return _ptMouse;
            }
            set
            {
                _ptMouse = value;
                if (!classSPMath.PointIsInsideARectangle(ptMouse, recScrollBar))
                {
                    int i = Index_TopVisible + ptMouse.Y / ItemHeight;
                    if (i < 0 || i >= Items.Count)
                        intIndexUnderMouse = -1;
                    else
                    {
                        intIndexUnderMouse = i;
                        // A left-button hover with no anchor makes this row the anchor and ends
                        // any earlier multi-select state.
                        if (Control.MouseButtons == MouseButtons.Left && intSelecting_IndexSelectedFirst < 0)
                        {
                            intSelecting_IndexSelectedFirst = IndexUnderMouse;
                            Multiselecting = false;
                        }
                    }
                    return;
                }
                intIndexUnderMouse = -1;
            }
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
                if( bolDrawBorder != value)
                {
                    bolDrawBorder = value;
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }

        bool bolBlendBackground = false;
        public bool BlendBackground
        {
            get
            {
                return bolBlendBackground;
            }
            set
            {
                if(bolBlendBackground!=value)
                {
                    bolBlendBackground = value;
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }
        /// <summary>
        /// -1 means not yet measured. The height of one line of Font is measured on the first read
        /// and kept from then on.
        /// </summary>
        int intItemHeight = -1;
        public int ItemHeight
        {
            get
            {
                if (intItemHeight < 0)
                    intItemHeight = TextRenderer.MeasureText("H", Font).Height;
                return intItemHeight;
            }
        }
        
        public object GetSelectedObject()
        {
            if (SelectedIndex >= 0 && SelectedIndex < Items.Count)
            {
                classItem cItem = Items.Get(SelectedIndex);
                if (cItem == null)
                    return null;
                return cItem.obj;
            }
            return null;
        }
        public void ClearSelected()
        {
            // Does nothing when no row is selected.
            if (SelectedIndex != -1)
            {
                SelectedIndex = -1;
                if (SelectedIndexChanged != null)
                    SelectedIndexChanged(this, new EventArgs());
            }
        }

        public void Remove(string strText)
        {
            int index = IndexOf(strText);
            if(index>=0&&index<Items.Count)
                Items.RemoveAt(index);
        }
        public int IndexOf(string strText)
        {
            // Matching ignores case and surrounding whitespace and returns the first hit, or -1.
            // Remove relies on this, so it removes only the first matching item.
            strText = strText.ToUpper().Trim();
            for (int i = 0; i < Items.Count; i++)
            {
                classItem cItem = Items.Get(i);
                string strItemText = cItem.Text.ToUpper().Trim();
                if (string.Compare(strItemText, strText) == 0)
                {
                    return i;
                }
            }
            return -1;
        }
        public int NumVisible
        {
            get
            {
                // Counts whole rows only: Height 205 with ItemHeight 20 gives 10.
                return Height / ItemHeight;
            }
        }
        void Scroll_Up()
        {
            Scroll_Up(1);
        }
        /// <summary>
        /// Moves up only when not already at the top. The step is not trimmed here, so callers must
        /// pass a step that keeps the top row at 0 or above.
        /// </summary>
        void Scroll_Up(int intStep)
        {
            if (Index_TopVisible > 0)
            {
                Index_TopVisible-=intStep;
                cEle.NeedsToBeRedrawn = true;
            }
        }
        void Scroll_Down()
        {
            Scroll_Down(1);
        }
        /// <summary>
        /// Moves down only while rows remain below the view. The step is not trimmed here; callers
        /// trim it, as MouseUp does.
        /// </summary>
        void Scroll_Down(int intStep)
        {
            if (Index_TopVisible + NumVisible < Items.Count)
            {
                Index_TopVisible+=intStep;
                cEle.NeedsToBeRedrawn = true;
            }
        }
        int TotalHeight
        {
            get
            {
                return Items.Count * ItemHeight;
            }
        }
        int SliderHeight
        {
            get
            {
                // Slider length is Height times the visible fraction Height/TotalHeight: Height
                // 200 with TotalHeight 1000 gives 40. This class reads it only while TotalHeight
                // exceeds Height.
                return (int)(Math.Pow((double)Height, 2) / TotalHeight);
            }
        }
        int SliderTop
        {
            get
            {
                // Maps the scrolled pixel offset onto the free track length. In the example above,
                // top row 20 gives 160 * 400 / 800 = 80. The divisor is positive only while the
                // scroll bar is shown, which is the only case where this class reads the value.
                return (Height - SliderHeight) * (Index_TopVisible * ItemHeight) / (TotalHeight - Height);
            }
        }
        Rectangle _recSlider = new Rectangle();
        int intScrollBarWidth = 10;
        /// <summary>
        /// Rebuilt on every read from the current size and scroll position, placed in the
        /// scroll-bar column at the right edge.
        /// </summary>
        public Rectangle recSlider
        {
            get
            {
                Size sz = new Size(intScrollBarWidth, SliderHeight);
                Point st = new Point(Width - intScrollBarWidth, SliderTop);
                _recSlider = new Rectangle(st, sz);
                return _recSlider;
            }
        }
        
        public bool ScrollBarVisible
        {
            get
            {
                return TotalHeight > Height;
            }
        }
        Rectangle _recScrollBar = new Rectangle();
        public Rectangle recScrollBar
        {
            get
            {
                _recScrollBar = new Rectangle(Width - intScrollBarWidth, 0, intScrollBarWidth, Height);
                return _recScrollBar;
            }
        }

        bool bolHighlightIndexUnderMouse = true;
        public bool Highlight_IndexUnderMouse
        {
            get
            {
                return bolHighlightIndexUnderMouse;
            }
            set
            {
                if(bolHighlightIndexUnderMouse!=value)
                {
                    bolHighlightIndexUnderMouse = value;
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }

        /// <summary>
        /// Row under the cursor, or -1 when there is none.
        /// </summary>
        int _intIndexUnderMouse = -1;
        int intIndexUnderMouse
        {
            get
            {
                return _intIndexUnderMouse;
            }
            set
            {
                // Assignments are ignored while the static flag declared after IndexUnderMouse is
                // set. A change made with the left button held and MultiSelect on marks a drag
                // once it leaves the anchor, and extends the range to the new row.
                if(_intIndexUnderMouse!=value)
                {
                    if (bolIndexUnderMouse_DontFuckingChangeThisVar)
                        return;
                    _intIndexUnderMouse = value;
                    if (Control.MouseButtons == MouseButtons.Left)
                    {
                        if (MultiSelect)
                        {
                            if (_intIndexUnderMouse != intSelecting_IndexSelectedFirst)
                                Multiselecting = true;
                            Selecting_SetSelected();
                        }
                    }
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }
        public int IndexUnderMouse
        {
            get
            {
                return intIndexUnderMouse;
            }
        }
        /// <summary>
        /// Static, so setting it freezes the hover row of every ListBox at once.
        /// </summary>
        public static bool bolIndexUnderMouse_DontFuckingChangeThisVar = false;

        /// <summary>
        /// Registers this list with the container before creating Items, which keeps a reference
        /// back to this list.
        /// </summary>
        public ListBox(ref SPContainer SPContainer) : base(ref SPContainer)
        {
            this.SPContainer = SPContainer;
            var cMyRef = this;
            SPContainer.Add(ref cMyRef);
            Items = new ItemsHandler(ref cMyRef);
        }



        public override void Draw()
        {
            // Skips drawing unless a redraw was requested and no container build is in progress.
            // Lists narrower than 10 pixels are not drawn.
            if ((cEle == null || !cEle.NeedsToBeRedrawn) || SPContainer.BuildingInProgress)
                return;
            if (cEle.rec.Width < 10 || cEle.rec.Height < 1)
                return;
            Rectangle rect = new Rectangle(0, 0, cEle.rec.Size.Width, cEle.rec.Size.Height);
            Bitmap bmp = new Bitmap(rect.Width, rect.Height);
            string strTest = "listBox.Draw() start ->";
            using (var g = Graphics.FromImage(bmp))
            {
                if (BackgroundImage != null)
                {
                    g.DrawImage(BackgroundImage, rect, new Rectangle(0, 0, BackgroundImage.Width, BackgroundImage.Height), GraphicsUnit.Pixel);
                }
                else
                {
                    g.FillRectangle(new SolidBrush(BackColor), rect);
                }


                // Paints at most NumVisible rows from the top row, checking each row in this
                // order. The selected row swaps the fore and back colours. Next, the hover row
                // gets a purple fill when highlighting is on. Other multi-selected rows also swap
                // colours, and all remaining rows use normal colours. Items set to follow the
                // parent's colours use the shared brushes.
                for (int i = Index_TopVisible; i < Index_TopVisible + NumVisible && i < Items.Count; i++)
                {
                    int width = Width;
                    classItem item = Items.Get(i);
                    string strText = item != null ? item.Text : "";
                    // With BlendBackground only the text's own width is filled, so the background
                    // shows around it.
                    if (BlendBackground)
                    {
                        width = TextRenderer.MeasureText(strText, Font).Width;
                    }
                    Point pt = new Point(0, ItemHeight * (i - Index_TopVisible));
                    SolidBrush sbrFore = item.Color_SameAsParent ? sbrForeColor : new SolidBrush(item.foreColor);
                    SolidBrush sbrBack = item.Color_SameAsParent ? sbrBackColor : new SolidBrush(item.backColor);
                    if (i == SelectedIndex)
                    {
                        item.recDraw = new Rectangle(pt, new Size(width, ItemHeight));
                        g.FillRectangle(sbrFore, item.recDraw);
                        g.DrawString(strText, Font, sbrBack, pt);
                        if (i == intIndexUnderMouse)
                            WordsPaintedUnderMouse = strText;
                        if (i == intIndexUnderMouse || intIndexUnderMouse < 0)
                            strTest += "(" + item.Text + ")";
                    }

                    else if (i == intIndexUnderMouse && Highlight_IndexUnderMouse)
                    {
                        item.recDraw = new Rectangle(pt, new Size(width, ItemHeight));
                        g.FillRectangle(Brushes.Purple, item.recDraw);
                        WordsPaintedUnderMouse = strText;
                        strTest += "(" + WordsPaintedUnderMouse + ")";
                        g.DrawString(strText, Font, sbrBack, pt);
                    }
                    else if (MultiSelect && lstSelectedIndices.Contains(i))
                    {
                        item.recDraw = new Rectangle(pt, new Size(width, ItemHeight));
                        g.FillRectangle(sbrFore, item.recDraw);
                        g.DrawString(strText, Font, sbrBack, pt);
                    }
                    else
                    {
                        item.recDraw = new Rectangle(pt, new Size(width, ItemHeight));
                        g.FillRectangle(sbrBack, item.recDraw);
                        g.DrawString(item.Text, Font, sbrFore, pt);
                    }
                }
                // Writes a trace of the rows painted under the mouse to the debug output.
                Debug.Print(strTest);
                Pen p = new Pen(ForeColor);
                // The scroll bar and border are drawn only when BlendBackground is off.
                if (ScrollBarVisible && !BlendBackground)
                {
                    g.DrawRectangle(p, recScrollBar);
                    g.FillRectangle(new SolidBrush(Color.Gray), recSlider);
                }
                if (DrawBorder&!BlendBackground)
                    g.DrawRectangle(p, new Rectangle(0, 0, recSP.Width - 1, recSP.Height - 1));

            }
            // The flag is cleared before the bitmap is handed over, so the next change must set it
            // again to get a redraw.
            cEle.NeedsToBeRedrawn = false;
            MyImage = bmp;
        }

    }
}
