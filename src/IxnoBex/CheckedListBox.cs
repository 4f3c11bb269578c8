/*
 * Shows a scrolling list of headings, each with a check square, drawn into a bitmap that becomes
 * MyImage. Scrolling is kept as the index of the topmost visible row. When the rows are taller
 * than the control, a slider in a strip on the right edge is sized and placed from that index. The
 * mouse handlers update the hover row through the ptMouse setter, select on release, toggle on
 * click and drag the slider. They and every list change made through the nested ItemsHandler only
 * flag cEle for redraw; Draw then repaints the visible rows through DrawItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace IxnoBex
{
    public class CheckedListBox : SweepPrune_Object
    {
        #region ScrollBar Functions
        /// <summary>
        /// Index of the first row drawn; Scroll_Up and Scroll_Down keep it between 0 and
        /// Items.Count - NumVisible, and dragging resets negative values to 0.
        /// </summary>
        private int intIndex_TopVisible = 0;
        private int Index_TopVisible { get { return intIndex_TopVisible; } set { intIndex_TopVisible = value; } }

        // Events
        private EventHandler _SelectedIndexChanged = null;
        public EventHandler SelectedIndexChanged
        {
            get { return _SelectedIndexChanged; }
            set { _SelectedIndexChanged = value; }
        }

        // MouseWheel
        public void cbx_MouseWheel(object sender, MouseEventArgs e)
        {
            System.Windows.Forms.CheckedListBox cbx = new System.Windows.Forms.CheckedListBox();
            // A positive Delta moves up one row, a negative one down one row; zero does nothing.
            if (e.Delta > 0) { Scroll_Up(); }
            else if (e.Delta < 0) { Scroll_Down(); }
        }

        // Members
        private bool bolToggleOnClick = true;
        public bool ToggleOnClick { get { return bolToggleOnClick; } set { bolToggleOnClick = value; } }

        //MouseClick
        public void cbx_MouseClick(object sender, MouseEventArgs e)
        {
            // Only left clicks act. The row found from the last hover position is toggled, and
            // ToggleChecked ignores -1, so clicks on the scroll strip or below the last row toggle
            // nothing; the MouseClick handler, if set, is raised afterwards.
            if (e.Button == MouseButtons.Left)
            {
                if (ToggleOnClick) { Items.ToggleChecked(IndexUnderMouse); }
                if (MouseClick != null) { MouseClick(this, e); }
            }
        }



        // Mouse Down/Move/Up behavior
        Point UnderMouse = new Point();
        /// <summary>
        /// Set only when the left button goes down on the slider; UnderMouse holds the press offset
        /// inside the slider so dragging keeps that point under the cursor.
        /// </summary>
        bool bolGrab = false;
        /// <summary>
        /// Storing ptMouse also refreshes the hover row. A grab starts only when the rows overflow
        /// the height and the press lands in the scroll strip strictly between the slider's top and
        /// bottom; presses elsewhere in the strip are handled on mouse-up.
        /// </summary>
        public void cbx_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ptMouse = new Point(e.X, e.Y);

                // Should we do anything?
                if (TotalHeight > Height)
                {
                    // You've clicked INSIDE the scroll bar
                    if (classSPMath.PointIsInsideARectangle(ptMouse, recScrollBar))
                    {
                        if (ptMouse.Y > recSlider.Top && ptMouse.Y < recSlider.Bottom)
                        {
                            UnderMouse = new Point(ptMouse.X - recSlider.Left, ptMouse.Y - recSlider.Top);
                            bolGrab = true;
                        }
                        else
                        {
                        }
                    }
                    else
                    {
                    }
                }
                else
                {
                }
            }
        }
        public void cbx_MouseMove(object sender, MouseEventArgs e)
        {
            if (bolGrab)
            {
                // Maps the slider's new top back to a row index, the inverse of SliderTop.
                // Example: Height 100, ItemHeight 20 and 10 items give TotalHeight 200 and
                // SliderHeight 50. newTop is capped at 50 and the index is newTop * 100 / (50 *
                // 20), so newTop 35 gives row 3 and newTop 50 gives row 5. Dragging above the top
                // gives a negative index, which is reset to 0.
                int newTop = e.Y - UnderMouse.Y;
                if (newTop > Height - SliderHeight) { newTop = Height - SliderHeight; }
                Index_TopVisible = newTop * (TotalHeight - Height) / ((Height - SliderHeight) * ItemHeight);
                if (Index_TopVisible < 0) { Index_TopVisible = 0; }
                cEle.NeedsToBeRedrawn = true;
            }
            else
            {
                // Without a grab only the hover row is updated.
                ptMouse = new Point(e.X, e.Y);
            }
        }
        public void cbx_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Stop grabbing the slider
                bolGrab = false;
                // Any left release ends a drag, and the new position refreshes the hover row.
                ptMouse = new Point(e.X, e.Y);
                // Might there be something to do
                if (TotalHeight > Height)
                {
                    // With overflowing rows, a release in the strip above the slider pages up by
                    // NumVisible rows and one below pages down. A release on the slider does
                    // neither, and all three cases leave without selecting.
                    if (classSPMath.PointIsInsideARectangle(ptMouse, recScrollBar))
                    {
                        // Mouse-up may select and move slider
                        if (ptMouse.Y < recSlider.Top) { Scroll_Up(NumVisible); }
                        else if (ptMouse.Y > recSlider.Bottom) { Scroll_Down(NumVisible); }
                        return;
                    }
                }
                // The strip exists even when no bar is drawn, so releases over the rightmost
                // intScrollBarWidth pixels never select. Elsewhere the row is the top index plus
                // whole row heights from the top: Y 45 with ItemHeight 20 and top row 2 selects
                // row 4. Rows past the end are ignored.
                if(!classSPMath.PointIsInsideARectangle (ptMouse,recScrollBar))
                {
                    // Select the item at the mouse point
                    int intValue = Index_TopVisible + (e.Y / ItemHeight);
                    if (intValue >= 0 && intValue < Items.Count)
                        SelectedIndex = intValue;
                }
                cEle.NeedsToBeRedrawn = true;
            }
        }
        /// <summary>
        /// Leaving the control drops any drag and clears the hover row, so no row stays highlighted
        /// as hovered.
        /// </summary>
        public void cbx_MouseLeave(object sender, MouseEventArgs e)
        {
            bolGrab = false;
            intIndexUnderMouse = -1;
        }
        public void cbx_MouseEnter(object sender, MouseEventArgs e)
        {
        }
        /// An internal class for managing a list of Items
        public ItemsHandler Items = null;
        #endregion
        #region Private members & properties
        private Point _ptMouse = new Point();
        /// <summary>
        /// -1 means no selection; SelectedItem treats any out-of-range value the same way.
        /// </summary>
        private int intSelectedIndex = -1;
        private bool bolDrawBorder = false;
        private int intItemHeight = -1;
        /// <summary>
        /// Width in pixels of the right-hand strip, used by the scroll bar, its hit tests and the
        /// row width in DrawItem.
        /// </summary>
        private int intScrollBarWidth = 10;
        private Rectangle _recSlider = new Rectangle();
        /// <summary>
        /// Every store recomputes the hover row. Outside the scroll strip it is the top index plus
        /// Y / ItemHeight when that names an existing row; otherwise it is -1.
        /// </summary>
        private Point ptMouse
        {
            get { return _ptMouse; }
            set
            {
                _ptMouse = value;
                if (!classSPMath.PointIsInsideARectangle(ptMouse, recScrollBar))
                {
                    int itemUnderMouse = Index_TopVisible + (ptMouse.Y / ItemHeight);
                    if (itemUnderMouse >= 0 && itemUnderMouse < Items.Count)
                    {
                        intIndexUnderMouse = itemUnderMouse;
                        return;
                    }
                }
                intIndexUnderMouse = -1;
            }
        }
        #endregion
        #region Constructors & Inits
        /// <summary>
        /// The control adds itself to the container and then creates its ItemsHandler bound to
        /// itself, so list changes flag this control's cEle.
        /// </summary>
        public CheckedListBox(ref SPContainer SPContainer) : base(ref SPContainer)
        {
            this.SPContainer = SPContainer;
            CheckedListBox cCheckedListBox = this;
            SPContainer.Add(ref cCheckedListBox);
            Items = new ItemsHandler(ref cCheckedListBox);
        }
        #endregion
        #region Properties

        // Select by name
        public void SelectByName(string name)
        {
            // Uses the first item whose heading matches by String.Compare, which is
            // case-sensitive; no match leaves the selection unchanged.
            ItemsHandler.Item Item = Items.Search(name);
            if (Item != null)
            {
                int i = Items.IndexOf(ref Item);
                if (i >= 0 && i < Items.Count) { SelectedIndex = i; }
            }
        }

        public ItemsHandler.Item SelectedItem
        {
            get
            {
                // Null when no valid row is selected.
                if (SelectedIndex >= 0 && SelectedIndex < Items.Count)
                    return Items.Get(SelectedIndex);
                else return null;
            }
            set
            {
                // IndexOf gives -1 for an item not in this list, so such an item leaves the
                // selection as it is.
                int val = Items.IndexOf(ref value);
                if (val >= 0 && val < Items.Count)
                {
                    SelectedIndex = val;

                }
            }
        }

        public int SelectedIndex
        {
            get
            {
                return intSelectedIndex;
            }
            set
            {
                // Only a changed value counts, and it is not range-checked. The handler runs
                // before the redraw flag is set, and Draw is called at once instead of waiting for
                // the container.
                if (intSelectedIndex != value)
                {
                    intSelectedIndex = value;
                    // Raise Event
                    if (SelectedIndexChanged != null) { SelectedIndexChanged(this, new EventArgs()); }
                    if (cEle != null) { cEle.NeedsToBeRedrawn = true; }
                    Draw();
                }
            }
        }
        public bool DrawBorder
        {
            get
            {
                return bolDrawBorder;
            }

            set
            {
                if (bolDrawBorder != value)
                {
                    bolDrawBorder = value;
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }

        public int ItemHeight
        {
            get
            {
                // Measured again on every read as the height of a single H in the current Font, so
                // row height follows font changes; every row, the scroll math and the check square
                // derive from it.
                intItemHeight = TextRenderer.MeasureText("H", Font).Height;
                return intItemHeight;
            }
        }
        /// <summary>
        /// Counts only whole rows: Height 95 with ItemHeight 20 gives 4.
        /// </summary>
        private int NumVisible { get { return Height / ItemHeight; } }
        private void Scroll_Up() { Scroll_Up(1); }
        private void Scroll_Up(int intStep)
        {
            // Does nothing at the top row; otherwise moves up intStep rows, stopping at row 0.
            if (Index_TopVisible > 0)
            {
                Index_TopVisible = Index_TopVisible - intStep;
                if (Index_TopVisible < 0) { Index_TopVisible = 0; }
                cEle.NeedsToBeRedrawn = true;
            }
        }
        private void Scroll_Down() { Scroll_Down(1); }
        private void Scroll_Down(int intStep)
        {
            // Acts only while rows remain below the last visible one and stops when the last row
            // reaches the bottom: 10 items, 5 visible, top 3 and step 5 give 8, capped to 5.
            if (Index_TopVisible + NumVisible < Items.Count)
            {
                Index_TopVisible = Index_TopVisible + intStep;
                if (Index_TopVisible > Items.Count - NumVisible) { Index_TopVisible = Items.Count - NumVisible; }
                cEle.NeedsToBeRedrawn = true;
            }
        }
        private bool ScrollBarVisible { get { return TotalHeight > Height; } }
        private int TotalHeight { get { return (Items.Count * ItemHeight); } }
        /// <summary>
        /// Height scaled by the visible fraction Height / TotalHeight: a height of 100 over 200
        /// pixels of rows gives 50.
        /// </summary>
        private int SliderHeight { get { return (int)(Math.Pow(Height, 2) / TotalHeight); } }
        private int SliderTop
        {
            get
            {
                // Maps the top row's pixel offset within the scrollable range (TotalHeight -
                // Height) onto the slider's travel (Height - SliderHeight). With the numbers
                // above, top row 3 gives 50 * 3 * 20 / 100 = 30.
                return ((Height - SliderHeight) * Index_TopVisible * ItemHeight / (TotalHeight - Height));
            }
        }
        private Rectangle recSlider
        {
            get
            {
                Size sz = new Size(intScrollBarWidth, SliderHeight);
                Point ll = new Point(Width - intScrollBarWidth, SliderTop);
                _recSlider = new Rectangle(ll, sz);
                return _recSlider;
            }
        }
        private Rectangle _recScrollBar = new Rectangle();
        private Rectangle recScrollBar
        {
            get
            {
                // A full-height strip on the right edge, rebuilt from the current size on every
                // read.
                _recScrollBar = new Rectangle(Width - intScrollBarWidth, 0, intScrollBarWidth, Height);
                return _recScrollBar;
            }
        }
        private bool bolHighlightIndexUnderMouse = true;
        public bool Highlight_IndexUnderMouse
        {
            get
            {
                return bolHighlightIndexUnderMouse;
            }
            set
            {
                if (bolHighlightIndexUnderMouse != value)
                {
                    bolHighlightIndexUnderMouse = value;
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }
        private int _intIndexUnderMouse = -1;
        private int intIndexUnderMouse
        {
            get { return _intIndexUnderMouse; }
            set
            {
                if (_intIndexUnderMouse != value)
                {
                    _intIndexUnderMouse = value;
                    // A hover change forces a redraw only when hover highlighting is on.
                    if (Highlight_IndexUnderMouse) cEle.NeedsToBeRedrawn = true;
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
        #endregion
        #region Draw
        public override void Draw()
        {
            // Returns without painting when nothing was flagged or the container is still being
            // built. Below 10 by 1 pixels the old MyImage is kept and the flag stays set.
            if (cEle == null || !cEle.NeedsToBeRedrawn || this.SPContainer.BuildingInProgress) { return; }
            // Exit if container less than 10x1
            if (cEle.rec.Width < 10 || cEle.rec.Height < 1) return;

            // Draw the filled in rectangle
            Rectangle R = new Rectangle(0, 0, cEle.rec.Size.Width, cEle.rec.Size.Height);
            // The background image is stretched to the control's full size; without one the
            // rectangle is filled with BackColor.
            Bitmap B = new Bitmap(R.Width, R.Height);
            Graphics G = Graphics.FromImage(B);

            // Clear with Back Color
            if (BackgroundImage != null) { G.DrawImage(BackgroundImage, R, new Rectangle(0, 0, BackgroundImage.Width, BackgroundImage.Height), GraphicsUnit.Pixel); }
            else G.FillRectangle(new SolidBrush(BackColor), R);

            // Draw List
            for (int i = Index_TopVisible; i < Index_TopVisible + NumVisible && i < Items.Count; i++)
            {
                // Rows from the top index to the last whole visible row or the end of the list are
                // drawn. ptDraw is reset on each pass, so the k-th row on screen sits at Y = k *
                // ItemHeight.
                IxnoBex.CheckedListBox.ItemsHandler.Item currItem = Items.Get(i);
                // Set it's draw point
                currItem.ptDraw = new Point(0, ItemHeight * (i - Index_TopVisible));
                // Highlighted ?
                bool Highlight = (i == SelectedIndex) || ((i == intIndexUnderMouse) && Highlight_IndexUnderMouse);
                // A row is highlighted when it is selected, or when it is hovered and
                // Highlight_IndexUnderMouse is on.
                DrawItem(ref G, ref currItem, Highlight);
            }

            // The strip outline and the border use ForeColor; the slider is a solid gray block
            // drawn over the strip.
            Pen P = new Pen(ForeColor);
            // Scrollbar visible ?
            if (ScrollBarVisible)
            {
                // Draw the ScrollRectangle
                G.DrawRectangle(P, recScrollBar);
                G.FillRectangle(new SolidBrush(Color.Gray), recSlider);
            }
            // Draw border ?
            if (DrawBorder)
            {
                // Drawn one pixel inside recSP's size so the right and bottom edges fall within
                // the bitmap.
                G.DrawRectangle(P, new Rectangle(0, 0, recSP.Width - 1, recSP.Height - 1));
            }

            G.Dispose();
            // The flag is cleared only after a full paint, and the finished bitmap becomes
            // MyImage.
            cEle.NeedsToBeRedrawn = false;
            MyImage = B;
        }
        private void DrawItem(ref Graphics g, ref ItemsHandler.Item item, bool Highlight)
        {

            // Colors come from the control when the item follows its parent, otherwise from the
            // item itself. Highlighting swaps them: the row is filled with the foreground, and the
            // heading and check square are drawn in the background color.
            SolidBrush sbrFore = item.Color_SameAsParent ? sbrForeColor : new SolidBrush(item.foreColor);
            SolidBrush sbrBack = item.Color_SameAsParent ? sbrBackColor : new SolidBrush(item.backColor);

            SolidBrush sbrActual = Highlight ? sbrFore : sbrBack;
            SolidBrush sbrUnderline = Highlight ? sbrBack : sbrFore;


            // The row width leaves room for the scroll strip when it is shown.
            int inht = Width - (ScrollBarVisible ? recScrollBar.Width : 0);
            g.FillRectangle(sbrActual, new RectangleF(item.ptDraw, new Size(inht, ItemHeight)));
            g.DrawString(item.heading, Font, sbrUnderline, item.ptDraw);

            // Draw the check rect
            int iSpacing = 1;
            int inhtCheck = ItemHeight - 2 * iSpacing;
            // The check square is ItemHeight - 2 pixels, right-aligned in the row with a 1-pixel
            // margin. Width 100 with the strip shown gives a row 90 wide, and ItemHeight 16 gives
            // a 14-pixel square at X 75, Y row top + 1.
            Rectangle recCheck = new Rectangle(item.ptDraw.X + inht - iSpacing - inhtCheck, item.ptDraw.Y + iSpacing, inhtCheck, inhtCheck);
            Pen pn = new Pen(sbrUnderline.Color, 2);
            g.DrawRectangle(pn, recCheck);
            if (item.Checked)
            {
                // A checked item gets an X inset 2 pixels from the square's corners.
                int iBoarder = 2;
                g.DrawLine(pn, new Point(recCheck.Left + iBoarder, recCheck.Top + iBoarder), new Point(recCheck.Right - iBoarder, recCheck.Bottom - iBoarder));
                g.DrawLine(pn, new Point(recCheck.Left + iBoarder, recCheck.Bottom - iBoarder), new Point(recCheck.Right - iBoarder, recCheck.Top + iBoarder));
            }
        }
        #endregion

        /// <summary> This is a class used to store a list of items
        /// An Item holds a heading, a Checked state and a tag
        /// </summary>
        public class ItemsHandler
        {
            /// <summary>
            /// One row, holding a heading, a check state, colors and a tag; Draw rewrites ptDraw on
            /// each repaint. Its own colors both default to LightGray and are used only once
            /// Color_SameAsParent is turned off.
            /// </summary>
            public class Item
            {
                /// A tag that can be used to reference an outside Object
                public object tag = null;

                public Item() { }
                public Item(string Heading)
                {
                    heading = Heading;
                    Checked = false;
                }
                public Item(string Heading, bool Checked)
                {
                    heading = Heading;
                    this.Checked = Checked;
                }
                /// A point in container space to use for drawing the item
                public Point ptDraw
                {
                    get { return _ptDraw; }
                    set { _ptDraw = value; }
                }
                private Point _ptDraw = new Point();
                /// A rectangle in container space of where the item is drawn.
                public Rectangle recSP
                {
                    get { return _recSP; }
                    set { _recSP = value; }
                }
                private Rectangle _recSP = new Rectangle();
                /// Back Color
                public Color backColor
                {
                    get { return clrbackColor; }
                    set { clrbackColor = value; }
                }
                private Color clrbackColor = Color.LightGray;
                /// Fore Color
                public Color foreColor
                {
                    get { return clrforeColor; }
                    set { clrforeColor = value; }
                }
                private Color clrforeColor = Color.LightGray;
                /// Color same as parent ?
                public bool Color_SameAsParent
                {
                    get { return _bolColor_SameAsParent; }
                    set { _bolColor_SameAsParent = value; }
                }
                private bool _bolColor_SameAsParent = true;

                /// The heading or name associated with this item
                public string heading = "";
                /// Is it checked 
                public bool Checked = false;
            }

            #region Private vars
            /// The main list of items in this list
            private List<Item> lst = new List<Item>();
            /// The current owning ListBox for these items
            private CheckedListBox cCheckedListBox = null;
            #endregion

            #region Constructors
            /// <summary>
            /// Every list change made through this handler marks the owner's cEle for redraw by way
            /// of Refresh.
            /// </summary>
            public ItemsHandler(ref CheckedListBox CheckedListBox)
            {
                this.cCheckedListBox = CheckedListBox;
            }
            #endregion

            #region SubClassing Methods
            /// manage ListBox
            private void Refresh()
            {
                // Only sets the flag; the repaint waits for the next Draw.
                cCheckedListBox.cEle.NeedsToBeRedrawn = true;
            }
            #endregion

            // Sub-classed methods
            public Item Get(int index)
            {
                // An out-of-range index gives null instead of throwing.
                if (index >= 0 && index < lst.Count)
                    return lst[index];
                else return null;
            }
            public void Add(string strHeading, bool bolChecked)
            {
                Item T = new Item(strHeading, bolChecked);
                lst.Add(T);
                Refresh();
            }
            public void Add(string strHeading)
            {
                Add(strHeading, false);
            }
            /// <summary>
            /// Removes only the first item whose heading matches. For a missing heading Search
            /// returns null, which the overload below ignores.
            /// </summary>
            public void Remove(string strRemove)
            {
                Item T = Search(strRemove);
                Remove(ref T);
            }
            public void Remove(ref Item itemRemove)
            {
                if (itemRemove != null)
                {
                    if (lst.Contains(itemRemove))
                    {
                        lst.Remove(itemRemove);
                        Refresh();
                    }
                }
            }


            /// Return the item the heading refers to
            public Item Search(string strSearch)
            {
                // A linear scan in list order: the first heading equal by String.Compare wins, and
                // duplicates after it are never returned.
                for (int i = 0; i < lst.Count; i++)
                {
                    Item T = lst[i];
                    if (String.Compare(T.heading, strSearch) == 0)
                        return T;
                }
                return null;
            }


            public void RemoveAt(int index)
            {
                if (index >= 0 && index < lst.Count)
                {
                    lst.RemoveAt(index);
                    Refresh();
                }
            }
            public int IndexOf(ref Item cItem) { return lst.IndexOf(cItem); }
            /// <summary>
            /// An out-of-range index is ignored; a valid one flags a redraw even when the state
            /// does not change.
            /// </summary>
            public void SetChecked(int index, bool CheckedState)
            {
                if (index >= 0 && index < lst.Count)
                {
                    lst[index].Checked = CheckedState;
                    Refresh();
                }
            }
            public void ToggleChecked(int index)
            {
                if (index >= 0 && index < lst.Count)
                {
                    lst[index].Checked = !lst[index].Checked;
                    Refresh();
                }
            }
            /// <summary>
            /// Returns a new list holding the checked items themselves, in display order.
            /// </summary>
            public List<Item> GetChecked()
            {
                List<Item> lstItems = new List<Item>();
                for (int i = 0; i < lst.Count; i++)
                {
                    if (lst[i].Checked) lstItems.Add(lst[i]);
                }
                return lstItems;
            }
            public void Insert(int index, string Heading)
            {
                Insert(index, Heading, false);
            }
            public void Insert(int index, string Heading, bool Checked)
            {
                Item itemInsert = new Item(Heading, Checked);
                Insert(index, ref itemInsert);
            }
            public void Insert(int index, ref Item itemInsert)
            {
                // index may equal Count, which appends; anything outside 0..Count is silently
                // ignored.
                if (index >= 0 && index <= lst.Count)
                {
                    lst.Insert(index, itemInsert);

                    Refresh();
                }
            }

            /// Return the number of items
            public int Count { get { return lst.Count; } }
            /// Remove all items
            public void Clear()
            {
                // Clearing an empty list does not flag a redraw.
                if (lst.Count > 0)
                {
                    lst.Clear();
                    Refresh();
                }
            }
            /// Returns true of the strItem element is contined in this list.
            /// Performs string compare.
            public bool Contains(string strItem)
            {
                // True when Search finds an item with that heading.
                Item T = Search(strItem);
                return lst.Contains(T);
            }
        }
    }
}
