/*
 * Builds and drives an animation-editor panel: a toolbar of New, Reset, Toggle and Del buttons
 * above one row of buttons per map-animation entry of the loaded polish-table item. The row
 * buttons' static handlers select an entry, move it within the list, step the current frame,
 * change the frame count or capture start and end, passing each change to panelMap and
 * classPolishTable. Every handler that changes the list or a value calls Buttons_Rebuild on the
 * single static instance, which re-lays out all rows. The constructor must run before any static
 * handler, because they reach the panel through instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

using IxnoBex;
using SP_Button = IxnoBex.Button;

namespace Wordinator
{
    /// <summary>
    /// Container shown on the animation-editor tab page; it registers itself as the static instance
    /// that the static handlers use.
    /// </summary>
    public class SPC_AnimationEditor : SPContainer
    {
        /// <summary>
        /// Tab page that the constructor adds this container to.
        /// </summary>
        static public classTabPageManager.ck_TabPage tbAnimationEditor
        {
            get
            {
                return classTabPageManager.ck_TabPage.tbPg_AnimationEditor;
            }
        }
        /// <summary>
        /// Hides the base class's instance field, so code using this type gets the editor and not a
        /// generic container.
        /// </summary>
        new static public SPC_AnimationEditor instance = null;

        /// <summary>
        /// Kept far off-screen by the constructor, so it can receive key presses without being
        /// seen.
        /// </summary>
        TextBox txtKeyDetection = new TextBox();
        Point _ptMouseDown = new Point();
        /// <summary>
        /// Binary semaphores (one slot, one initially free), so only one pass of the mouse-move
        /// handler runs at a time.
        /// </summary>
        Semaphore semMouseMove = new Semaphore(1, 1);
        Semaphore semMouseWheel = new Semaphore(1, 1);

        /// <summary>
        /// Toolbar buttons are static, so there is one set shared by whichever instance last ran
        /// buttons_Init.
        /// </summary>
        static SP_Button btnDelete = null;
        static SP_Button btnNew = null;

        static SP_Button btnToggle = null;
        static SP_Button btnReset = null;

        /// <summary>
        /// Foreground and background pair used to colour the frame-count button for each step size.
        /// </summary>
        public class classOrderOfMagnitudeColor
        {
            public Color foreColor = Color.Black;
            public Color backColor = Color.White;
            public classOrderOfMagnitudeColor(Color clrFore, Color clrBack)
            {
                foreColor = clrFore;
                backColor = clrBack;
            }
            public classOrderOfMagnitudeColor() {}
        }

        /// <summary>
        /// Which third of a frame-count button the mouse is over; none means the mouse has left it.
        /// </summary>
        public enum enuOrderOfMagnituce
        {
            none, one, ten, hundred
        }
        static enuOrderOfMagnituce _eOrderOfMagnitude = enuOrderOfMagnituce.one;
        /// <summary>
        /// Setting a new value picks the wheel step size and the cursor, then redraws and rebuilds
        /// the rows so the frame-count buttons take the new colours. Needs instance to exist.
        /// Setting the current value does nothing.
        /// </summary>
        static public enuOrderOfMagnituce eOrderOfMagnitude
        {
            get
            {
                return _eOrderOfMagnitude;
            }
            set
            {
                if (_eOrderOfMagnitude != value)
                {
                    _eOrderOfMagnitude = value;

                    switch(eOrderOfMagnitude)
                    {
                        case enuOrderOfMagnituce.one: intStepSize = 1; formWordinator.eCursor = enuCursors.OrderOfMagnitude_1; break;
                        case enuOrderOfMagnituce.ten: intStepSize = 10; formWordinator.eCursor = enuCursors.OrderOfMagnitude_10; break;
                        case enuOrderOfMagnituce.hundred: intStepSize = 100; formWordinator.eCursor = enuCursors.OrderOfMagnitude_100; break;
                        // The none case leaves intStepSize unchanged, so the previous step still
                        // applies until the mouse picks a third again.
                        case enuOrderOfMagnituce.none: formWordinator.eCursor = enuCursors.Idle; break;
                    }

                    SPC_AnimationEditor.instance.NeedsToBeRedrawn = true;
                    SPC_AnimationEditor.instance.Buttons_Rebuild();
                }
            }
        }

        static classOrderOfMagnitudeColor[] _arrOrderOfMagnitude = null;
        /// <summary>
        /// Built on first use and indexed by the enum's integer value, so it has one slot per enum
        /// name (four) and must be extended whenever the enum is.
        /// </summary>
        static classOrderOfMagnitudeColor[] arrOrderOfMagnitudeColors
        {
            get
            {
                if (_arrOrderOfMagnitude == null)
                {
                    int arrSize = Enum.GetNames(typeof(enuOrderOfMagnituce)).Length;
                    _arrOrderOfMagnitude = new classOrderOfMagnitudeColor[arrSize];

                    _arrOrderOfMagnitude[(int)enuOrderOfMagnituce.none] = new classOrderOfMagnitudeColor(Color.Black, Color.White);
                    _arrOrderOfMagnitude[(int)enuOrderOfMagnituce.one] = new classOrderOfMagnitudeColor(Color.Blue, Color.Yellow);
                    _arrOrderOfMagnitude[(int)enuOrderOfMagnituce.ten] = new classOrderOfMagnitudeColor(Color.Green, Color.Pink);
                    _arrOrderOfMagnitude[(int)enuOrderOfMagnituce.hundred] = new classOrderOfMagnitudeColor(Color.White, Color.Black);
                }
                return _arrOrderOfMagnitude;
            }
        }
        /// <summary>
        /// Amount one wheel notch adds to or removes from an entry's frame count: 1, 10 or 100.
        /// </summary>
        static int intStepSize = 1;
        /// <summary>
        /// The button's obj holds the row it belongs to. On the active row, a left click captures
        /// the start and rebuilds, and a right click rewinds to frame 0, stops playback and draws
        /// it. On any other row, any click just selects and loads that row's image.
        /// </summary>
        static public void btnStart_Click(object sender, MouseEventArgs e)
        {
            SP_Button btn = (SP_Button)sender;
            classPolishTableItem.classMapAnimation_EntryButtons cBtnArray = (classPolishTableItem.classMapAnimation_EntryButtons)btn.obj;

            if (cBtnArray.cMapAnimationItem == panelMap.cMapAnimationDetails)
            {
                switch (e.Button)
                {
                    case MouseButtons.Left: classPolishTable.MapInfo_Capture_Start(); instance.Buttons_Rebuild(); break;
                    case MouseButtons.Right: panelMap.Animation_Index = 0; panelMap.Animation_Stop(); DrawAnimationStep(); break;
                }
            }
            else
            {
                pnlMap_LoadImage(ref cBtnArray);
            }
        }
        /// <summary>
        /// Works like btnStart_Click, but a left click captures the end and a right click jumps to
        /// the last frame, NumFrames.
        /// </summary>
        static public void btnEnd_Click(object sender, MouseEventArgs e)
        {
            SP_Button btn = (SP_Button)sender;
            classPolishTableItem.classMapAnimation_EntryButtons cBtnArray = (classPolishTableItem.classMapAnimation_EntryButtons)btn.obj;

            if (cBtnArray.cMapAnimationItem == panelMap.cMapAnimationDetails)
            {
                switch (e.Button)
                {
                    case MouseButtons.Left: classPolishTable.MapInfo_Capture_End(); instance.Buttons_Rebuild(); break;
                    case MouseButtons.Right: panelMap.Animation_Index = cMapAnimationDetails.NumFrames; panelMap.Animation_Stop(); DrawAnimationStep(); break;
                }
            }
            else
            {
                pnlMap_LoadImage(ref cBtnArray);
            }
        }
        /// <summary>
        /// The menu item's Tag carries the row button. The row's filename is replaced with the
        /// loaded entry's image file, which is loaded and drawn before the row is selected through
        /// pnlMap_LoadImage.
        /// </summary>
        static public void mnuChange_Image_Click(object sender, EventArgs e)
        {
            MenuItem mnu = (MenuItem)sender;
            SP_Button btn = (SP_Button)mnu.Tag;
            classPolishTableItem.classMapAnimation_EntryButtons cBtnArray = (classPolishTableItem.classMapAnimation_EntryButtons)btn.obj;

            cBtnArray.cMapAnimationItem.Filename = panelMap.cEntryLoaded.ImageFilename;
            panelMap.bmpMap_Source_Load(cBtnArray.cMapAnimationItem.Filename);
            instance.Buttons_Rebuild();
            panelMap.Draw_Refresh();
            pnlMap_LoadImage(ref cBtnArray);
        }
        /// <summary>
        /// Makes the row current, loads its image file into panelMap and rebuilds the rows. The
        /// current animation step is drawn only when the map is not locked and panelMap reports
        /// that the animation image loaded.
        /// </summary>
        static public void pnlMap_LoadImage(ref classPolishTableItem.classMapAnimation_EntryButtons cBtnArray)
        {
            cPolishTableItem_Loaded.cMapAnimation_Selected = cBtnArray.cMapAnimationItem;
            string strFilename = cPolishTableItem_Loaded.cMapAnimation_Selected.Filename;

            panelMap.bmpMap_Source_Load(strFilename);

            instance.NeedsToBeRedrawn = true;
            instance.Buttons_Rebuild();
            if (!panelMap.MapLock)
            {
                if (panelMap.Animation_LoadImage())
                    pnlMap.DrawAnimationStep();
            }
        }

        /// <summary>
        /// Wheel over a filename moves that entry one place in the list by swapping it with its
        /// neighbour, wrapping at both ends. Wheeling up (positive delta) moves it toward the
        /// front: with 4 entries and the entry at index 0, (0 - 1 + 4) % 4 = 3, so it swaps with
        /// the last entry.
        /// </summary>
        static public void btnFilename_MouseWheel(object sender, MouseEventArgs e)
        {
            SP_Button btn = (SP_Button)sender;
            classPolishTableItem.classMapAnimation_EntryButtons cBtnArray = (classPolishTableItem.classMapAnimation_EntryButtons)btn.obj;
            Point pt = new Point(e.X, e.Y);

            classPolishTableItem.classMapAnimation_Item cMapDetail = cBtnArray.cMapAnimationItem;

            if (panelMap.cPolishTableItem != null)
            {
                int intCurrentIndex = panelMap.cPolishTableItem.lstMapDetails.IndexOf(cMapDetail);
                
                int intDelta = Math.Sign(e.Delta);


                // Adding Count before the modulo keeps the result non-negative when the entry is
                // at index 0 and moves up.
                int intNewIndex = (intCurrentIndex-intDelta+panelMap.cPolishTableItem.lstMapDetails.Count) % panelMap.cPolishTableItem.lstMapDetails.Count;

                Point ptLoc_b4 = btn.recSP.Location;

                var itmOld = panelMap.cPolishTableItem.lstMapDetails[intNewIndex];
                panelMap.cPolishTableItem.lstMapDetails[intNewIndex] = cMapDetail;
                panelMap.cPolishTableItem.lstMapDetails[intCurrentIndex] = itmOld;

                // The moved entry stays the current one at its new position.
                panelMap.cPolishTableItem.MapDetails_Index = intNewIndex;

                instance.NeedsToBeRedrawn = true;
                instance.Buttons_Rebuild();

                Point ptLoc_after = btn.recSP.Location;

                // The rebuild moves the button to its new row; shifting the cursor by the same
                // vertical amount keeps it over the moved entry, so further notches keep moving
                // it.
                int diff = ptLoc_after.Y - ptLoc_b4.Y;

                Cursor.Position = new Point(Cursor.Position.X, Cursor.Position.Y + diff);

            }
        }

        
        /// <summary>
        /// Only the left button selects; other buttons are ignored.
        /// </summary>
        static public void btnFilename_MouseClick(object sender, MouseEventArgs e)
        {
            switch (e.Button)
            {
                case MouseButtons.Left:
                    SP_Button btn = (SP_Button)sender;
                    classPolishTableItem.classMapAnimation_EntryButtons cBtnArray = (classPolishTableItem.classMapAnimation_EntryButtons)btn.obj;
                    pnlMap_LoadImage(ref cBtnArray);
                    break;
            }
        }
        static public void btnNumEntries_Click(object sender, EventArgs e1)
        {
            SP_Button btn = (SP_Button)sender;
            classPolishTableItem.classMapAnimation_EntryButtons cBtnArray = (classPolishTableItem.classMapAnimation_EntryButtons)btn.obj;
            pnlMap_LoadImage(ref cBtnArray);
        }
        /// <summary>
        /// The button is split into thirds, with the left third the largest step. For a
        /// 35-pixel-wide button, X below 11 selects hundred, X below 23 selects ten, and anything
        /// else selects one.
        /// </summary>
        static public void btnNumEntries_MouseMove(object sender, MouseEventArgs e)
        {
            SP_Button btn = (SP_Button)sender;
            if (e.X < btn.Width/3) eOrderOfMagnitude = enuOrderOfMagnituce.hundred;
            else if (e.X < btn.Width*2/3) eOrderOfMagnitude = enuOrderOfMagnituce.ten;
            else eOrderOfMagnitude = enuOrderOfMagnituce.one;
        }
        static public void btnNumEntries_MouseLeave(object sender, EventArgs e)
        {
            eOrderOfMagnitude = enuOrderOfMagnituce.none;
        }
        /// <summary>
        /// Changes the active entry's frame count by the current step and saves the loaded item
        /// each time. The clicked row is made current first.
        /// </summary>
        static public void btnNumEntries_MouseWheel(object sender, MouseEventArgs e)
        {
            if (cMapAnimationDetails != null)
            {
                SP_Button btn = (SP_Button)sender;
                classPolishTableItem.classMapAnimation_EntryButtons cBtnArray = (classPolishTableItem.classMapAnimation_EntryButtons)btn.obj;
                cPolishTableItem_Loaded.cMapAnimation_Selected = cBtnArray.cMapAnimationItem;
                if (e.Delta > 0)
                {
                    cMapAnimationDetails.NumFrames += intStepSize;
                }
                else
                {
                    // Frames are only removed while the count is above zero. The current frame is
                    // then pulled back to the new last index if it now lies past it.
                    if (cMapAnimationDetails.NumFrames > 0)
                    {
                        cMapAnimationDetails.NumFrames -= intStepSize;

                        if (!(Animation_Index < cMapAnimationDetails.NumFrames))
                            Animation_Index = cMapAnimationDetails.NumFrames - 1;
                    }
                }
                // The active entry's own frame-count button is updated here without a full
                // rebuild.
                cMapAnimationDetails.cBtns.btnNumEntries.Text = cMapAnimationDetails.NumFrames.ToString();

                classPolishTable.Entry_Save(cPolishTableItem_Loaded);
            }
        }

        static public void btnIndex_Click(object sender, EventArgs e)
        {
        panelMap.Animation_Index = 0;
        }
        /// <summary>
        /// Frame indices run from 0 to NumFrames inclusive, so they are taken modulo NumFrames + 1.
        /// With NumFrames 0 the index stays 0 in both directions.
        /// </summary>
        static public void btnIndex_MouseWheel(object sender, MouseEventArgs e)
        {
            if (cMapAnimationDetails == null)
                return;

            if (e.Delta > 0)
            {
                // Stepping forward past the last frame wraps to 0; this is detected as newVal
                // being smaller than the current index.
                int newVal = (panelMap.Animation_Index + 1) % (cMapAnimationDetails.NumFrames + 1);

                // On a wrap the next entry becomes current, if there is one. At the last entry the
                // handler returns, so the index stays on the final frame and nothing is redrawn.
                if (newVal < panelMap.Animation_Index)
                {
                    if (panelMap.cPolishTableItem.MapDetails_Index < panelMap.cPolishTableItem.lstMapDetails.Count - 1)
                    {
                        panelMap.cPolishTableItem.MapDetails_Index++;

                        if (instance != null)
                            instance.Buttons_Rebuild();
                    }
                    else
                        return;
                }

                panelMap.Animation_Index = newVal;
            }
            else
            {
                // Adding NumFrames before the modulo steps back by one with wrap: with NumFrames 5
                // and index 0, (0 + 5) % 6 = 5.
                int newVal = (panelMap.Animation_Index + cMapAnimationDetails.NumFrames) % (cMapAnimationDetails.NumFrames + 1);

                // Stepping back past frame 0 moves to the previous entry and lands on its last
                // frame. At the first entry the handler returns without a change.
                if (newVal > panelMap.Animation_Index)
                {
                    if (panelMap.cPolishTableItem.MapDetails_Index > 0)
                    {
                        panelMap.cPolishTableItem.MapDetails_Index--;

                        if (instance != null)
                            instance.Buttons_Rebuild();
                        newVal = cMapAnimationDetails.NumFrames;
                    }
                    else
                        return;
                }

                panelMap.Animation_Index = newVal;
            }

            DrawAnimationStep();
        }
        static public classNotesInfo cParent
        {
            get
            {
                return formWordinator.cParent;
            }
        }
        /// <summary>
        /// Item loaded in the polish-table group box; null when none is loaded, which makes most
        /// handlers do nothing.
        /// </summary>
        static public classPolishTableItem cPolishTableItem_Loaded
        {
            get
            {
                return groupboxPolishTable.cEntryLoaded;
            }
        }
        static public classPolishTableItem.classMapAnimation_Item cMapAnimationDetails
        {
            get
            {
                return panelMap.cMapAnimationDetails;
            }
        }
        /// <summary>
        /// Button set of the row selected on the loaded item, or null when no item is loaded or no
        /// row is selected.
        /// </summary>
        static public classPolishTableItem.classMapAnimation_EntryButtons btnMapAnimationEntries_Buttons
        {
            get
            {
                if (cPolishTableItem_Loaded != null)
                {
                    if (cPolishTableItem_Loaded.cMapAnimation_Selected != null)
                    {
                        return cPolishTableItem_Loaded.cMapAnimation_Selected.cBtns;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Passes reads and writes straight through to panelMap's frame index, so all editors share
        /// one current frame.
        /// </summary>
        static public int Animation_Index
        {
            get
            {
                return panelMap.Animation_Index;
            }
            set
            {
                panelMap.Animation_Index = value;
            }
        }
        static public classEventController cEC { get { return formWordinator.cEventController; } }
        static public panelMap pnlMap { get { return panelMap.instance; } }
        /// <summary>
        /// Registers the editor, fills its tab page and wires mouse, key, visibility and size
        /// handlers. It creates the toolbar buttons and then ends the building phase that the base
        /// constructor is taken to begin.
        /// </summary>
        public SPC_AnimationEditor(string Name)
            : base(Name)
        {
            instance = this;

            object objThis = this;
            classDebug.var0 = new classDebug.classObjectAndName(ref objThis, "SPC_AnimationEditor");

            tbAnimationEditor.Controls.Add(this);
            this.Dock = DockStyle.Fill;

            this.Text = "Animation Editor";
            this.Dock = DockStyle.Fill;
            instance = this;
            ToolTip_Enabled = false;

            ScrollingStyle = enuScrollingStyle.ScrollBars;

            this.MouseWheel = _MouseWheel;
            this.MouseMove = _MouseMove;
            this.MouseEnter = _MouseEnter;
            this.MouseDoubleClick = _MouseDoubleClick;

            recVisible_Changed = eventhandler_recVisible_Changed;
            this.Controls.Add(txtKeyDetection);
            // Placed far above the visible area so the hidden box can hold focus for key detection
            // without showing.
            txtKeyDetection.Top = -100000;

            txtKeyDetection.KeyDown += new KeyEventHandler(TxtKeyDetection_KeyDown);

            this.VisibleChanged += _VisibleChanged;
            this.SizeChanged += _SizeChanged;

            this.BackgroundImageChangedSP = _BackgroundImageChanged;

            buttons_Init();
            Building_Complete();
        }
        /// <summary>
        /// Shared font that Buttons_Rebuild uses to measure button text; Ctrl+wheel changes its
        /// size.
        /// </summary>
        public static Font fntButtons = new Font("ms sans-serif", 10);
        /// <summary>
        /// Keeps the font family and changes only the size. Nothing is rebuilt here, so callers
        /// rebuild to see the change.
        /// </summary>
        static public void fntsSetSize(float fltSize)
        {
            fntButtons = new Font(fntButtons.Name, fltSize);
        }
        /// <summary>
        /// The four toolbar buttons share a yellow-on-green scheme. Each highlight swaps the dull
        /// foreground and background colours.
        /// </summary>
        void buttons_Init()
        {
            SPContainer cParent = this;
            Color foreColor = Color.Yellow;
            Color backColor = Color.Green;

            btnDelete = new SP_Button(ref cParent);
            btnDelete.Text = "Del";
            btnDelete.AutoSize = true;
            btnDelete.MouseClick = btnDelete_Click;
            btnDelete.ForeColor_Dull = btnDelete.BackColor_Highlight = foreColor;
            btnDelete.BackColor_Dull = btnDelete.ForeColor_Highlight = backColor;

            btnNew = new SP_Button(ref cParent);
            btnNew.Text = "New";
            btnNew.AutoSize = true;
            btnNew.MouseClick = btnNew_Click;
            btnNew.ForeColor_Dull = btnNew.BackColor_Highlight = foreColor;
            btnNew.BackColor_Dull = btnNew.ForeColor_Highlight = backColor;

            btnToggle = new SP_Button(ref cParent);
            btnToggle.Text = "Toggle";
            btnToggle.AutoSize = true;
            btnToggle.MouseClick = btnToggle_Click;
            btnToggle.ForeColor_Dull = btnToggle.BackColor_Highlight = foreColor;
            btnToggle.BackColor_Dull = btnToggle.ForeColor_Highlight = backColor;

            btnReset = new SP_Button(ref cParent);
            btnReset.Text = "Reset";
            btnReset.AutoSize = true;
            btnReset.MouseClick = btnReset_Click;
            btnReset.ForeColor_Dull = btnReset.BackColor_Highlight = foreColor;
            btnReset.BackColor_Dull = btnReset.ForeColor_Highlight = backColor;
        }
        private void btnToggle_Click(object sender, EventArgs e) { Animation_Toggle(); }
        private void btnReset_Click(object sender, EventArgs e) { panelMap.Animation_Start(); }
        private static void Animation_Toggle() { panelMap.Animation_Toggle(); }

        /// <summary>
        /// Drawing is skipped while the map panel has no instance.
        /// </summary>
        private static void DrawAnimationStep() 
        {
            if (panelMap.instance != null)
                panelMap.instance.DrawAnimationStep(); 
        }


        /// <summary>
        /// Stops playback, appends an empty entry, makes it current at frame 0 and rebuilds so it
        /// gets its row.
        /// </summary>
        private void btnNew_Click(object sender, EventArgs e)
        {
            if (cPolishTableItem_Loaded!=null)
            {
                panelMap.Animation_Stop();
                cPolishTableItem_Loaded.lstMapDetails.Add(new classPolishTableItem.classMapAnimation_Item());
                cPolishTableItem_Loaded.MapDetails_Index = cPolishTableItem_Loaded.lstMapDetails.Count - 1;
                Animation_Index = 0;
                NeedsToBeRedrawn = true;
                Buttons_Rebuild();
            }
        }

        /// <summary>
        /// Stops playback before the loaded item deletes its current entry, then rebuilds to drop
        /// that row.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (cPolishTableItem_Loaded!=null)
            {
                panelMap.Animation_Stop();
                cPolishTableItem_Loaded.MapDetails_Delete();
                NeedsToBeRedrawn = true;
                Buttons_Rebuild();
            }
        }

        void TxtKeyDetection_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape: break;
            }
        }
        void _MouseEnter (object sender, EventArgs e)
        {
        }
        public Point ptMouseDown
        {
            get
            {
                return _ptMouseDown;
            }
            set
            {
                _ptMouseDown = value;
            }
        }
        private void _BackgroundImageChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A double click on empty space, with no element under the mouse, hides the editor.
        /// </summary>
        void _MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (cEleUnderMouse == null)
            {
                this.Hide();
            }
        }
        void _MouseMove(object sender, MouseEventArgs e)
        {
            semMouseMove.WaitOne();

            bool bolNeeds = false;
            if (cEleUnderMouse != null)
                switch (cEleUnderMouse.eSP_ObjectType)
                {
                    case enuSweepPrune_ObjectType.Button: break;
                }

            if (bolNeeds) NeedsToBeRedrawn = true;

            semMouseMove.Release();
        }

        /// <summary>
        /// Keeps a wheel event from being handled again while a previous one is still rebuilding.
        /// </summary>
        bool bol_IgnoreMouseWheel = false;
        void _MouseWheel(object sender, MouseEventArgs e)
        {
            if (bol_IgnoreMouseWheel)
                return;

            bol_IgnoreMouseWheel = true;
            // Only Ctrl+wheel does anything here: it changes the button font by one point per
            // notch, limited to 7 through 24, and rebuilds.
            switch (Control.ModifierKeys)
            {
                case Keys.Control:

                    float flt = fntButtons.Size + (e.Delta > 0 ? 1 : -1);
                    float fltMin = 7f;
                    float fltMax = 24f;

                    if (flt > fltMax) flt = fltMax;
                    if (flt < fltMin) flt = fltMin;

                    fntButtons = new Font(fntButtons.Name, flt);

                    Buttons_Rebuild();
                    break;
                default: break;
            }
            bol_IgnoreMouseWheel = false;
        }       
        /// <summary>
        /// Set false by Buttons_Rebuild. The visibility handler rebuilds only while it is still
        /// true, which covers the first time the editor is shown.
        /// </summary>
        public static bool bolButtonsNeedRebuilding = true;
        private void _SizeChanged(object sender, EventArgs e)
        {
            placeobjects();
            Buttons_Rebuild();
        }
        void BtnOk_Click(object sender, EventArgs e)
        {
            this.Hide();
        }
        private void _VisibleChanged(object sender, EventArgs e)
        {
            if (!this.Visible)
                return;

            if (bolButtonsNeedRebuilding)
                Buttons_Rebuild();

            placeobjects();
        }
        void eventhandler_recVisible_Changed(object sender, EventArgs e)
        {
        }
        bool bolFirstAppearance = true;
        /// <summary>
        /// Clears every element and re-adds the toolbar and one row per entry, then sets the scroll
        /// area and asks for a redraw. Does nothing while formWordinator has no cParent.
        /// </summary>
        public void Buttons_Rebuild()
        {
            Color Color_Buttons = System.Drawing.Color.White;
            if (cParent == null)
                return;

            bolButtonsNeedRebuilding = false;

            Size szMeasuering = TextRenderer.MeasureText("BCD", fntButtons);

            SPContainer cContainer = this;
            Building_Start();
            try
            {
                // Every element is dropped and re-added on each rebuild, so buttons not added
                // again here stop being shown.
                lstElements.Clear();

                Add(ref btnReset.cEle);
                Add(ref btnToggle.cEle);
                Add(ref btnDelete.cEle);
                Add(ref btnNew.cEle);

                SPContainer cScrollTable = this;

                // Toolbar order, left to right, is New, Reset, Toggle, Del, each placed at the
                // right edge of the one before.
                btnNew.Location = new Point(0,0);
                btnReset.Location = new Point(btnNew.Right, btnNew.Top);
                btnToggle.Location = new Point(btnReset.Right, btnReset.Top);
                btnDelete.Location = new Point(btnToggle.Right, btnReset.Top);

                Size szScrollPane = new Size();

                if (cPolishTableItem_Loaded != null)
                {
                    int intComponentWidth = 35;

                    // Rows use 35-pixel buttons unless three of them would exceed the panel width;
                    // then a fifth of the width is used. At width 100, each button is 20 and the
                    // filename gets the remaining 100 - 80 = 20.
                    if (3 * intComponentWidth > this.Width)
                    {
                        intComponentWidth = this.Width / 5;
                    }

                    Point ptScrollingPaneLoc = new Point( btnNew.Left, btnReset.Bottom);

                    List<classPolishTableItem.classMapAnimation_Item> lstMapDetails = new List<classPolishTableItem.classMapAnimation_Item>();
                    // Rows are laid out from a copy of the entry list.
                    lstMapDetails.AddRange(cPolishTableItem_Loaded.lstMapDetails);

                    for (int intEntryTableItem=0; intEntryTableItem<lstMapDetails.Count; intEntryTableItem++)
                    {
                        classPolishTableItem.classMapAnimation_Item cEntryTableItem = lstMapDetails[intEntryTableItem];

                        // Entries with no buttons get no row and leave the next row's position
                        // unchanged.
                        if (cEntryTableItem.cBtns!=null)
                        {
                            cEntryTableItem.cBtns.Buttons_AddToContainer();

                            SP_Button btnStart = cEntryTableItem.cBtns.btnStart;
                            SP_Button btnEnd = cEntryTableItem.cBtns.btnEnd;
                            SP_Button btnNumEntries = cEntryTableItem.cBtns.btnNumEntries;
                            SP_Button btnFilename = cEntryTableItem.cBtns.btnFilename;
                            SP_Button btnIndex = cEntryTableItem.cBtns.btnIndex;

                            btnIndex.Width = btnNumEntries.Width = btnEnd.Width = btnStart.Width = intComponentWidth;
                            btnFilename.Width = this.Width - (4 * intComponentWidth);

                            // Rows are a fixed 17 pixels high and stack directly under the
                            // toolbar.
                            btnIndex.Height = btnFilename.Height = btnNumEntries.Height = btnEnd.Height = btnStart.Height = 17;

                            btnStart.Location = ptScrollingPaneLoc;
                            btnEnd.Location = new Point(btnStart.Right, btnStart.Top);
                            btnIndex.Location = new Point(btnEnd.Right, btnStart.Top);
                            btnNumEntries.Location = new Point(btnIndex.Right, btnStart.Top);
                            btnFilename.Location = new Point(btnNumEntries.Right, btnStart.Top);

                            // The frame-count button is coloured by the current step size. The
                            // other buttons in the row show green-yellow when the row is selected
                            // and black otherwise.
                            classOrderOfMagnitudeColor cOMAG = arrOrderOfMagnitudeColors[(int)eOrderOfMagnitude];
                            btnNumEntries.BackColor = btnNumEntries.BackColor_Dull = btnNumEntries.ForeColor_Highlight = cOMAG.backColor;
                            btnNumEntries.ForeColor = btnNumEntries.ForeColor_Dull = btnNumEntries.BackColor_Highlight = cOMAG.foreColor;

                            for (int c=0; c<cEntryTableItem.cBtns.lstButtons.Count; c++)
                            {
                                SP_Button btnChange = cEntryTableItem.cBtns.lstButtons[c];

                                if (btnChange !=btnNumEntries)
                                {
                                    btnChange.BackColor_Dull = cEntryTableItem.cBtns.lstButtons[c].ForeColor_Highlight = cEntryTableItem == cPolishTableItem_Loaded.cMapAnimation_Selected ? Color.GreenYellow : Color.Black;
                                    btnChange.BackColor_Highlight = btnChange.ForeColor_Dull = cEntryTableItem == cPolishTableItem_Loaded.cMapAnimation_Selected ? Color.Black : Color.White;
                                }
                            }

                            if (cEntryTableItem != null)
                            {
                                cEntryTableItem.cBtns.btnNumEntries.Text = cEntryTableItem.NumFrames.ToString();
                                cEntryTableItem.cBtns.btnFilename.Text = cEntryTableItem.Filename;
                                // Every row's index button shows the same panel-wide frame index.
                                cEntryTableItem.cBtns.btnIndex.Text = panelMap.Animation_Index.ToString();
                            }



                            // The scroll area grows to the right edge of each row's index button
                            // and the bottom of its frame-count button. Each dimension is at least
                            // 10 pixels.
                            if (szScrollPane.Width < cEntryTableItem.cBtns.btnIndex.recSP.Right)
                                szScrollPane.Width = cEntryTableItem.cBtns.btnIndex.recSP.Right;

                            if (szScrollPane.Height < cEntryTableItem.cBtns.btnNumEntries.recSP.Bottom)
                                szScrollPane.Height = cEntryTableItem.cBtns.btnNumEntries.recSP.Bottom;

                            ptScrollingPaneLoc.Y = cEntryTableItem.cBtns.btnStart.Bottom;
                        }
                    }
                }

                recVisible = new Rectangle(0, 0, this.Width, this.Height);

                if (szScrollPane.Width < 10)
                    szScrollPane.Width = 10;
                if (szScrollPane.Height < 10)
                    szScrollPane.Height = 10;

                recSPArea = new Rectangle(recSPArea.Location, szScrollPane);
            }
            catch (System.Exception)
            {

            }
            Building_Complete();

            recVisible = new Rectangle(0, 0, this.Width, this.Height);
            RecVisible_Changed = true;
            NeedsToBeRedrawn = true;
        }

        /// <summary>
        /// Resizes the visible rectangle to the control and asks for a redraw. It also replaces the
        /// caption set by the constructor.
        /// </summary>
        private void placeobjects()
        {
            int intPad = 3;
            recVisible = new Rectangle(recVisible.Location, Size);
            NeedsToBeRedrawn = true;

            Text = "Image Menu List";
        }
    }
}
