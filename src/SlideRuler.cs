/*
 * Defines a horizontal ruler control that holds an ordered list of tabs, where each tab's X is the
 * running sum of the widths of the tabs up to and including it. Dragging the marker of a tab with
 * the mouse changes that tab's Width. Tab.SpreadError then recomputes X for that tab and every
 * later one, redrawing the ruler along the way. Mouse move updates ptMouseLocation. Its setter
 * either drags the grabbed tab or searches for a marker within half a tab width of the pointer and
 * highlights it. Mouse down grabs the highlighted marker, and mouse up releases it. Drawing
 * renders the background and one rectangle per tab into MyImage, which the container paints at
 * recDraw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace IxnoBex
{
    public class SlideRuler : SweepPrune_Object
    {
        /// <summary>
        /// Order matters: each tab's X depends on the tabs before it, and the mouse search assumes
        /// X grows with index.
        /// </summary>
        public List<Tab> lstTabs = new List<Tab>();

        const int conTabwidth_Default = 5;

        int _intTabWidth = 5;
        /// <summary>
        /// Also updates the half width used for hit testing, and drops the cached image. For
        /// example, TabWidth 7 gives TabWidthByTwo 3. A value of 0 or 1 gives a half width of 0,
        /// and then no marker can ever be hit.
        /// </summary>
        public int TabWidth
        {
            get
            {
                return _intTabWidth;
            }
            set
            {
                _intTabWidth = value;
                _intTabWidthByTwo = _intTabWidth / 2;
                if (MyImage != null)
                    MyImage.Dispose();
                MyImage = null;
            }
        }

        int _intTabWidthByTwo = 2;
        public int TabWidthByTwo
        {
            get
            {
                return _intTabWidthByTwo;
            }
        }

        EventHandler _TabsChanged = null;
        public EventHandler TabsChanged
        {
            get
            {
                return _TabsChanged;
            }
            set
            {
                _TabsChanged = value;
            }
        }

        static int intSliderCounter;
        /// <summary>
        /// Each ruler takes the next value of the shared static counter when it is constructed, so
        /// the first ruler gets 0.
        /// </summary>
        int _intSlideRuler_ID = intSliderCounter++;
        public int SlideRuler_ID
        {
            get
            {
                return _intSlideRuler_ID;
            }
        }

        /// <summary>
        /// Wires the element back to this object and hooks drawing and the four mouse handlers
        /// before setting colours.
        /// </summary>
        public SlideRuler(ref SPContainer SPContainer)
              : base(ref SPContainer)
        {

            this.SPContainer = SPContainer;
            SlideRuler spo = this;
            SPContainer.Add(ref spo);

            cEle.eSP_ObjectType = eSP_ObjectType = enuSweepPrune_ObjectType.SlideRuler;
            cEle.obj = this;
            cEle.Name = "SlideRuler";

            cEle.eventDraw = new EventHandler(eventDraw);

            MouseDown = new MouseEventHandler(_MouseDown);
            MouseUp = new MouseEventHandler(_MouseUp);
            MouseLeave = new MouseEventHandler(_MouseLeave);
            MouseMove = new MouseEventHandler(_MouseMove);

            BackColor = Color.White;
            ForeColor = Color.Black;
        }

        /// <summary>
        /// Redraws only if flagged, then always paints the current MyImage, even a stale one, into
        /// the container at recDraw.
        /// </summary>
        void eventDraw(object sender, EventArgs e)
        {
            Draw();
            if (MyImage != null)
                this.SPContainer.DrawImage(MyImage, cEle.recDraw, new Rectangle(0, 0, MyImage.Width, MyImage.Height));
        }

        public override void Draw()
        {
            _Draw(false);
        }

        /// <summary>
        /// Position of the last pointer move that went more than 5 px away from it, measured as
        /// Manhattan distance (|dx|+|dy|).
        /// </summary>
        Point ptLastReset = new Point();

        Point _ptMouseLocation = new Point();

        Point ptMouseLocation
        {
            get
            {
                return _ptMouseLocation;
            }

            // The field is stored first, so ptMouseLocation read later in this setter returns the
            // new point.
            set
            {
                _ptMouseLocation = value;

                int intHysteresis = 5;
                
                bool bolDidMouseMoveOutside
                    = Math.Abs(ptLastReset.X - value.X) + Math.Abs(ptLastReset.Y - value.Y) > intHysteresis;

                if (bolDidMouseMoveOutside)
                {
                    ptLastReset = _ptMouseLocation;

                    // Dragging: adding (mouse X - tab X) to Width puts the tab's edge under the
                    // pointer. For example, with Prev.X 30 and a tab at X 50 with Width 20, a
                    // mouse at 57 makes Width 27 and X 30+27 = 57. TabsChanged is raised here with
                    // the highlighted tab as sender, and the Width setter raises it again with the
                    // tab as sender.
                    if (tabGrab != null)
                    {
                        tabGrab.Width += ptMouseLocation.X - tabGrab.X;
                        if (TabsChanged != null)
                            TabsChanged(_tabSliderUnderMouse, new EventArgs());

                        _Draw(true);
                        cEle.NeedsToBeRedrawn = true;
                        return;
                    }
                }

                if (tabGrab != null)
                {
                    tabGrab.Width += ptMouseLocation.X - tabGrab.X;
                    if (TabsChanged != null)
                        TabsChanged(_tabSliderUnderMouse, new EventArgs());

                    _Draw(true);
                    cEle.NeedsToBeRedrawn = true;
                    return;
                }
                else
                {
                    // With no tabs, the highlight and the tab under the mouse stay as they were.
                    if (lstTabs.Count > 0)
                    {
                        int intIndexSpread = lstTabs.Count;
                        int intIndex_Next = intIndexSpread;
                        int intMousePlace = 1;

                        // find the target tab
                        int intIndex = 0;
                        int intSpreadIndex = 0;
                        int intSpreadIndex_Max = 8;

                        // Step search over the sorted X values. The step starts at Count/2 and
                        // halves on each pass. Once it falls below 1 it stays at 1, and each such
                        // pass counts toward the limit of 8. The direction comes from the sign of
                        // the last distance, starting to the right, and the index is clamped to
                        // the list. With 8 tabs the first positions are 4, then 4±2, then ±1,
                        // followed by up to 8 single steps before it gives up.
                        do
                        {
                            intIndex_Next /= 2;
                            if (intIndex_Next < 1)
                            {
                                intSpreadIndex++;
                                intIndex_Next = 1;
                            }

                            // When the pointer sits exactly on a tab's X, the sign is 0 and the
                            // index does not move. That case is caught as a hit below as long as
                            // TabWidthByTwo is above 0.
                            intIndex += Math.Sign(intMousePlace) * intIndex_Next;
                            if (intIndex < 0)
                            {
                                intIndex = 0;
                            }
                            else if (intIndex >= lstTabs.Count)
                            {
                                intIndex = lstTabs.Count - 1;
                            }

                            // Each tab's X is its right edge, so a pointer left of X lies in that
                            // tab, and a pointer right of X lies in the next tab, or in the last
                            // tab at the end of the list.
                            intMousePlace = ptMouseLocation.X - lstTabs[intIndex].X;
                            if (intMousePlace < 0)
                                tabUnderMouse = lstTabs[intIndex];
                            else
                                tabUnderMouse = intIndex < lstTabs.Count - 1 ? lstTabs[intIndex + 1] : lstTabs[lstTabs.Count - 1];

                            if (Math.Abs(intMousePlace) < TabWidthByTwo)
                            {
                                tabSliderUnderMouse = lstTabs[intIndex];
                                return;
                            }

                        } while (intSpreadIndex < intSpreadIndex_Max);

                        // No marker lies within half a tab width after the search, so the
                        // highlight is cleared.
                        tabSliderUnderMouse = null;
                    }
                }
            }
        }

        void _MouseUp(object sender, MouseEventArgs e)
        {
            _MouseRelease(sender, e);
        }

        void _MouseLeave(object sender, MouseEventArgs e)
        {
        }

        void _MouseMove(object sender, MouseEventArgs e)
        {
            ptMouseLocation = new Point(e.X, e.Y);
        }

        /// <summary>
        /// Grabs only a marker that is highlighted at that moment. If the press is not over a
        /// marker, tabGrab becomes null and later moves only hover.
        /// </summary>
        void _MouseDown(object sender, MouseEventArgs e)
        {
            tabGrab = tabSliderUnderMouse;
        }

        /// <summary>
        /// Release also clears the hover highlight. It comes back on the next mouse move.
        /// </summary>
        void _MouseRelease(object sender, MouseEventArgs e)
        {
            tabGrab = null;
            tabSliderUnderMouse = null;
        }

        Tab _tabGrab = null;
        public Tab tabGrab
        {
            get
            {
                return _tabGrab;
            }

            set
            {
                if (_tabGrab != value)
                {
                    _tabGrab = value;
                }
            }
        }


        Tab _tabSliderUnderMouse = null;
        /// <summary>
        /// Moves the HighLight flag from the old tab to the new one and forces an immediate redraw,
        /// so at most one tab is highlighted through this property.
        /// </summary>
        Tab tabSliderUnderMouse
        {
            get
            {
                return _tabSliderUnderMouse;
            }

            set
            {
                if (_tabSliderUnderMouse != value)
                {
                    if (_tabSliderUnderMouse != null)
                        _tabSliderUnderMouse.HighLight = false;

                    _tabSliderUnderMouse = value;

                    if (_tabSliderUnderMouse != null)
                        _tabSliderUnderMouse.HighLight = true;

                    _Draw(true);
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }


        Tab _tabUnderMouse = null;
        public Tab tabUnderMouse
        {
            get
            {
                return _tabUnderMouse;
            }

            set
            {
                if (_tabUnderMouse != value)
                {
                    _tabUnderMouse = value;
                }
            }
        }

        /// <summary>
        /// Unless forced, drawing is skipped when there is no element, nothing changed, or the
        /// container is building. Sizes under 10x1 leave the old image in place.
        /// </summary>
        public void _Draw(bool bolForce)
        {
            if (!bolForce)
                if (cEle == null || !cEle.NeedsToBeRedrawn || SPContainer.BuildingInProgress)
                    return;

            if (cEle.rec.Width < 10 || cEle.rec.Height < 1)
                return;

            Rectangle rectLocal = new Rectangle(0, 0, cEle.rec.Size.Width, cEle.rec.Size.Height);
            Bitmap bmpNew = new Bitmap(rectLocal.Width, rectLocal.Height);

            using (Graphics g = Graphics.FromImage(bmpNew))
            {
                if (BackgroundImage != null)
                    g.DrawImage(BackgroundImage, rectLocal, new Rectangle(0, 0, BackgroundImage.Width, BackgroundImage.Height), GraphicsUnit.Pixel);
                else
                    g.FillRectangle(new SolidBrush(BackColor), rectLocal);

                Pen pNormal = new Pen(ForeColor, 2f);
                Pen pActive = new Pen(Color.Black, 2f);
                Pen pHighlight = new Pen(Color.Yellow, 2f);

                // draw tabs
                int intHalfTabWidth = TabWidth / 2;
                int intStartingY = 2;

                for (int intIndex = 0; intIndex < lstTabs.Count; intIndex++)
                {
                    Tab tabCur = lstTabs[intIndex];

                    // Each marker is centred on the tab's X, runs from y=2 to 2 px above the
                    // bottom, and is yellow while highlighted, black otherwise.
                    Pen pToDo = tabCur.HighLight ? pHighlight : pActive;
                    Rectangle rectCurTab = new Rectangle(tabCur.X - intHalfTabWidth, intStartingY, TabWidth, Height - 2 * intStartingY);
                    g.DrawRectangle(pToDo, rectCurTab);
                }

                // is there to be a border?
                if (DrawBorder)
                    g.DrawRectangle(pNormal, new Rectangle(0, 0, recSP.Width - 1, recSP.Height - 1));
            }

            cEle.NeedsToBeRedrawn = false;

            // The previous bitmap is disposed unless it is the shared BackgroundImage, which the
            // ruler does not own.
            if (_MyImage != null && _MyImage != BackgroundImage)
                _MyImage.Dispose();
            MyImage = bmpNew;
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
                if (bolDrawBorder != value)
                {
                    bolDrawBorder = value;
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }


        bool bolAutoSize = false;
        public bool AutoSize
        {
            get
            {
                return bolAutoSize;
            }
            set
            {
                if (bolAutoSize != value)
                {
                    bolAutoSize = value;
                    Autosize_SetSize();
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }

        /// <summary>
        /// The size properties behave as in the button: AutoSize replaces any requested size with
        /// the measured Text size, and change events and the container Reset follow only a real
        /// size change.
        /// </summary>
        public override int Width
        {
            get
            {
                bool bolAbnormal = false;
                if (bolAbnormal)
                    return -1;
                else
                    return cEle.rec.Width;
            }

            set
            {
                Size sizOld = Size;

                if (AutoSize)
                    Autosize_SetSize();
                else
                    cEle.rec = new Rectangle(cEle.rec.Location, new Size(value, cEle.rec.Height));

                if (sizOld.Width != Size.Width || sizOld.Height != Size.Height)
                {
                    if (Sizechanged != null)
                        Sizechanged(this, new EventArgs());

                    cEle.NeedsToBeRedrawn = true;

                    cEle.SPContainer.Reset();
                }
            }
        }


        public override int Height
        {
            get
            {
                return cEle.rec.Height;
            }
            set
            {
                Size sizOld = Size;

                if (AutoSize)
                    Autosize_SetSize();
                else
                    cEle.rec = new Rectangle(cEle.rec.Location, new Size(cEle.rec.Width, value));

                if (sizOld.Width != Size.Width || sizOld.Height != Size.Height)
                {
                    if (Sizechanged != null)
                        Sizechanged(this, new EventArgs());

                    cEle.NeedsToBeRedrawn = true;
                    cEle.SPContainer.Reset();
                }
            }
        }

        ContentAlignment _textAlignment = ContentAlignment.TopLeft;
        public ContentAlignment TextAlignment
        {
            get
            {
                return _textAlignment;
            }

            set
            {
                if (_textAlignment != value)
                {
                    _textAlignment = value;
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }

        public override Size Size
        {
            get
            {
                return cEle.rec.Size;
            }

            set
            {
                Size sizOld = Size;

                if (AutoSize)
                    Autosize_SetSize();
                else
                    cEle.rec = new Rectangle(cEle.rec.Location, value);

                if (sizOld.Width != Size.Width || sizOld.Height != Size.Height)
                {
                    if (Sizechanged != null)
                        Sizechanged(this, new EventArgs());

                    cEle.NeedsToBeRedrawn = true;

                    cEle.SPContainer.Reset();
                }
            }
        }

        void Autosize_SetSize()
        {
            if (AutoSize)
                cEle.rec = new Rectangle(cEle.rec.Location, Autosize_GetSize());
        }

        Size Autosize_GetSize()
        {
            Size size = TextRenderer.MeasureText(Text, Font);

            return new Size(size.Width + 5, size.Height + 2);
        }

        /// <summary>
        /// Unlike the button, there is no change event, and every set requests a redraw.
        /// </summary>
        public override string Text
        {
            get
            {
                return strText;
            }

            set
            {
                strText = value;
                Autosize_SetSize();

                cEle.NeedsToBeRedrawn = true;
            }
        }

        public override Font Font
        {
            get
            {
                return _Font;
            }

            set
            {
                _Font = value;
                Autosize_SetSize();
                cEle.NeedsToBeRedrawn = true;
            }
        }


        Point AlignText()
        {
            Size sizText = Autosize_GetSize();
            int intX = 0;

            switch (TextAlignment)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    intX = 1;
                    break;

                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    intX = (Width - sizText.Width) / 2;
                    break;

                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    intX = Width - sizText.Width - 1;
                    break;
            }

            int intY = 0;
            switch (TextAlignment)
            {
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    intY = (Height - sizText.Height) / 2;
                    break;

                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    intY = 1;
                    break;

                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    intY = Height - sizText.Height - 1;
                    break;
            }

            return new Point(intX, intY);
        }



        /// <summary>
        /// One segment of the ruler. Width is the stored input and X is derived from it, so X stays
        /// -1 until Width is first set or an earlier tab's change cascades to it.
        /// </summary>
        public class Tab
        {
            public SlideRuler slideRuler;

            bool _bolHighLight = false;
            public bool HighLight
            {
                get
                {
                    return _bolHighLight;
                }
                set
                {
                    _bolHighLight = value;
                }
            }

            int _intWidth = 0;
            public int Width
            {
                get
                {
                    return _intWidth;
                }
                // Widths below 1 are raised to 1, so tab edges never coincide. The event fires
                // before X is recomputed, so handlers see the old X values.
                set
                {
                    _intWidth = value;
                    if (_intWidth < 1)
                        _intWidth = 1;

                    if (slideRuler.TabsChanged != null)
                    {
                        slideRuler.TabsChanged(this, new EventArgs());
                    }

                    SpreadError();
                }
            }

            /// <summary>
            /// Refreshes the cached index, sets X to the previous tab's X plus Width (the first tab
            /// starts from 0), redraws, then recurses into the next tab. A change at index i
            /// therefore redraws the ruler once for each tab from i to the end.
            /// </summary>
            public void SpreadError()
            {
                _intMyIndex = slideRuler.lstTabs.IndexOf(this);

                intX = Prev != null ? Prev.X : 0;

                intX += Width;

                if (slideRuler.MyImage != null)
                    slideRuler.MyImage.Dispose();

                slideRuler.MyImage = null;

                slideRuler._Draw(true);
                slideRuler.cEle.NeedsToBeRedrawn = true;

                if (Next != null)
                    Next.SpreadError();
            }

            int intX = -1;
            public int X
            {
                get
                {
                    return intX;
                }
            }

            static int intCounter = 0;
            string strName = "NewTab_" + intCounter++.ToString();
            public string Name
            {
                get
                {
                    return strName;
                }
                set
                {
                    strName = value;
                }
            }

            /// <summary>
            /// Only removes the tab from the list. Later tabs keep their old X values and cached
            /// indices until a Width change runs SpreadError over them.
            /// </summary>
            public void Die()
            {
                slideRuler.lstTabs.Remove(this);
            }

            int _intMyIndex = -1;
            /// <summary>
            /// Looked up in the list once and then cached. The cache is refreshed only by
            /// SpreadError, so Prev and Next use the position from the last refresh.
            /// </summary>
            int MyIndex
            {
                get
                {
                    if (_intMyIndex < 0)
                        _intMyIndex = slideRuler.lstTabs.IndexOf(this);

                    return _intMyIndex;
                }
            }

            /// <summary>
            /// Appends to the end of the ruler's list, so new tabs always come last.
            /// </summary>
            public Tab(ref SlideRuler slideRuler)
            {
                this.slideRuler = slideRuler;
                slideRuler.lstTabs.Add(this);
            }

            public Tab Prev
            {
                get
                {
                    int intIndex = MyIndex;

                    // The first tab, or a stale index beyond the list, has no previous tab.
                    if (intIndex > 0 && intIndex < slideRuler.lstTabs.Count)
                        return slideRuler.lstTabs[intIndex - 1];
                    else
                        return null;
                }
            }

            public Tab Next
            {
                get
                {
                    int intIndex = MyIndex;

                    if (intIndex >= 0 && intIndex < slideRuler.lstTabs.Count - 1)
                        return slideRuler.lstTabs[intIndex + 1];
                    else
                        return null;
                }
            }
        }
    }
}
