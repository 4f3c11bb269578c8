/*
 * Hosts lightweight elements on a WinForms panel: it draws them into one shared bitmap and routes
 * pointer and keyboard input to them. Add and Sub maintain lstElements and drop the
 * sweep-and-prune index; Search rebuilds it through classSweepAndPrune_Engine. Render asks Search
 * for the elements overlapping recVisible, draws them in list order, then draws its own scroll
 * bars. Each picture box event is turned into content coordinates, matched to the topmost visible
 * element, and passed on through Element_Raise. Keys typed into a hidden RichTextBox go to the
 * focused Textbox. Batch defers rendering so that one input event causes at most one redraw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace IxnoBex
{
    /// A panel that hosts sweep-and-prune elements (IxnoBex Buttons, ListBoxes, SlideRulers ...).
    /// The elements are drawn in the order of lstElements onto one bitmap (MyImage) that shows the part recVisible
    /// of the content area recSPArea; the pointer events of its PictureBox go to the element under the mouse.
    public class SPContainer : System.Windows.Forms.Panel
    {
        /// <summary>
        /// Holds the most recently constructed container; each constructor overwrites it.
        /// </summary>
        public static SPContainer instance = null;

        public enum enuScrollingStyle
        {
            none,       // the scroll bars show as the code sets their Visible
            ScrollBars  // the scroll bars show whenever the content is larger than the view
        }

        #region Variables
        /// <summary>
        /// Order is drawing order, so later elements appear on top and win hit tests. Add never
        /// inserts the same element twice.
        /// </summary>
        public List<classSweepAndPrune_Element> lstElements = new List<classSweepAndPrune_Element>();
        /// set by the elements when one hides; Render draws everything anew each time, so nothing more is needed
        public bool lstElements_Removed = false;

        // sweep-and-prune index (classSweepAndPrune_Engine)
        internal List<classSweepAndPrune_ElementFind> lstSPFind = null;
        /// <summary>
        /// Used by classSweepAndPrune_Engine.Search alongside lstSPFind; no method of this class
        /// reads them directly.
        /// </summary>
        internal classSweepAndPrune_Element[] arrSPIndexed = null;
        internal Dictionary<classSweepAndPrune_Element, int> dicSPOrder = null;

        /// <summary>
        /// Two boxes fill the panel, but only arrPic[intPicIndex] is visible; Pic_Cycle swaps which
        /// one shows the shared bitmap.
        /// </summary>
        PictureBox[] arrPic = new PictureBox[2];
        int intPicIndex = 0;
        /// <summary>
        /// Owned by the container: Render replaces it when the client size changes and disposes the
        /// previous one.
        /// </summary>
        Bitmap _bmpMyImage = null;
        /// <summary>
        /// Non-null only while Render is inside its drawing block, so DrawImage may only be called
        /// from an element's eventDraw during a render.
        /// </summary>
        Graphics gRender = null;
        bool bolInitialized = false;
        /// <summary>
        /// Re-entrancy guard: an element that changes while drawing sets NeedsToBeRedrawn, whose
        /// Render call returns here. The render loop then sees the flag and runs another pass.
        /// </summary>
        bool bolRendering = false;
        /// <summary>
        /// While true, requests to redraw only set bolNeedsToBeRedrawn; Building_Complete performs
        /// the one deferred Render.
        /// </summary>
        bool bolBuildingInProgress = false;
        /// <summary>
        /// Starts true so that the first MyImage read or Building_Complete draws the container.
        /// </summary>
        bool bolNeedsToBeRedrawn = true;
        /// <summary>
        /// Set while ScrollBars_Set assigns the bars' values. This makes ScrollBar_NeedsToBeDrawn
        /// ignore those changes instead of flagging another layout and redraw.
        /// </summary>
        bool bolScrolling_Override = false;
        /// <summary>
        /// Window into the content, in content coordinates; its size follows ClientSize. Its
        /// Location is the scroll offset added to control points by ptSP_FromControl.
        /// </summary>
        Rectangle _recVisible = new Rectangle();
        /// <summary>
        /// Extent of the content; it sets the scroll bars' Min and Max.
        /// </summary>
        Rectangle _recSPArea = new Rectangle();
        enuScrollingStyle _eScrollingStyle = enuScrollingStyle.none;
        classScrollBar _VScrollBar = null;
        classScrollBar _HScrollBar = null;
        /// <summary>
        /// The bar whose slider is being dragged. ScrollBar_MouseDown sets it and ScrollBar_Release
        /// clears it; while it is set, mouse moves drag instead of hit-testing elements.
        /// </summary>
        classScrollBar cScrollBarGrabbed = null;

        /// <summary>
        /// Kept current by cEleUnderMouse_Set, which raises the leave and enter pair whenever it
        /// changes.
        /// </summary>
        classSweepAndPrune_Element _cEleUnderMouse = null;
        /// <summary>
        /// Set by a mouse down or click on an element and never cleared to null here.
        /// Textbox_Focused reads it to route keys.
        /// </summary>
        classSweepAndPrune_Element _cEleFocused = null;
        /// <summary>
        /// Element that received the last press. It keeps getting moves and the release even when
        /// the pointer leaves it, until a release or a move with no button held.
        /// </summary>
        classSweepAndPrune_Element cEleMouseDown = null;

        /// <summary>
        /// Created only when a tool tip is first needed.
        /// </summary>
        ToolTip tip = null;
        bool bolToolTip_Enabled = true;
        RichTextBox _rtxFocus = null;
        /// <summary>
        /// True while rtxFocus.Text is loaded from a Textbox, so that rtxFocus_TextChanged does not
        /// copy the text straight back.
        /// </summary>
        bool bolRtxFocus_Loading = false;
        #endregion

        #region Event Handlers (assigned by the users of the container)
        /// <summary>
        /// These fields hide the Control events of the same name; users assign delegates to them.
        /// Each is invoked with the container as sender and the picture box's control coordinates,
        /// not content coordinates.
        /// </summary>
        new public MouseEventHandler MouseWheel = null;
        new public MouseEventHandler MouseMove = null;
        new public MouseEventHandler MouseDown = null;
        new public MouseEventHandler MouseUp = null;
        new public MouseEventHandler MouseDoubleClick = null;
        new public EventHandler MouseEnter = null;
        new public EventHandler MouseLeave = null;

        /// raised when cEleUnderMouse changes; sender = the new element (or null)
        public EventHandler cEleUnderMouseChange = null;
        /// raised when recVisible changes
        public EventHandler recVisible_Changed = null;
        /// raised when the container's background image changes
        public EventHandler BackgroundImageChangedSP = null;

        /// set by the MouseWheel handler to skip the container's own wheel action (element wheel or scrolling)
        public bool MouseWheel_AbortAfterParentEventHandler = false;
        /// no wheel or scroll-bar scrolling
        public bool Scrolling_Disabled = false;
        #endregion

        #region Constructor
        /// <summary>
        /// Order matters: the scroll bars exist before the picture boxes, and bolInitialized is set
        /// last. Any Render triggered during construction (for example by a resize) therefore
        /// returns early. recVisible starts at the default client size; OnSizeChanged keeps it
        /// matched afterwards.
        /// </summary>
        public SPContainer(string Name)
        {
            instance = this;
            this.Name = Name;

            // A local copy is needed because `this` cannot be passed by ref.
            SPContainer cMyRef = this;
            _VScrollBar = new classScrollBar(ref cMyRef);
            _HScrollBar = new classScrollBar(ref cMyRef);
            // Both bars report their own changes through the same handler, which is muted while
            // the container sets them itself.
            _VScrollBar.NeedsToBeDrawn = ScrollBar_NeedsToBeDrawn;
            _HScrollBar.NeedsToBeDrawn = ScrollBar_NeedsToBeDrawn;

            _recVisible = new Rectangle(0, 0, ClientSize.Width, ClientSize.Height);
            _recSPArea = _recVisible;

            for (int intPic = 0; intPic < arrPic.Length; intPic++)
            {
                PictureBox picNew = new PictureBox();
                picNew.Dock = DockStyle.Fill;
                // Only the box at intPicIndex (0 at this point) starts visible.
                picNew.Visible = intPic == intPicIndex;
                picNew.MouseMove += pic_MouseMove;
                picNew.MouseDown += pic_MouseDown;
                picNew.MouseUp += pic_MouseUP;
                picNew.MouseClick += pic_MouseClick;
                picNew.MouseDoubleClick += pic_MouseDoubleClick;
                picNew.MouseWheel += pic_MouseWheel;
                picNew.MouseEnter += pic_MouseEnter;
                picNew.MouseLeave += pic_MouseLeave;
                // When a picture box gets the focus while a Textbox is focused, the focus is moved
                // on to rtxFocus.
                picNew.GotFocus += Pic_GotFocus;
                arrPic[intPic] = picNew;
                Controls.Add(picNew);
            }

            // keyboard sink of the IxnoBex Textboxes : out of sight but able to take the focus
            _rtxFocus = new RichTextBox();
            // Placed far outside the client area so it cannot be seen, while it stays focusable
            // and receives keys.
            _rtxFocus.Location = new Point(-1000, -1000);
            _rtxFocus.Size = new Size(200, 30);
            _rtxFocus.Multiline = false;
            _rtxFocus.KeyDown += rtxFocus_KeyDown;
            _rtxFocus.KeyUp += rtxFocus_KeyUp;
            _rtxFocus.KeyPress += rtxFocus_KeyPress;
            _rtxFocus.TextChanged += rtxFocus_TextChanged;
            _rtxFocus.MouseWheel += rtxFocus_MouseWheel;
            Controls.Add(_rtxFocus);

            bolInitialized = true;
        }
        #endregion

        #region Elements
        /// <summary>
        /// The ref parameters are only read; the passed variables are never reassigned.
        /// </summary>
        public void Add(ref Button btn) { Add_Object(btn, enuSweepPrune_ObjectType.Button); }
        public void Add(ref Panel pnl) { Add_Object(pnl, enuSweepPrune_ObjectType.Panel); }
        public void Add(ref CheckedListBox cbx) { Add_Object(cbx, enuSweepPrune_ObjectType.CheckedListBox); }
        public void Add(ref ListBox lbx) { Add_Object(lbx, enuSweepPrune_ObjectType.ListBox); }
        public void Add(ref TextDisplay txd) { Add_Object(txd, enuSweepPrune_ObjectType.TextDisplay); }
        public void Add(ref SlideRuler sld) { Add_Object(sld, enuSweepPrune_ObjectType.SlideRuler); }
        public void Add(ref numericUpDown nud) { Add_Object(nud, enuSweepPrune_ObjectType.numericUpDown); }
        public void Add(ref GroupBox grb) { Add_Object(grb, enuSweepPrune_ObjectType.GroupBox); }
        public void Add(ref Textbox txt) { Add_Object(txt, enuSweepPrune_ObjectType.TextBox); }

        /// gives the object its element (first time only) and puts the element on the container
        void Add_Object(SweepPrune_Object obj, enuSweepPrune_ObjectType eSP_ObjectType)
        {
            // An object that already has an element keeps it, so re-adding it reuses the same
            // element, and the type passed here only applies at first creation.
            if (obj.cEle == null)
            {
                SPContainer cMyRef = this;
                obj.cEle = new classSweepAndPrune_Element(ref cMyRef);
                obj.cEle.obj = obj;
                obj.cEle.eSP_ObjectType = obj.eSP_ObjectType = eSP_ObjectType;
            }
            classSweepAndPrune_Element cEle = obj.cEle;
            Add(ref cEle);
        }

        /// <summary>
        /// Adding an element that is already present changes nothing in the list. The redraw flag
        /// is set through the field, not the property, so Add never renders on its own; the next
        /// MyImage read, Building_Complete or NeedsToBeRedrawn = true draws it.
        /// </summary>
        public void Add(ref classSweepAndPrune_Element cEle)
        {
            if (!lstElements.Contains(cEle))
                lstElements.Add(cEle);
            bolNeedsToBeRedrawn = true;
            Reset();
        }

        /// <summary>
        /// Removes every occurrence. The ref parameter is copied to a local because a lambda cannot
        /// capture a ref parameter. Reset runs before NeedsToBeRedrawn, so the immediate render
        /// uses a rebuilt index without the element.
        /// </summary>
        public void Sub(ref classSweepAndPrune_Element cEle)
        {
            classSweepAndPrune_Element cEleRemove = cEle;
            lstElements.RemoveAll(cEleX => cEleX == cEleRemove);
            Reset();
            NeedsToBeRedrawn = true;
        }

        /// the rectangle of an element changed : the sweep-and-prune index is rebuilt at the next search
        public void Reset()
        {
            // Dropping lstSPFind is the whole invalidation; the engine rebuilds its index from
            // lstElements when it is next searched.
            lstSPFind = null;
        }

        /// elements overlapping the rectangle from ptTL to ptBR (both included), in content coordinates
        public List<classSweepAndPrune_Element> Search(Point ptTL, Point ptBR)
        {
            // Corners may come in any order; the +1 makes the far edge inclusive. Example: ptTL
            // (5,5) and ptBR (2,8) give left 2, top 5, right 6, bottom 9, a 4×4 rectangle
            // containing both points.
            return Search(Rectangle.FromLTRB(Math.Min(ptTL.X, ptBR.X), Math.Min(ptTL.Y, ptBR.Y), Math.Max(ptTL.X, ptBR.X) + 1, Math.Max(ptTL.Y, ptBR.Y) + 1));
        }

        /// elements overlapping rec (content coordinates), in drawing order
        public List<classSweepAndPrune_Element> Search(Rectangle rec)
        {
            SPContainer cMyRef = this;
            return classSweepAndPrune_Engine.Search(rec, ref cMyRef);
        }

        /// topmost visible element at a point of the content
        classSweepAndPrune_Element Element_AtPoint(Point ptSP)
        {
            // A 1×1 rectangle hit-tests a single pixel. The scan runs from the end because results
            // are in drawing order, so the last visible hit is the one drawn on top. Invisible
            // elements are skipped, so the pointer reaches whatever lies beneath them.
            List<classSweepAndPrune_Element> lstFound = Search(new Rectangle(ptSP, new Size(1, 1)));
            for (int intEle = lstFound.Count - 1; intEle >= 0; intEle--)
                if (lstFound[intEle].Visible)
                    return lstFound[intEle];
            return null;
        }

        public classSweepAndPrune_Element cEleUnderMouse { get { return _cEleUnderMouse; } }

        public classSweepAndPrune_Element cEleFocused { get { return _cEleFocused; } }
        #endregion

        #region Building & Drawing
        public bool BuildingInProgress { get { return bolBuildingInProgress; } }

        /// <summary>
        /// Not counted: one Building_Complete ends the build however many times this was called,
        /// which is why Batch remembers whether a build was already running.
        /// </summary>
        public void Building_Start()
        {
            bolBuildingInProgress = true;
        }

        public void Building_Complete()
        {
            bolBuildingInProgress = false;
            // Renders only if something asked for a redraw during the build.
            if (bolNeedsToBeRedrawn)
                Render();
        }

        public bool NeedsToBeRedrawn
        {
            get
            {
                return bolNeedsToBeRedrawn;
            }
            // Setting false only clears the flag. Setting true renders at once, unless a build is
            // running, in which case Building_Complete renders later.
            set
            {
                bolNeedsToBeRedrawn = value;
                if (bolNeedsToBeRedrawn && !bolBuildingInProgress)
                    Render();
            }
        }

        /// the visible part of the content, shown in the container
        public Bitmap MyImage
        {
            get
            {
                // Lazy render: it runs when the image is stale, missing, or no longer matches the
                // client size (for example after a resize that happened during a build).
                if (bolNeedsToBeRedrawn || _bmpMyImage == null || _bmpMyImage.Width != ClientSize.Width || _bmpMyImage.Height != ClientSize.Height)
                    Render();
                return _bmpMyImage;
            }
        }

        /// paints onto the container's image while it is drawn (used by the elements that draw themselves : cEle.eventDraw)
        public void DrawImage(Image img, Rectangle recDest, Rectangle recSrc)
        {
            // Draws through gRender, which is set only during Render's drawing block.
            gRender.DrawImage(img, recDest, recSrc, GraphicsUnit.Pixel);
        }

        /// draws every visible element that overlaps recVisible, then the scroll bars
        void Render()
        {
            // Returning early leaves bolNeedsToBeRedrawn untouched, so a later MyImage read or
            // Building_Complete still draws.
            if (!bolInitialized || bolRendering || bolBuildingInProgress)
                return;
            int intWidth = ClientSize.Width;
            int intHeight = ClientSize.Height;
            // A collapsed container (width or height 0) keeps its previous bitmap.
            if (intWidth < 1 || intHeight < 1)
                return;

            bolRendering = true;
            try
            {
                // an element may change while it draws itself (AutoSize) : draw again, a few times at most
                for (int intPass = 0; intPass < 3; intPass++)
                {
                    // Cleared at the start of each pass, so a redraw request made during the pass
                    // is caught below. After the third pass the flag may still be true, and the
                    // next MyImage read renders again.
                    bolNeedsToBeRedrawn = false;
                    // Scroll bar layout is refreshed before drawing so their rectangles and slider
                    // position match the current recVisible and recSPArea.
                    if (RecVisible_Changed)
                        ScrollBars_Set();

                    // A new bitmap is needed only when the client size changed. It is handed to
                    // the picture box before the old one is disposed, so the box never shows a
                    // disposed image.
                    if (_bmpMyImage == null || _bmpMyImage.Width != intWidth || _bmpMyImage.Height != intHeight)
                    {
                        Bitmap bmpOld = _bmpMyImage;
                        _bmpMyImage = new Bitmap(intWidth, intHeight);
                        pic.Image = _bmpMyImage;
                        if (bmpOld != null)
                            bmpOld.Dispose();
                    }

                    using (Graphics g = Graphics.FromImage(_bmpMyImage))
                    {
                        gRender = g;
                        g.Clear(BackColor);
                        if (BackgroundImage != null)
                            g.DrawImage(BackgroundImage, new Rectangle(0, 0, intWidth, intHeight));

                        // Search works in content coordinates and returns elements in list order,
                        // so later elements paint over earlier ones.
                        List<classSweepAndPrune_Element> lstVisible = Search(recVisible);
                        for (int intEle = 0; intEle < lstVisible.Count; intEle++)
                        {
                            classSweepAndPrune_Element cEle = lstVisible[intEle];
                            if (!cEle.Visible)
                                continue;

                            // Elements with eventDraw paint themselves through DrawImage onto
                            // gRender; the others supply a finished bitmap.
                            if (cEle.eventDraw != null)
                            {
                                cEle.eventDraw(cEle, new EventArgs());
                            }
                            else
                            {
                                Bitmap bmpEle = cEle.MyImage;
                                if (bmpEle != null)
                                {
                                    Rectangle recDraw = cEle.recDraw;
                                    // The element bitmap is clipped, not scaled, to recDraw.
                                    // Example: a 120×40 image with a 100×50 recDraw gives recSrc
                                    // 100×40, drawn 1:1 at recDraw.Location.
                                    Rectangle recSrc = new Rectangle(0, 0, Math.Min(bmpEle.Width, recDraw.Width), Math.Min(bmpEle.Height, recDraw.Height));
                                    g.DrawImage(bmpEle, new Rectangle(recDraw.Location, recSrc.Size), recSrc, GraphicsUnit.Pixel);
                                }
                            }
                        }

                        // Drawn after the elements so the bars overlay the content.
                        ScrollBars_Draw(g);
                        gRender = null;
                    }
                    if (!bolNeedsToBeRedrawn)
                        break;
                }
            }
            finally
            {
                // Runs even if an element's drawing throws, so later renders are not locked out by
                // bolRendering.
                gRender = null;
                bolRendering = false;
            }
            // The picture box keeps the same bitmap object, so it must be told to repaint the
            // changed pixels.
            pic.Invalidate();
        }

        public PictureBox pic { get { return arrPic[intPicIndex]; } }

        /// shows the other picture box
        public void Pic_Cycle()
        {
            // With two boxes the index alternates 0, 1, 0. The new box gets the current bitmap and
            // is shown and raised before the old one is hidden.
            PictureBox picOld = pic;
            intPicIndex = (intPicIndex + 1) % arrPic.Length;
            pic.Image = _bmpMyImage;
            pic.Show();
            pic.BringToFront();
            picOld.Hide();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Run as one batch, so the recVisible change and anything triggered by base handlers
            // render once at the end. recVisible keeps its scroll offset and takes the new client
            // size.
            Batch(() =>
            {
                recVisible = new Rectangle(recVisible.Location, ClientSize);
                base.OnSizeChanged(e);
            });
        }

        protected override void OnBackgroundImageChanged(EventArgs e)
        {
            // Listeners hear about the change before the container redraws with the new image.
            base.OnBackgroundImageChanged(e);
            if (BackgroundImageChangedSP != null)
                BackgroundImageChangedSP(this, e);
            NeedsToBeRedrawn = true;
        }
        #endregion

        #region Visible area & scrolling
        public Rectangle recVisible
        {
            get
            {
                return _recVisible;
            }
            set
            {
                // Assigning an equal rectangle does nothing. Otherwise the scroll bars are flagged
                // for layout, and listeners run before the redraw, so whatever they change is
                // included in the same render.
                if (_recVisible != value)
                {
                    _recVisible = value;
                    RecVisible_Changed = true;
                    if (recVisible_Changed != null)
                        recVisible_Changed(this, new EventArgs());
                    NeedsToBeRedrawn = true;
                }
            }
        }

        public Rectangle recSPArea
        {
            get
            {
                return _recSPArea;
            }
            set
            {
                // Unlike recVisible, a change here raises no event; it only relayouts the scroll
                // bars and redraws.
                if (_recSPArea != value)
                {
                    _recSPArea = value;
                    RecVisible_Changed = true;
                    NeedsToBeRedrawn = true;
                }
            }
        }

        /// the scroll bars must be set anew (ranges, place) at the next drawing
        public bool RecVisible_Changed { get; set; } = true;

        public enuScrollingStyle ScrollingStyle
        {
            get
            {
                return _eScrollingStyle;
            }
            set
            {
                // Does not request a redraw; the new style takes effect at the next render or
                // scroll-bar hit test.
                _eScrollingStyle = value;
                RecVisible_Changed = true;
            }
        }

        public classScrollBar VScrollBar { get { return _VScrollBar; } }
        public classScrollBar HScrollBar { get { return _HScrollBar; } }

        /// true while the container itself sets the scroll bars (no ValueChanged)
        public bool Scrolling_Override { get { return bolScrolling_Override; } }

        void ScrollBar_NeedsToBeDrawn(object sender, EventArgs e)
        {
            // Changes made by ScrollBars_Set itself are ignored. Any other change to a bar forces
            // a full relayout and redraw.
            if (bolScrolling_Override)
                return;
            RecVisible_Changed = true;
            NeedsToBeRedrawn = true;
        }

        /// ranges, values and places of the scroll bars from recSPArea and recVisible
        void ScrollBars_Set()
        {
            bolScrolling_Override = true;
            try
            {
                // With style none, Visible is left as callers set it. Only ranges and rectangles
                // are recomputed below.
                if (ScrollingStyle == enuScrollingStyle.ScrollBars)
                {
                    // Example: content bottom 1000 and view height 300 make the vertical bar
                    // visible.
                    VScrollBar.Visible = recSPArea.Bottom > recVisible.Height;
                    HScrollBar.Visible = recSPArea.Right > recVisible.Width;
                }
                RecVisible_Changed = false;

                int intWidth = ClientSize.Width;
                int intHeight = ClientSize.Height;

                // Max is the top offset at which the view's bottom meets the content's bottom.
                // Example: area top 0, bottom 1000, view 300 gives Min 0, Max 700, LargeChange
                // 300, SmallChange 30. Content shorter than the view gives Max = Min, a zero
                // range.
                VScrollBar.Min = recSPArea.Top;
                VScrollBar.Max = Math.Max(recSPArea.Top, recSPArea.Bottom - recVisible.Height);
                VScrollBar.LargeChange = Math.Max(1, recVisible.Height);
                VScrollBar.SmallChange = Math.Max(1, recVisible.Height / 10);
                VScrollBar.Value = recVisible.Top;
                int intThick = VScrollBar.Thickness;
                // The vertical bar is shortened by the horizontal bar's thickness when that bar is
                // visible, so the two do not overlap in the corner.
                VScrollBar.recDraw = new Rectangle(intWidth - intThick, 0, intThick, intHeight - (HScrollBar.Visible ? HScrollBar.Thickness : 0));
                // Arrow heights come from their bitmaps; the track is the space between them.
                VScrollBar.recArrow_Up = new Rectangle(VScrollBar.recDraw.Left, VScrollBar.recDraw.Top, intThick, VScrollBar.bmpArrow_Up.Height);
                VScrollBar.recArrow_Down = new Rectangle(VScrollBar.recDraw.Left, VScrollBar.recDraw.Bottom - VScrollBar.bmpArrow_Down.Height, intThick, VScrollBar.bmpArrow_Down.Height);
                {
                    int intTrackStart = VScrollBar.recArrow_Up.Bottom;
                    int intTrack = VScrollBar.recArrow_Down.Top - intTrackStart;
                    int intSlider = ScrollBar_SliderLength(VScrollBar, intTrack);
                    VScrollBar.recSliderDraw = new Rectangle(VScrollBar.recDraw.Left, intTrackStart + ScrollBar_SliderOffset(VScrollBar, intTrack, intSlider), intThick, intSlider);
                }

                HScrollBar.Min = recSPArea.Left;
                HScrollBar.Max = Math.Max(recSPArea.Left, recSPArea.Right - recVisible.Width);
                HScrollBar.LargeChange = Math.Max(1, recVisible.Width);
                HScrollBar.SmallChange = Math.Max(1, recVisible.Width / 10);
                HScrollBar.Value = recVisible.Left;
                intThick = HScrollBar.Thickness;
                // Mirrors the vertical layout; the horizontal bar gives up the corner when the
                // vertical bar is visible.
                HScrollBar.recDraw = new Rectangle(0, intHeight - intThick, intWidth - (VScrollBar.Visible ? VScrollBar.Thickness : 0), intThick);
                HScrollBar.recArrow_Left = new Rectangle(HScrollBar.recDraw.Left, HScrollBar.recDraw.Top, HScrollBar.bmpArrow_Left.Width, intThick);
                HScrollBar.recArrow_Right = new Rectangle(HScrollBar.recDraw.Right - HScrollBar.bmpArrow_Right.Width, HScrollBar.recDraw.Top, HScrollBar.bmpArrow_Right.Width, intThick);
                {
                    int intTrackStart = HScrollBar.recArrow_Left.Right;
                    int intTrack = HScrollBar.recArrow_Right.Left - intTrackStart;
                    int intSlider = ScrollBar_SliderLength(HScrollBar, intTrack);
                    HScrollBar.recSliderDraw = new Rectangle(intTrackStart + ScrollBar_SliderOffset(HScrollBar, intTrack, intSlider), HScrollBar.recDraw.Top, intSlider, intThick);
                }
            }
            finally
            {
                bolScrolling_Override = false;
            }
        }

        /// <summary>
        /// The slider covers the share of the whole scrollable length that one view takes. Example:
        /// track 200, range 700, LargeChange 300 gives 200·300/1000 = 60. A zero range fills the
        /// track. The result is never smaller than Thickness, even when the track is shorter. The
        /// long cast keeps the product from overflowing.
        /// </summary>
        static int ScrollBar_SliderLength(classScrollBar cScrollBar, int intTrack)
        {
            int intRange = cScrollBar.Max - cScrollBar.Min;
            int intLength = intRange > 0 ? (int)((long)intTrack * cScrollBar.LargeChange / (intRange + cScrollBar.LargeChange)) : intTrack;
            return Math.Max(cScrollBar.Thickness, Math.Min(intTrack, intLength));
        }

        /// <summary>
        /// Maps Value linearly onto the free track. Example: track 200, slider 60, Min 0, Max 700,
        /// Value 350 gives 140·350/700 = 70 pixels. With no range or no free track the offset is 0.
        /// </summary>
        static int ScrollBar_SliderOffset(classScrollBar cScrollBar, int intTrack, int intSlider)
        {
            int intRange = cScrollBar.Max - cScrollBar.Min;
            if (intRange <= 0 || intTrack <= intSlider)
                return 0;
            return (int)((long)(intTrack - intSlider) * (cScrollBar.Value - cScrollBar.Min) / intRange);
        }

        void ScrollBars_Draw(Graphics g)
        {
            classScrollBar[] arrBars = { VScrollBar, HScrollBar };
            Pen pFore = new Pen(ForeColor);
            for (int intBar = 0; intBar < arrBars.Length; intBar++)
            {
                classScrollBar cBar = arrBars[intBar];
                if (!cBar.Visible)
                    continue;
                // Orientation is decided by reference comparison with VScrollBar.
                bool bolVertical = cBar == VScrollBar;
                g.FillRectangle(new SolidBrush(BackColor), cBar.recDraw);
                // One pixel is taken off width and height because DrawRectangle also paints the
                // right and bottom edge pixels.
                g.DrawRectangle(pFore, new Rectangle(cBar.recDraw.Left, cBar.recDraw.Top, cBar.recDraw.Width - 1, cBar.recDraw.Height - 1));
                g.DrawImage(bolVertical ? cBar.bmpArrow_Up : cBar.bmpArrow_Left, bolVertical ? cBar.recArrow_Up : cBar.recArrow_Left);
                g.DrawImage(bolVertical ? cBar.bmpArrow_Down : cBar.bmpArrow_Right, bolVertical ? cBar.recArrow_Down : cBar.recArrow_Right);
                // A grabbed slider is filled with a different gray from an idle one.
                g.FillRectangle(cBar.Grabbed ? Brushes.Gray : Brushes.DarkGray, cBar.recSliderDraw);
                g.DrawRectangle(pFore, new Rectangle(cBar.recSliderDraw.Left, cBar.recSliderDraw.Top, cBar.recSliderDraw.Width - 1, cBar.recSliderDraw.Height - 1));
            }
        }

        /// the visible scroll bar at a point of the control, or null
        classScrollBar ScrollBar_AtPoint(Point pt)
        {
            // Layout is refreshed first so hit tests use current rectangles. The vertical bar is
            // tested first.
            if (RecVisible_Changed)
                ScrollBars_Set();
            if (VScrollBar.Visible && VScrollBar.recDraw.Contains(pt))
                return VScrollBar;
            if (HScrollBar.Visible && HScrollBar.recDraw.Contains(pt))
                return HScrollBar;
            return null;
        }

        /// moves recVisible to the scroll bar's value
        void ScrollBar_Apply(classScrollBar cScrollBar)
        {
            // Only the scrolled coordinate changes; the setter redraws if the offset actually
            // moved.
            if (cScrollBar == VScrollBar)
                recVisible = new Rectangle(recVisible.Left, cScrollBar.Value, recVisible.Width, recVisible.Height);
            else
                recVisible = new Rectangle(cScrollBar.Value, recVisible.Top, recVisible.Width, recVisible.Height);
        }

        void ScrollBar_MouseDown(classScrollBar cScrollBar, Point pt)
        {
            bool bolVertical = cScrollBar == VScrollBar;
            // Arrows step through ScrollUp and ScrollDown, and clicks on the bare track call
            // StepUp or StepDown depending on the side of the slider. In these cases recVisible
            // follows the new Value.
            if ((bolVertical ? cScrollBar.recArrow_Up : cScrollBar.recArrow_Left).Contains(pt))
                cScrollBar.ScrollUp();
            else if ((bolVertical ? cScrollBar.recArrow_Down : cScrollBar.recArrow_Right).Contains(pt))
                cScrollBar.ScrollDown();
            else if (cScrollBar.recSliderDraw.Contains(pt))
            {
                // Grabbing only starts a drag. ptGrab stores where the slider was hit, and the bar
                // is redrawn in its grabbed colour; recVisible changes only as the mouse moves.
                cScrollBar.Grabbed = true;
                cScrollBar.ptGrab = new Point(pt.X - cScrollBar.recSliderDraw.Left, pt.Y - cScrollBar.recSliderDraw.Top);
                cScrollBarGrabbed = cScrollBar;
                RecVisible_Changed = true;
                NeedsToBeRedrawn = true;
                return;
            }
            else if (bolVertical ? pt.Y < cScrollBar.recSliderDraw.Top : pt.X < cScrollBar.recSliderDraw.Left)
                cScrollBar.StepUp();
            else
                cScrollBar.StepDown();
            ScrollBar_Apply(cScrollBar);
        }

        void ScrollBar_Drag(classScrollBar cScrollBar, Point pt)
        {
            bool bolVertical = cScrollBar == VScrollBar;
            int intTrackStart = bolVertical ? cScrollBar.recArrow_Up.Bottom : cScrollBar.recArrow_Left.Right;
            int intTrack = (bolVertical ? cScrollBar.recArrow_Down.Top : cScrollBar.recArrow_Right.Left) - intTrackStart;
            int intSlider = bolVertical ? cScrollBar.recSliderDraw.Height : cScrollBar.recSliderDraw.Width;
            // Slider start position within the track, correcting for where it was grabbed.
            int intPos = (bolVertical ? pt.Y - cScrollBar.ptGrab.Y : pt.X - cScrollBar.ptGrab.X) - intTrackStart;
            // No free track means no movement (and avoids dividing by zero).
            if (intTrack <= intSlider)
                return;
            // Inverse of ScrollBar_SliderOffset. Example: track starts at 16, length 200, slider
            // 60, grab offset 10, pointer Y 96: intPos = 70, and Value = 0 + 70·700/140 = 350.
            cScrollBar.Value = cScrollBar.Min + (int)((long)intPos * (cScrollBar.Max - cScrollBar.Min) / (intTrack - intSlider));
            ScrollBar_Apply(cScrollBar);
        }

        /// wheel over the content : scrolls by a small change per notch (sideways only with a visible horizontal bar)
        void Scroll_Wheel(int intDelta)
        {
            if (RecVisible_Changed)
                ScrollBars_Set();
            classScrollBar cScrollBar = null;
            // Vertical scrolling wins whenever the content is taller than the view, whether or not
            // its bar is shown. Horizontal scrolling also needs the horizontal bar to be visible.
            if (recSPArea.Bottom > recVisible.Height)
                cScrollBar = VScrollBar;
            else if (HScrollBar.Visible && recSPArea.Right > recVisible.Width)
                cScrollBar = HScrollBar;
            if (cScrollBar == null)
                return;

            // One notch is 120 wheel units, the standard step. A delta of 240 gives two steps, and
            // a fine-grained delta of 60 still gives one.
            int intNotches = Math.Max(1, Math.Abs(intDelta) / 120);
            for (int intNotch = 0; intNotch < intNotches; intNotch++)
            {
                if (intDelta > 0)
                    cScrollBar.ScrollUp();
                else
                    cScrollBar.ScrollDown();
            }
            ScrollBar_Apply(cScrollBar);
        }
        #endregion

        #region Mouse
        Point ptSP_FromControl(Point pt)
        {
            // Example: with recVisible at (0,300), control point (10,20) becomes content point
            // (10,320).
            return new Point(pt.X + recVisible.Left, pt.Y + recVisible.Top);
        }

        MouseEventArgs Element_MouseEventArgs(classSweepAndPrune_Element cEle, MouseEventArgs e)
        {
            Point ptSP = ptSP_FromControl(e.Location);
            Rectangle recEle = cEle.recSP;
            // Makes the point relative to the element's recSP. Continuing the example, an element
            // at (5,310) receives (5,10). Buttons, clicks and delta are passed through unchanged.
            return new MouseEventArgs(e.Button, e.Clicks, ptSP.X - recEle.Left, ptSP.Y - recEle.Top, e.Delta);
        }

        /// runs a pointer event as one build batch : the container is drawn once, at its end
        void Batch(Action act)
        {
            // Only the outermost batch completes the build, so nested batches (such as
            // rtxFocus_MouseWheel calling pic_MouseWheel) still redraw once.
            bool bolInProgress = BuildingInProgress;
            Building_Start();
            act();
            if (!bolInProgress)
                Building_Complete();
        }

        void cEleUnderMouse_Set(classSweepAndPrune_Element cEleNew, MouseEventArgs e)
        {
            // No leave or enter events are raised when the element is unchanged.
            if (cEleNew == _cEleUnderMouse)
                return;

            classSweepAndPrune_Element cEleOld = _cEleUnderMouse;
            _cEleUnderMouse = cEleNew;

            if (cEleOld != null)
                Element_Raise(cEleOld, e, lbx => lbx.lbxMouseLeave, cbx => cbx.cbx_MouseLeave, obj => obj.MouseLeave, (obj, eLocal) =>
                {
                    obj.Highlight = false;
                    if (obj.eSP_ObjectType == enuSweepPrune_ObjectType.numericUpDown)
                        ((numericUpDown)obj).Highlight(new Point(obj.Width + 1000, 0));
                });
            if (cEleNew != null)
                Element_Raise(cEleNew, e, lbx => lbx.lbx_MouseEnter, cbx => cbx.cbx_MouseEnter, obj => obj.MouseEnter, (obj, eLocal) => obj.Highlight = true);

            if (ToolTip_Enabled)
            {
                if (tip == null)
                    tip = new ToolTip();
                // An empty text is set when no element is under the pointer.
                tip.SetToolTip(pic, cEleNew != null ? cEleNew.Tip_Get() : "");
            }

            // The new element (possibly null) is the sender.
            if (cEleUnderMouseChange != null)
                cEleUnderMouseChange(cEleNew, new EventArgs());
        }

        public void pic_MouseMove(object sender, MouseEventArgs e)
        {
            Batch(() =>
            {
                // A drag continues only while the left button is held. A move without it ends the
                // drag, for example when the button was released outside the control.
                if (cScrollBarGrabbed != null)
                {
                    if (e.Button == MouseButtons.Left)
                        ScrollBar_Drag(cScrollBarGrabbed, e.Location);
                    else
                        ScrollBar_Release();
                }
                else
                {
                    // With no button held the press capture ends.
                    if (e.Button == MouseButtons.None)
                        cEleMouseDown = null;
                    // Over a scroll bar no element counts as under the mouse.
                    cEleUnderMouse_Set(ScrollBar_AtPoint(e.Location) == null ? Element_AtPoint(ptSP_FromControl(e.Location)) : null, e);

                    // while a button is held the element that got the MouseDown keeps the pointer
                    classSweepAndPrune_Element cEleTarget = cEleMouseDown != null ? cEleMouseDown : cEleUnderMouse;
                    if (cEleTarget != null)
                        Element_Raise(cEleTarget, e, lbx => lbx.lbx_MouseMove, cbx => cbx.cbx_MouseMove, obj => obj.MouseMove, (obj, eLocal) =>
                        {
                            if (obj.eSP_ObjectType == enuSweepPrune_ObjectType.numericUpDown)
                                ((numericUpDown)obj).Highlight(eLocal.Location);
                            else if (obj.eSP_ObjectType == enuSweepPrune_ObjectType.TextBox && e.Button == MouseButtons.Left && cEleTarget == cEleMouseDown)
                            {
                                Textbox txt = (Textbox)obj;
                                // Selects from the press position to the pointer. Example: pressed
                                // at index 7, now at 3, gives Select(3, 4).
                                int intIndex = txt.getIndexAtPoint(eLocal.Location);
                                txt.Select(Math.Min(intIndex, txt.indexMouseDown), Math.Abs(intIndex - txt.indexMouseDown));
                            }
                        });
                }

                if (MouseMove != null)
                    MouseMove(this, e);
            });
        }

        public void pic_MouseDown(object sender, MouseEventArgs e)
        {
            Batch(() =>
            {
                // Mono sends the wheel to the focused control : a click on the picture box gives the focus to rtxFocus
                if (Array.IndexOf(arrPic, sender) >= 0 && !rtxFocus.Focused)
                    rtxFocus.Focus();

                // A press on a scroll bar is consumed: no element and no user MouseDown handler
                // sees it. The return leaves only the lambda, so Batch still completes.
                classScrollBar cScrollBar = ScrollBar_AtPoint(e.Location);
                if (cScrollBar != null)
                {
                    if (!Scrolling_Disabled && e.Button == MouseButtons.Left)
                        ScrollBar_MouseDown(cScrollBar, e.Location);
                    return;
                }

                // The capture is set even when nothing is hit, so the later release is not given
                // to a stale element.
                classSweepAndPrune_Element cEle = Element_AtPoint(ptSP_FromControl(e.Location));
                cEleUnderMouse_Set(cEle, e);
                cEleMouseDown = cEle;
                if (cEle != null)
                {
                    _cEleFocused = cEle;
                    Element_Raise(cEle, e, lbx => lbx.lbx_MouseDown, cbx => cbx.cbx_MouseDown, obj => obj.MouseDown, (obj, eLocal) =>
                    {
                        if (obj.eSP_ObjectType == enuSweepPrune_ObjectType.TextBox && e.Button == MouseButtons.Left)
                        {
                            Textbox txt = (Textbox)obj;
                            // The flag stops rtxFocus_TextChanged from writing this text back into
                            // the Textbox. The focus then moves to rtxFocus so keys reach it.
                            bolRtxFocus_Loading = true;
                            rtxFocus.Text = txt.Text;
                            bolRtxFocus_Loading = false;
                            rtxFocus.Focus();
                            txt.indexMouseDown = txt.getIndexAtPoint(eLocal.Location);
                            txt.Select(txt.indexMouseDown, 0);
                        }
                    });
                }
                if (MouseDown != null)
                    MouseDown(this, e);
            });
        }

        public void pic_MouseUP(object sender, MouseEventArgs e)
        {
            Batch(() =>
            {
                // Ending a drag consumes the release; neither elements nor the user MouseUp
                // handler get it.
                if (cScrollBarGrabbed != null)
                {
                    ScrollBar_Release();
                    return;
                }

                // The captured element gets the release even if the pointer left it; without a
                // capture the element under the pointer does.
                classSweepAndPrune_Element cEleTarget = cEleMouseDown != null ? cEleMouseDown : Element_AtPoint(ptSP_FromControl(e.Location));
                cEleMouseDown = null;
                if (cEleTarget != null)
                    Element_Raise(cEleTarget, e, lbx => lbx.lbx_MouseUp, cbx => cbx.cbx_MouseUp, obj => obj.MouseUp);
                // The under-mouse element is refreshed after the release, since it may have
                // changed while the capture was held.
                if (ScrollBar_AtPoint(e.Location) == null)
                    cEleUnderMouse_Set(Element_AtPoint(ptSP_FromControl(e.Location)), e);
                if (MouseUp != null)
                    MouseUp(this, e);
            });
        }

        void ScrollBar_Release()
        {
            // Callers check that a bar is grabbed first. The redraw shows the slider in its idle
            // colour.
            cScrollBarGrabbed.Grabbed = false;
            cScrollBarGrabbed = null;
            RecVisible_Changed = true;
            NeedsToBeRedrawn = true;
        }

        public void pic_MouseClick(object sender, MouseEventArgs e)
        {
            // Clicks on scroll bars are ignored before any batch starts, since the press already
            // handled them.
            if (ScrollBar_AtPoint(e.Location) != null)
                return;

            Batch(() =>
            {
                classSweepAndPrune_Element cEle = Element_AtPoint(ptSP_FromControl(e.Location));
                if (cEle == null)
                    return;
                _cEleFocused = cEle;
                // a ListBox / CheckedListBox passes the click on to its MouseClick itself
                bool bolPassesItOn = cEle.eSP_ObjectType == enuSweepPrune_ObjectType.ListBox || cEle.eSP_ObjectType == enuSweepPrune_ObjectType.CheckedListBox;
                Element_Raise(cEle, e, lbx => lbx.lbx_MouseClick, cbx => cbx.cbx_MouseClick, obj => bolPassesItOn ? null : obj.MouseClick, (obj, eLocal) =>
                {
                    // A CheckBox is toggled by the container on an enabled left click, before any
                    // handler runs.
                    if (obj.eSP_ObjectType == enuSweepPrune_ObjectType.CheckBox && e.Button == MouseButtons.Left && ((CheckBox)obj).Enabled)
                        ((CheckBox)obj).Checked = !((CheckBox)obj).Checked;
                });
                if (e.Button == MouseButtons.Right && cEle.ContextMenu != null)
                    cEle.ContextMenu.Show(this, PointToClient(Control.MousePosition));
            });
        }

        public void pic_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (ScrollBar_AtPoint(e.Location) != null)
                return;

            Batch(() =>
            {
                classSweepAndPrune_Element cEle = Element_AtPoint(ptSP_FromControl(e.Location));
                if (cEle != null)
                    Element_Raise(cEle, e, lbx => null, cbx => null, obj => obj.MouseDoubleClick);
                if (MouseDoubleClick != null)
                    MouseDoubleClick(this, e);
            });
        }

        public void pic_MouseWheel(object sender, MouseEventArgs e)
        {
            Batch(() =>
            {
                // The abort flag is reset before and after, so a handler's request applies to this
                // wheel event only.
                MouseWheel_AbortAfterParentEventHandler = false;
                if (MouseWheel != null)
                    MouseWheel(this, e);

                if (!MouseWheel_AbortAfterParentEventHandler)
                {
                    classSweepAndPrune_Element cEle = ScrollBar_AtPoint(e.Location) == null ? Element_AtPoint(ptSP_FromControl(e.Location)) : null;
                    // The element under the pointer gets the wheel first. The container scrolls
                    // only when there is no such element or it does not take the wheel, and
                    // scrolling is allowed.
                    if ((cEle == null || !Element_MouseWheel(cEle, e)) && !Scrolling_Disabled)
                        Scroll_Wheel(e.Delta);
                }
                MouseWheel_AbortAfterParentEventHandler = false;
            });
        }

        public void pic_MouseEnter(object sender, EventArgs e)
        {
            // Forwarded directly, with no batch or element work.
            if (MouseEnter != null)
                MouseEnter(this, e);
        }

        public void pic_MouseLeave(object sender, EventArgs e)
        {
            Batch(() =>
            {
                // The synthetic arguments carry no button and the location (-1,-1), and they reach
                // the old element's leave handlers.
                cEleUnderMouse_Set(null, new MouseEventArgs(MouseButtons.None, 0, -1, -1, 0));
                if (MouseLeave != null)
                    MouseLeave(this, e);
            });
        }

        public void Pic_GotFocus(object sender, EventArgs e)
        {
            // While a Textbox is focused, keyboard focus stays on rtxFocus.
            if (Textbox_Focused != null)
                rtxFocus.Focus();
        }
        #endregion

        #region Mouse -> elements
        /// hands a pointer event to an element in its own coordinates, with the element's object as sender : first to the
        /// library's own handling (actOwn; a ListBox / CheckedListBox keeps it in its lbx_* / cbx_* methods), then to the
        /// object's delegate (SlideRuler and TextDisplay attach their handling there themselves)
        void Element_Raise(classSweepAndPrune_Element cEle, MouseEventArgs e, Func<ListBox, MouseEventHandler> fnListBox,
            Func<CheckedListBox, MouseEventHandler> fnCheckedListBox, Func<SweepPrune_Object, MouseEventHandler> fnDelegate,
            Action<SweepPrune_Object, MouseEventArgs> actOwn = null)
        {
            // Elements whose obj is not a SweepPrune_Object receive nothing.
            SweepPrune_Object obj = cEle.obj as SweepPrune_Object;
            if (obj == null)
                return;
            MouseEventArgs eLocal = Element_MouseEventArgs(cEle, e);
            // Order: the container's own handling, then the list box's internal handler, then the
            // object's delegate.
            if (actOwn != null)
                actOwn(obj, eLocal);
            MouseEventHandler ehOwn = null;
            if (cEle.eSP_ObjectType == enuSweepPrune_ObjectType.ListBox)
                ehOwn = fnListBox((ListBox)obj);
            else if (cEle.eSP_ObjectType == enuSweepPrune_ObjectType.CheckedListBox)
                ehOwn = fnCheckedListBox((CheckedListBox)obj);
            if (ehOwn != null)
                ehOwn(obj, eLocal);
            MouseEventHandler ehDelegate = fnDelegate(obj);
            if (ehDelegate != null)
                ehDelegate(obj, eLocal);
        }

        /// false when the element does nothing with the wheel (the container scrolls instead)
        bool Element_MouseWheel(classSweepAndPrune_Element cEle, MouseEventArgs e)
        {
            SweepPrune_Object objEle = cEle.obj as SweepPrune_Object;
            // Decided before the event is raised, so it reflects whether a wheel delegate was
            // attached beforehand. List boxes and numericUpDown always count as handling it.
            bool bolHandled = objEle != null && (objEle.MouseWheel != null || cEle.eSP_ObjectType == enuSweepPrune_ObjectType.ListBox
                || cEle.eSP_ObjectType == enuSweepPrune_ObjectType.CheckedListBox || cEle.eSP_ObjectType == enuSweepPrune_ObjectType.numericUpDown);
            Element_Raise(cEle, e, lbx => lbx.lbx_MouseWheel, cbx => cbx.cbx_MouseWheel, obj => obj.MouseWheel, (obj, eLocal) =>
            {
                if (obj.eSP_ObjectType != enuSweepPrune_ObjectType.numericUpDown)
                    return;
                numericUpDown nud = (numericUpDown)obj;
                nud.Highlight(eLocal.Location);
                // A delta of 0 highlights but does not step.
                if (e.Delta > 0)
                    nud.Scroll_Up();
                else if (e.Delta < 0)
                    nud.Scroll_Down();
            });
            return bolHandled;
        }
        #endregion

        #region Keyboard (IxnoBex.Textbox)
        public RichTextBox rtxFocus { get { return _rtxFocus; } }

        Textbox Textbox_Focused
        {
            get
            {
                // A hidden or non-Textbox focused element yields null, and keyboard input is then
                // dropped.
                if (_cEleFocused != null && _cEleFocused.eSP_ObjectType == enuSweepPrune_ObjectType.TextBox && _cEleFocused.Visible)
                    return _cEleFocused.obj as Textbox;
                return null;
            }
        }

        /// the wheel reaches the focused rtxFocus : it is meant for the picture box under the mouse
        void rtxFocus_MouseWheel(object sender, MouseEventArgs e)
        {
            // The wheel's own coordinates belong to rtxFocus, so the screen mouse position is
            // converted to picture box coordinates. It is forwarded only if the pointer is over
            // the box.
            Point ptPic = pic.PointToClient(Control.MousePosition);
            if (pic.ClientRectangle.Contains(ptPic))
                pic_MouseWheel(pic, new MouseEventArgs(e.Button, e.Clicks, ptPic.X, ptPic.Y, e.Delta));
        }

        void rtxFocus_KeyDown(object sender, KeyEventArgs e)
        {
            Textbox txt = Textbox_Focused;
            // Keys reach the Textbox's handlers with the Textbox as sender.
            if (txt != null && txt.KeyDown != null)
                txt.KeyDown(txt, e);
        }

        void rtxFocus_KeyPress(object sender, KeyPressEventArgs e)
        {
            Textbox txt = Textbox_Focused;
            if (txt != null && txt.KeyPress != null)
                txt.KeyPress(txt, e);
        }

        void rtxFocus_KeyUp(object sender, KeyEventArgs e)
        {
            Textbox txt = Textbox_Focused;
            if (txt == null)
                return;
            // The selection is synced from rtxFocus first, so handlers see caret moves made by
            // keys such as arrows.
            txt.Select(rtxFocus.SelectionStart, rtxFocus.SelectionLength);
            if (txt.KeyUp != null)
                txt.KeyUp(txt, e);
        }

        void rtxFocus_TextChanged(object sender, EventArgs e)
        {
            Textbox txt = Textbox_Focused;
            if (txt == null || bolRtxFocus_Loading)
                return;
            // Text and selection are mirrored from rtxFocus before the Textbox's TextChanged
            // handler runs.
            txt.Text = rtxFocus.Text;
            txt.Select(rtxFocus.SelectionStart, rtxFocus.SelectionLength);
            if (txt.TextChanged != null)
                txt.TextChanged(txt, e);
        }
        #endregion

        #region Tool tips & language
        public bool ToolTip_Enabled
        {
            get
            {
                return bolToolTip_Enabled;
            }
            set
            {
                // Disabling clears existing tips at once. Re-enabling shows a tip only after the
                // under-mouse element next changes.
                bolToolTip_Enabled = value;
                if (!bolToolTip_Enabled && tip != null)
                    tip.RemoveAll();
            }
        }

        /// name of the UI language (the container knows one)
        public string Language { get { return "English"; } }

        /// index of a UI language (-1 : unknown)
        public int LanguageIndex_ByName(string strLanguage)
        {
            // Case-insensitive match against the one language: "english" gives 0, anything else
            // (null included) gives -1.
            return string.Compare(Language, strLanguage, true) == 0 ? 0 : -1;
        }
        #endregion
    }
}
