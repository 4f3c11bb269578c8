using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObdeRen;

namespace FileDialog_GUI
{
    /// <summary>
    /// The class for all regions within the FileDialog GUI (see 'enuRegions' for listed values). 
    /// </summary>
    public class classRegion
    {
        /// <summary>
        /// The total size of the 'bmp' property
        /// </summary>
        private Size _szBmp = new Size();
        /// <summary>
        /// The bitmap of the region that will be fed into the main bitmap of the GUI
        /// </summary>
        private Bitmap _bmp = null;
        /// <summary>
        /// The reference to the FileDialog_GUI instance
        /// </summary>
        public FileDialog_GUI fd_Parent = null;
        /// <summary>
        /// List of buttons assocaited with the region
        /// </summary>
        private List<classButton> lstButtons = new List<classButton>();
        /// <summary>
        /// Sweep and Prune collision detection class
        /// </summary>
        public classSweepAndPrune cSweepAndPrune = new classSweepAndPrune();
        /// <summary>
        /// The currently selected button in the list.  Can be null. (only user input regions use this)
        /// </summary>
        private classButton cBtnSelected = null;

        /// <summary>
        /// Returns true if the mouse is hovering over the region
        /// </summary>
        private bool bolHighlight = false;

        /// <summary>
        /// has been diven to re-draw the region
        /// </summary>
        private bool bolIsRefreshed = false;

        /// <summary>
        /// Reference to 'this'
        /// </summary>
        private classRegion cMyRef = null;

        /// <summary>
        ///If a border is drawn along the edge of the region
        /// </summary>
        private bool bolDrawBorder = true;

        /// <summary>
        /// The font to draw content (buttons, text, labels ect...)
        /// </summary>
        private Font fnt = new Font("ms sans-serif", 10f);

        /// <summary>
        /// Solid brush for background drawing purposes
        /// </summary>
        private SolidBrush _brBackground = null;
        /// <summary>
        /// Pen for foreground drawing purposes
        /// </summary>
        private Pen _pForeground = null;
        /// <summary>
        /// Pen for background color drawing purposes
        /// </summary>
        private Pen _pBackground = null;
        /// <summary>
        /// Solid brush for forebround drawing purposes
        /// </summary>
        private SolidBrush _brForeground = null;
        /// <summary>
        /// Foreground color (black by default)
        /// </summary>
        private Color clrForeGround = Color.FromArgb(0, 1, 2);
        /// <summary>
        /// Background color (slight variation of white by default): Cannot be true white
        /// </summary>
        private Color clrBackGround = Color.FromArgb(254, 253, 252);

        /// <summary>
        /// If the height of the rectange is fixed, never changing based on the 'percentage form'
        /// </summary>
        private bool bolIsFixedHeight = true;
        /// <summary>
        /// If the width of the rectangle is fixed, never changing based on the 'percentage form'
        /// </summary>
        private bool bolIsFixedWidth = true;
        /// <summary>
        /// If the top of the rectangle is fixed, never changing based on the 'percentage form'
        /// </summary>
        private bool bolIsFixedTop = true;
        /// <summary>
        /// If the left of the rectangle is fixed, never changing based on the 'percentage form'
        /// </summary>
        private bool bolIsFixedLeft = true;
        /// <summary>
        /// Contains the (x,y) and (width, height) of the region
        /// </summary>
        private Rectangle _rec = new Rectangle();
        /// <summary>
        /// Contains the percentage form of (x, y) and (width, height) of the region
        /// </summary>
        private RectangleF recPercentageForm = new RectangleF();
        /// <summary>
        /// true while recVisible is being updated
        /// </summary>
        private bool bolSettingVisible = false;
        public bool All_GoingToUpdate = false;

        /// <summary>
        /// If the region blends a background color in on draws instead of a standard color fill
        /// </summary>
        private bool bolBlendBackground = false;

        /// <summary>
        /// Parameters to keep up with at to where the visible area lies below
        /// </summary>
        public Point ptRecVisible_Offset = new Point();
        /// <summary>
        /// true if the ptVis is valid otherwise false (initial set is to false, after the initial mouse down event the recVis_OffSet is calculated and then stays 'true')
        /// </summary>
        public bool bolRecVisible_OffSet_Valid = false;

        /// <summary>
        /// Size and position within 'bmp' that will be cropped to the region values on each DrawScreen
        /// </summary>
        private Rectangle _recVisible = new Rectangle(0, 0, 100, 100);

        /// <summary>
        /// This region's type as in the enumeration enuRegions
        /// </summary>
        private FileDialog_GUI.enuRegions eRegion = FileDialog_GUI.enuRegions._num;

        /// <summary>
        /// These determine if the scroll bars are to be drawn (if at all possible)
        /// </summary>
        private bool bolScrollBarV_Shown = true;
        /// <summary>
        /// Requested visibility only; whether a bar appears also depends on the content size, see
        /// ScrollBar_V and ScrollBar_H.
        /// </summary>
        private bool bolScrollBarH_Shown = true;


        /// <summary>
        /// Instance of the vertical scroll bar class
        /// </summary>
        public classScrollBar cScrollBarV = null;
        /// <summary>
        /// Instance of the horizontal scroll bar class
        /// </summary>
        public classScrollBar cScrollBarH = null;

        /// <summary>
        /// Width of the scroll bar drawn along the right side of the Content + DirTree regions (20 by default)
        /// </summary>
        private int intScrollBarWidth = 20;

        //values of the scroll bar visibility at last check, stored to see any changes
        private bool bolScrollBar_V = false;
        /// <summary>
        /// Last computed visibility, kept so the getters can detect a flip.
        /// </summary>
        private bool bolScrollBar_H = false;

        /// <summary>
        /// Anchoring class for each region. 
        /// </summary>
        public classAnchor Anchor = null;

        /// <summary>
        /// Getter/Setter for the currently selected button (only used in user input regions)
        /// </summary>
        public classButton btnSelected
        {
            get { return cBtnSelected; }
            set
            {
                if (cBtnSelected != value)
                {
                    // Only the content region enforces single selection. When MultiSelect is off,
                    // the previous button is untoggled and flagged for redraw. With MultiSelect
                    // on, or in other regions, the old button keeps its state. This branch needs
                    // fd_Parent set.
                    if (Region == FileDialog_GUI.enuRegions.ContentCurrentDirectory)
                    {
                        if (!fd_Parent.MultiSelect)
                        {
                            if (cBtnSelected != null)
                            {
                                cBtnSelected.Toggled = false;
                                cBtnSelected.Refreshed = false;
                            }
                        }
                    }
                    cBtnSelected = value;
                }
            }
        }
        /// <summary>
        /// Shared function for adding a new button to the comon regions and spawning most of the parameters and properties of a button (color, size and shape, position, ect...)
        /// </summary>
        /// <param name="recArea">Rectangular area of the button in pecentage form</param>
        /// <returns></returns>
        public classButton Button_Add(Rectangle recArea)
        {
            //Just determines an overloading issue
            object obj = null;
            //Add new button and return it
            return Button_Add(recArea, ref obj);
        }
        /// <summary>
        /// Shared function for adding a new button to the comon regions and spawning most of the parameters and properties of a button (color, size and shape, position, ect...)
        /// </summary>
        /// <param name="recArea"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public classButton Button_Add(Rectangle recArea, ref object obj)
        {
            //create button
            classButton cBtn = new classButton();
            //Save object
            cBtn.obj = obj;
            //Save area            
            cBtn.recArea = recArea;
            // The button is registered twice: in lstButtons and as a sweep-and-prune element whose
            // obj is the button. The color and font setters cast element 0 back to classButton.
            cBtn.cParentRegion = this;
            //Add to list
            lstButtons.Add(cBtn);
            //Element for SweepAndPrune collision detection
            classSweepAndPrune.classElement cElement = new classSweepAndPrune.classElement();
            cElement.obj = cBtn;
            cElement.rec = recArea;
            cSweepAndPrune.Add(ref cElement);
            return cBtn;
        }
        /// <summary>
        /// Getter/Setter for if the region is highlight or not
        /// </summary>
        public bool Highlight
        {
            get { return bolHighlight; }
            set
            {
                // Changing the highlight does not flag the region for redraw.
                if (bolHighlight != value)
                {
                    bolHighlight = value;
                }
            }
        }

        /// <summary>
        /// Getter/Setter determines if the region needs to be re-drawn. Usually a setter value of false doesn't mean re-draw immediately. Re-draw of classes and regions is only done during DrawScreen calls.
        /// </summary>
        public bool IsRefreshed
        {
            get { return bolIsRefreshed; }
            set
            {
                if (bolIsRefreshed != value)
                {
                    // Runs on any change, to true as well as to false, and always flags both
                    // scroll bars for redraw.
                    bolIsRefreshed = value;
                    if (cScrollBarV != null) cScrollBarV.Refreshed = false;
                    if (cScrollBarH != null) cScrollBarH.Refreshed = false;
                    switch (Region)
                    {
                        // These are static fields, so the last TextInput region whose refresh
                        // state changes sets the colors for all character images. Foreground and
                        // background swap roles for highlighted text.
                        case FileDialog_GUI.enuRegions.UserInput_TextInput:
                            var clr = clrForeGround;
                            classCharImage.clrForegroundIdle = clr;
                            classCharImage.clrBackgroundHighlight = clr;
                            var clrBkg = clrBackGround;
                            classCharImage.clrForegroundHighlight = clrBkg;
                            classCharImage.clrBackgroundIdle = clrBkg;
                            classCharImage.font = font;
                            break;
                        case FileDialog_GUI.enuRegions.ContentCurrentDirectory:
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// The main constructor for the class
        /// </summary>
        /// <param name="_Region">Region type from the enumeration enuRegions</param>
        /// <param name="_fd_Parent">Reference to the FileDialog_GUI instance</param>
        public classRegion(FileDialog_GUI.enuRegions _Region, ref FileDialog_GUI _fd_Parent)
        {
            //Save parent item
            fd_Parent = _fd_Parent;
            //Save region
            eRegion = _Region;
            //Set pointer to 'this'
            cMyRef = this;
            //Initialize vertical scroll bar
            cScrollBarV = new classScrollBar(ref cMyRef);
            // Each bar receives the region through the cMyRef field, because this cannot be passed
            // by ref inside a class. The bar type is set after construction.
            cScrollBarV.eType = classScrollBar.enuScrollBarType.Vertical;
            //Initialize horizontal scroll bar
            cScrollBarH = new classScrollBar(ref cMyRef);
            cScrollBarH.eType = classScrollBar.enuScrollBarType.Horizontal;
        }
        /// <summary>
        /// Getter/Setter for if a border is drawn along the edge of the region
        /// </summary>
        public bool DrawBorder
        {
            get { return bolDrawBorder; }
            set
            {
                // Only a real change flags the region.
                if (bolDrawBorder != value)
                {
                    //Save value
                    bolDrawBorder = value;
                    //Announce this region, if you want to believe it, that it now needs to be redrawn
                    this.IsRefreshed = false;
                }
            }
        }
        /// <summary>
        /// Getter/Setter for the font to drawn with in content and user input regions.
        /// </summary>
        public Font font
        {
            get { return fnt; }
            set
            {
                // There is no equality check, so every assignment, even of the same font, flags
                // the region and runs the per-region redraw below.
                fnt = value;
                //Announce this region, if you want to believe it, that it now needs to be redrawn
                IsRefreshed = false;
                switch (Region)
                {
                    // The DirTree path only flags its drawer and does not call DrawScreen, unlike
                    // the other regions.
                    case FileDialog_GUI.enuRegions.DirTree:
                        //Only the drawer class can re-draw the DirTree region and is not necesary for the other regions
                        if (fd_Parent.cDrawer_DirTree != null) fd_Parent.cDrawer_DirTree.Refreshed = false;
                        break;
                    case FileDialog_GUI.enuRegions.UserInput_Cancel:
                    case FileDialog_GUI.enuRegions.UserInput_Confirm:
                        if (fd_Parent != null)
                        {
                            if (cSweepAndPrune.lstElements.Count > 0)
                            {
                                // Confirm and Cancel redraw only their first sweep-and-prune
                                // element, which Button_Add stored as a classButton.
                                classButton cBtn = (classButton)cSweepAndPrune.lstElements[0].obj;
                                fd_Parent.cUserInputButtonDrawer.Draw(ref cBtn);
                                fd_Parent.DrawScreen();
                            }
                        }
                        break;
                    default:
                        if (fd_Parent != null)
                        {
                            fd_Parent.DrawScreen();
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Getter/Setter for the background brush
        /// </summary>
        public SolidBrush brBackground
        {
            get
            {
                //Initialize if null
                if (_brBackground == null) _brBackground = new SolidBrush(ColorBackground);
                return _brBackground;
            }
        }
        /// <summary>
        /// Getter/Setter for the foreground pen
        /// </summary>
        public Pen pForeground
        {
            get
            {
                if (_pForeground == null) _pForeground = new Pen(ColorForeground);
                return _pForeground;
            }
        }
        /// <summary>
        /// Getter/Setter for the backgroud pen
        /// </summary>
        public Pen pBackground
        {
            get
            {
                if (_pBackground == null) _pBackground = new Pen(ColorBackground);
                return _pBackground;
            }
        }
        /// <summary>
        /// Getter/Setter for the foreground brush
        /// </summary>
        public SolidBrush brForeground
        {
            get
            {
                if (_brForeground == null) _brForeground = new SolidBrush(ColorForeground);
                return _brForeground;
            }
        }
        /// <summary>
        /// Getter/Setter for the foreground color including foreground pen and brush updates as well as announcement that this region needs to be re-drawn
        /// </summary>
        public Color ColorForeground
        {
            get
            {
                return clrForeGround;
            }
            set
            {
                clrForeGround = value;
                // The cached pen and brush are dropped so the lazy getters rebuild them from the
                // new color on next use.
                _brForeground = null;
                _pForeground = null;
                IsRefreshed = false;
                if (ScrollBarH_Shown) if (cScrollBarH != null) cScrollBarH.Refreshed = false;
                if (ScrollBarV_Shown) if (cScrollBarV != null) cScrollBarV.Refreshed = false;
                switch (Region)
                {
                    case FileDialog_GUI.enuRegions.DirTree:
                        if (fd_Parent.cDrawer_DirTree != null) fd_Parent.cDrawer_DirTree.Refreshed = false;
                        break;
                    case FileDialog_GUI.enuRegions.UserInput_Confirm:
                    case FileDialog_GUI.enuRegions.UserInput_Cancel:
                        if (cSweepAndPrune.lstElements.Count > 0)
                        {
                            classButton cBtn = (classButton)cSweepAndPrune.lstElements[0].obj;
                            fd_Parent.cUserInputButtonDrawer.Draw(ref cBtn);
                        }
                        break;
                    case FileDialog_GUI.enuRegions.UserInput_TextInput:
                        var clrFore = clrForeGround;
                        classCharImage.clrBackgroundHighlight = clrFore;
                        classCharImage.clrForegroundIdle = clrFore;
                        break;
                }
            }
        }
        /// <summary>
        /// Getter/Setter for the background color including background pen, brush, and announcement that this class needs to be re-drawn
        /// </summary>
        public Color ColorBackground
        {
            get
            {
                return clrBackGround;
            }
            set
            {
                clrBackGround = value;
                // As with the foreground, the background pen and brush are rebuilt lazily from the
                // new color.
                _brBackground = null;
                _pBackground = null;
                IsRefreshed = false;
                if (Region == FileDialog_GUI.enuRegions.DirTree) if (fd_Parent.cDrawer_DirTree != null) fd_Parent.cDrawer_DirTree.Refreshed = false;
                switch (Region)
                {
                    case FileDialog_GUI.enuRegions.DirTree:
                        if (fd_Parent.cDrawer_DirTree != null) fd_Parent.cDrawer_DirTree.Refreshed = false;
                        break;
                    case FileDialog_GUI.enuRegions.UserInput_Confirm:
                    case FileDialog_GUI.enuRegions.UserInput_Cancel:
                        if (cSweepAndPrune.lstElements.Count > 0)
                        {
                            classButton cBtn = (classButton)cSweepAndPrune.lstElements[0].obj;
                            fd_Parent.cUserInputButtonDrawer.Draw(ref cBtn);
                        }
                        break;
                    case FileDialog_GUI.enuRegions.UserInput_TextInput:
                        var clrBkg = clrBackGround;
                        classCharImage.clrForegroundHighlight = clrBkg;
                        classCharImage.clrBackgroundIdle = clrBkg;
                        break;
                }
            }
        }

        /// <summary>
        /// Getter/Setter determines if height is fixed (true) or flexible/percentage (false)
        /// </summary>
        public bool IsFixedHeight
        {
            get
            {
                return bolIsFixedHeight;
            }
            set
            {
                bolIsFixedHeight = value;
            }
        }
        /// <summary>
        /// Getter/Setter determines if width is fixed (true) or flexible/percentage (false)
        /// </summary>
        public bool IsFixedWidth
        {
            get
            {
                return bolIsFixedWidth;
            }
            set
            {
                bolIsFixedWidth = value;
            }
        }

        /// <summary>
        /// Getter/Setter for the size of the Rectangle class.  When setting to a new value, the oue announces that the entire GUI needs to be refreshed (not just the region) via the resize method located within FileDialog_GUI
        /// </summary>
        public Size size
        {
            get
            {
                return rec.Size;
            }
            set
            {
                // A size change flags this region and resizes the whole dialog through fd_Parent,
                // which must be set.
                if (_rec.Size != value)
                {
                    _rec.Size = value;
                    IsRefreshed = false;
                    //Calls the FileDialog to resize the entire animation
                    fd_Parent.resize();
                }
            }
        }//(size)
        /// <summary>
        /// Getter/Sette determining if the top (y) location is fixed (true) versus flexible/percentage (false)
        /// </summary>
        public bool IsFixedTop
        {
            get
            {
                return bolIsFixedTop;
            }
            set
            {
                bolIsFixedTop = value;
            }
        }
        /// <summary>
        /// Getter/Setter determining if the left (x) position is fixed (true) versus flexible/percentage (false)
        /// </summary>
        public bool IsFixedLeft
        {
            get
            {
                return bolIsFixedLeft;
            }
            set
            {
                bolIsFixedLeft = value;
            }
        }
        /// <summary>
        /// Getter/Setter for the top, left (x,y) position of the rectange.  When setting to a new value, the oue announces that the entire GUI needs to be refreshed (not just the region) via the resize method located within FileDialog_GUI
        /// </summary>
        public Point Location
        {
            get
            {
                return rec.Location;
            }
            set
            {
                // Unlike size, a location change does not flag this region for redraw; only the
                // dialog resize runs.
                if (_rec.Location != value)
                {
                    _rec.Location = value;
                    //Calls the FileDialog to resize the entire animation
                    fd_Parent.resize();
                }
            }
        }
        /// <summary>
        /// This function is usually called when the hosting form changes. It tells this class to update the size based on the fixed properties and size!! This function does not everything that the rec_SetToFitParent method does
        /// </summary>
        public void ParentSizeChanged()
        {
            // Only refits position and size; the PercentageForm setter also redraws the screen.
            rec_SetToFitParent();
        }
        /// <summary>
        /// Getter/Setter for the rectangle that contains position and size.  When setting it to a new value, the 'resizes' are announced in order to update this region's access of visible subrectangle of the underlying bitmap.  The recVisible must be updated prior to each animation frame that this region is to be redrawn.
        /// </summary>
        public Rectangle rec
        {
            get
            {
                return _rec;
            }
            set
            {
                // Assigning an equal rectangle does nothing, not even the dialog resize.
                if (_rec != value)
                {
                    _rec = value;
                    // Clamped to at least 1 x 1, because the scroll bar getters build new
                    // Bitmap(rec.Width, rec.Height) and Bitmap rejects zero or negative sizes.
                    if (_rec.Height < 1) _rec.Height = 1;
                    if (_rec.Width < 1) _rec.Width = 1;
                    //Calls the FileDialog to resize the entire animation
                    fd_Parent.resize();
                }
            }
        }
        /// <summary>
        /// Getter/Setter for the position/size of the rectangle in percentage form.  If a dimmension (height, width, top and/or left) is fixed then the values for those will be ignored in the calclualtions of the region. Setting to a new value announces that both this reigon and the entire animation need to be refreshed. You cannot see the updates to the region until the next animation frame call. "entire animation" just refers to the FileDialog regions as a whole.
        /// </summary>
        public RectangleF PercentageForm
        {
            get
            {
                return recPercentageForm;
            }
            set
            {
                // Values are percentages from 0 to 100, not fractions, so Width 50 means half the
                // parent's width. The region is refitted and the whole screen drawn immediately.
                recPercentageForm = value;
                //Calls the method below as in: rec_SetToFitParent();
                rec_SetToFitParent();
                fd_Parent.DrawScreen();
            }
        }//(rec_RelativeToForm)
        /// <summary>
        /// This function updates the postion and size of the rectangle based on the size of the host (parent) and updates or re-initializes the visible subrectangle of the underlying bitmap
        /// </summary>
        public void rec_SetToFitParent()
        {
            //If width is fixed then sizeto width is freem otherwise it is calculated
            int intWidth = (IsFixedWidth) ? _rec.Size.Width : (int)((double)fd_Parent.Width * (double)recPercentageForm.Width / 100.0);
            //If height is fixed then size to height is free, otherwise it is calculated
            int intHeight = (IsFixedHeight) ? _rec.Size.Height : (int)((double)fd_Parent.Height * (double)recPercentageForm.Height / 100.0);
            //If left is fixed then Left is free, otherwise it is calculated
            int intLeft = IsFixedLeft == true ? _rec.Left : (int)((double)fd_Parent.Width * (double)recPercentageForm.Left / 100d);
            //If top is fixed, the Top is free, otherwise it is calculated
            int intTop = IsFixedTop == true ? _rec.Top : (int)((double)fd_Parent.Height * (double)recPercentageForm.Top / 100d);
            //Size is finished
            Size sz = new Size(intWidth, intHeight);
            //(x,y) is determined by an anchor points if set
            Point pt = new System.Drawing.Point();
            //(x,y) is determined by the percentage form	
            if (Anchor == null)
            {
                // Without an anchor, each fixed coordinate keeps its current _rec value and the
                // rest are percentages of the parent. Example: parent 800 x 600 with Left 10 and
                // Width 25 gives x 80 and width 200.
                pt = new Point(intLeft, intTop);
            }
            //(x,y) is determined by an anchor
            else
            {
                Point anchorpt = new Point();
                // rec here is still the previous rectangle, since _rec is replaced only after this
                // switch, so the centering anchors use the old width and height.
                switch (Anchor.eAnchorPoint)
                {
                    case classAnchor.enuAnchorPoints.TopLeft:
                        break;
                    case classAnchor.enuAnchorPoints.Top:
                        // Centers horizontally: parent 800 wide and region 200 wide gives x 300.
                        anchorpt = new Point((fd_Parent.Width - rec.Width) / 2, 0);
                        break;
                    case classAnchor.enuAnchorPoints.TopRight:
                        // Right-side anchors sit on the parent's right edge itself, so
                        // ptRelToAnchorPoint.X must be negative for the region to lie inside. For
                        // example, -210 places a 200-wide region 10 pixels from the edge.
                        anchorpt = new Point(fd_Parent.Width, 0);
                        break;
                    case classAnchor.enuAnchorPoints.Right:
                        anchorpt = new Point(fd_Parent.Width, (fd_Parent.Height - rec.Height) / 2);
                        break;
                    case classAnchor.enuAnchorPoints.BottomRight:
                        anchorpt = new Point(fd_Parent.Width, fd_Parent.Height);
                        break;
                    case classAnchor.enuAnchorPoints.Bottom:
                        // Bottom anchors use the parent's full height as y, so the Y offset must
                        // be negative, e.g. -50 for a 50-high region flush with the bottom.
                        anchorpt = new Point((fd_Parent.Width - rec.Width) / 2, fd_Parent.Height);
                        break;
                    case classAnchor.enuAnchorPoints.BottomLeft:
                        anchorpt = new Point(0, fd_Parent.Height);
                        break;
                    case classAnchor.enuAnchorPoints.Left:
                        anchorpt = new Point(0, (fd_Parent.Height - rec.Height) / 2);
                        break;
                    // _num and any other value leave the anchor at (0,0), as TopLeft does.
                    default:
                        break;
                }
                // Anchoring sets only the position; the size computed above is kept.
                pt = new Point(anchorpt.X + Anchor.ptRelToAnchorPoint.X, anchorpt.Y + Anchor.ptRelToAnchorPoint.Y);
            }
            //Save both
            _rec = new Rectangle(pt, sz);
            //Double check that visible size is within size of the image
            recVisible = new Rectangle(recVisible.Location, rec.Size);
            //Announce that the GUI needs to be refreshed so the change can be seen
            IsRefreshed = false;
            //Set the visible rectangle to fit the region's dimmensions
            recVisible_Set();
        }//(rec_SetToFitParent)
        /// <summary>
        /// This function updates the position and size of the rectange representing the region's visible subrectangle of the underlying bitmap (if it exist).  This helps facilitate the scrolling visible action used in the GUI. It is erroreous to instantiate the 'bmp'(underlying) value to null/nothing/nada
        /// </summary>
        public void recVisible_Set()
        {
            //This assures we don't re-enter this method otherwise can cause errors in window resizing
            if (this.bmp == null || bolSettingVisible) return;
            // Raised before any work and cleared after the catch. Nested calls, such as through
            // the szBmp setter or the drawers invoked below, return at once instead of recursing.
            // A null bmp also skips all updates.
            bolSettingVisible = true;
            try
            {
                //Width/Height of region (cannot exceede visible size otherwise it errors out
                int intW = rec.Width;
                int intH = rec.Height;
                //Left/Top of region
                int intLeft = 0;
                int intTop = 0;
                //checking the font size is better that relying on values from above which caused an error (2020.03.29: It caused an error)
                Size szFont = TextRenderer.MeasureText("X", fnt);
                //adjust y positioning based on scroll v value
                if (ScrollBar_V)
                {
                    //act when the scroll bar is being dragged
                    if (Region == FileDialog_GUI.enuRegions.DirTree)
                    {
                        // While an expand/collapse button in DirTree is under the mouse, the
                        // scroll value is set to that button's top as a fraction of the bitmap
                        // height, e.g. top 400 in a 1000-high bitmap gives 0.4. Exceptions from
                        // this assignment are ignored.
                        if (fd_Parent.cBtnUnderMouse != null)
                        {
                            if (fd_Parent.cBtnUnderMouse.eButtonType == classButton.enuButtonType.ExpandCollapse)
                            {
                                try
                                {
                                    cScrollBarV.Value = (double)fd_Parent.cBtnUnderMouse.recArea.Top / (double)szBmp.Height;
                                }
                                catch (Exception) { }
                            }
                        }
                    }
                    //adjust top position
                    intTop = (int)(cScrollBarV.Value * ((double)szBmp.Height - (double)(rec.Height - ((ScrollBar_H) ? ScrollBarWidth : 0))));
                    // The large step is the share of the content one region height shows, e.g. 300
                    // / 1000 = 0.3. The small step is one font line over the scrollable height,
                    // e.g. 16 / 700 ≈ 0.023. These are double divisions, so equal heights yield
                    // Infinity rather than an exception.
                    cScrollBarV.Step_Large = ((double)rec.Height / (double)szBmp.Height);
                    cScrollBarV.Step_Small = (double)szFont.Height / (double)(szBmp.Height - rec.Height);
                }
                //adjust x-positioning based on scroll h
                if (ScrollBar_H)
                {
                    // Same scaling as the vertical case, on widths. Example: bitmap 800 wide,
                    // region 500 wide with the vertical bar (20) shown gives 800 - 480 = 320, so
                    // Value 0.25 puts the left edge at 80.
                    intLeft = (int)(cScrollBarH.Value * ((double)szBmp.Width - (double)(rec.Width - ((ScrollBar_V) ? ScrollBarWidth : 0))));
                    cScrollBarH.Step_Large = (double)rec.Width / (double)szBmp.Width;
                    cScrollBarH.Step_Small = (double)szFont.Width / (double)(szBmp.Width - rec.Width);
                }

                //rectangle to cut from bitmap
                Size szVis = new Size(intW - 2, intH - 2);
                Point ptVis = new Point(intLeft + 1, intTop + 1);
                //Only update if there is a real change
                if (szVis.Width != recVisible.Width || szVis.Height != recVisible.Height
                    || ptVis.X != recVisible.X || ptVis.Y != recVisible.Y)
                {
                    // The offset accumulates every move of the visible rectangle, so it holds the
                    // total shift, not the current position. It must be updated before recVisible
                    // is replaced, because it reads the old X and Y.
                    ptRecVisible_Offset.X += (ptVis.X - recVisible.X);
                    ptRecVisible_Offset.Y += (ptVis.Y - recVisible.Y);
                    recVisible = new Rectangle(ptVis, szVis);
                    // Content and DirTree rebuild their on-screen buttons only when the crop
                    // actually changed.
                    switch (Region)
                    {
                        case FileDialog_GUI.enuRegions.ContentCurrentDirectory:
                            // A null current tree item falls back to the view style with value 0.
                            fd_Parent.cDrawer_Content.DrawButtonsOnScreen((classDraw_Content.enuViewStyle)((fd_Parent.cTICurrent == null) ? 0 : (int)fd_Parent.cTICurrent.eViewStyle));
                            break;
                        case FileDialog_GUI.enuRegions.DirTree:
                            fd_Parent.cDrawer_DirTree.DrawButtonsOnScreen();
                            break;
                    }
                }
            }
            catch (Exception) { }

            //set to no longer setting the visible rectangle
            bolSettingVisible = false;
        }
        /// <summary>
        /// Getter/Setter for the size of the bitmap.  Values returned by this are either the ones that were set or it is equal to the 'size of the bitmap' parameter of the underlying bitmap.
        /// </summary>
        public Size szBmp
        {
            get
            {
                // Content and DirTree report the size stored by the setter; other regions report
                // the bitmap's own size, so they need bmp set before this is read.
                switch (Region)
                {
                    case FileDialog_GUI.enuRegions.ContentCurrentDirectory:
                    case FileDialog_GUI.enuRegions.DirTree:
                        return _szBmp;
                    default:
                        return bmp.Size;
                }
            }
            set
            {
                // Every assignment recalculates the visible rectangle, even when the size is
                // unchanged.
                _szBmp = value;
                recVisible_Set();
            }
        }
        /// <summary>
        /// Getter/Setter for the bitmap of the region.
        /// </summary>
        public Bitmap bmp
        {
            get
            {
                return _bmp;
            }
            set
            {
                _bmp = value;
            }
        }
        /// <summary>
        /// Getter/Setter for a bool values determining if the region blends in a background of the same name as the region into its background before rendering.  The purpose is the give the user a clear picture of what the region is and it keeps it from appearing 'blank'
        /// </summary>
        public bool BlendBackground
        {
            get { return bolBlendBackground; }
            set
            {
                if (bolBlendBackground != value)
                {
                    //Save new value
                    bolBlendBackground = value;
                    //Announce that this region needs to be redrawn (see above to why it may not be immediate at that)
                    IsRefreshed = false;
                }
            }
        }//(bolBlendBackground)

        /// <summary>
        /// Getter/Setter for the position/size of the subrectangle of the underlying bitmap.
        /// </summary>
        public Rectangle recVisible
        {
            get { return _recVisible; }
            set
            {
                _recVisible = value;
            }
        }//(recVisible)
        /// <summary>
        /// Getter for the region's type as in the enum enuRegions. It is used to determined how the GUI is drawn and/or how trigger events are handled.
        /// </summary>
        public FileDialog_GUI.enuRegions Region
        {
            // Set only by the constructor.
            get { return eRegion; }
        }


        //vertical scroll bar
        /// <summary>
        /// Getter/Setter for If the vertical scroll bar is visible. This is desirable for Content and DirTree regions
        /// </summary>
        public bool ScrollBarV_Shown
        {
            get
            {
                return bolScrollBarV_Shown;
            }
            set
            {
                bolScrollBarV_Shown = value;
            }
        }
        //horizontal scroll bar
        /// <summary>
        /// Getter/Setter for If the horizontal scroll bar is visible. This isn't  used very much in this app.
        /// </summary>
        public bool ScrollBarH_Shown
        {
            get
            {
                return bolScrollBarH_Shown;
            }
            set
            {
                bolScrollBarH_Shown = value;
            }
        }
        /// <summary>
        /// Getter for the image of the vertical scroll bar.  If it is null then it has not been initial or it is not visible (regardless of value in 'ScrollBarV_Shown')
        /// </summary>
        public Bitmap ScrollBar_V_Image
        {
            get
            {
                try
                {
                    // Null means the bar has no image yet, whatever ScrollBarV_Shown says.
                    if (cScrollBarV != null)
                        if (cScrollBarV.bmp != null) return cScrollBarV.bmp;
                    return null;
                }
                catch (Exception) { return null; }
            }
        }
        /// <summary>
        /// Getter for the image of the horizontal scroll bar.  If it is null then it has not been initial or it is not visible (regardless of value in 'ScrollBarH_Shown')
        /// </summary>
        public Bitmap ScrollBar_H_Image
        {
            get
            {
                try
                {
                    if (cScrollBarH != null)
                        if (cScrollBarH.bmp != null) return cScrollBarH.bmp;
                    return null;
                }
                catch (Exception) { return null; }
            }
        }
        /// <summary>
        /// Getter/Setter for the width of the scroll bars
        /// </summary>
        public int ScrollBarWidth
        {
            get { return intScrollBarWidth; }
            set
            {
                intScrollBarWidth = value;
            }
        }

        //Getter determines if the bitmap of the region is taller than the region
        /// <summary>
        /// Getter if the vertical scroll bar should be visible based on above bool 'ScrollBarV_Shown'  visible and size of the underlying bitmap. Is changed this announces that 'recVisible' needs to be refreshed.
        /// </summary>
        public bool ScrollBar_V
        {
            get
            {
                //If scroll bar is off then simply return false! Well duhh!
                if (!bolScrollBarV_Shown) return false;
                else
                {
                    //Initiallize if nothing exist otherwise it errors out!
                    if (bmp == null)
                        _bmp = new Bitmap(rec.Width, rec.Height);
                    //Based on size of bitmap
                    bool bolWillBeVisible = szBmp.Height > rec.Height - ((ScrollBarH_Shown && (szBmp.Width > rec.Width))
                        ? ScrollBarWidth : 0);
                    // Only when visibility flips does the view jump back to the top and the scroll
                    // value reset to 0.
                    if (bolScrollBar_V != bolWillBeVisible)
                    {
                        //Set visible region to the top (y = 0) and size of the actual region
                        recVisible = new Rectangle(recVisible.Left, 0, rec.Width, rec.Height);
                        cScrollBarV.Value = 0;
                    }
                    //Save value
                    bolScrollBar_V = bolWillBeVisible;
                    return bolScrollBar_V;
                }
            }//(ScrollBar_V)
        }//(ScrollBar_V)

        /// <summary>
        /// step for the small scroll bar step (two arrows)
        /// </summary>
        /// <param name="dblStep"></param>
        public void Scroll_V(Double dblStep)
        {
            // The result is clamped to the bar's Min..Max, so with Max 1 a value of 0.95 plus 0.1
            // becomes 1.
            var dblTempValue = cScrollBarV.Value + dblStep;
            if (dblTempValue < cScrollBarV.Min)
                dblTempValue = cScrollBarV.Min;
            if (dblTempValue > cScrollBarV.Max)
                dblTempValue = cScrollBarV.Max;
            cScrollBarV.Value = dblTempValue;
        }//(Scroll)
        //Getter determines if the bitmap of the region is wider than the region
        /// <summary>
        /// Getter if the horizontal scroll bar should be visible based on above bool 'ScrollBarH_Shown'  visible and size of the underlying bitmap. Is changed this announces that 'recVisible' needs to be refreshed. Horizontal bitmap is not used very much
        /// </summary>
        public bool ScrollBar_H
        {
            get
            {
                //If scroll bar is off then simply return false! Well duhh!
                if (!bolScrollBarH_Shown) return false;
                else
                {
                    //Initiallize if nothing exist otherwise it errors out!
                    if (bmp == null)
                    {
                        _bmp = new Bitmap(rec.Width, rec.Height);
                    }
                    //Based on size of bitmap
                    bool bolWillBeVisible = szBmp.Width > rec.Width - ((ScrollBarV_Shown && (szBmp.Height > rec.Height)) ?
                        ScrollBarWidth : 0);
                    if (bolScrollBar_H != bolWillBeVisible)
                    {
                        //Set visible region to the top (y = 0) and size of the actual region
                        recVisible = new Rectangle(recVisible.Left, 0, rec.Width, rec.Height);
                        cScrollBarV.Value = 0;
                    }
                    //Save value
                    bolScrollBar_H = bolWillBeVisible;
                    return bolScrollBar_H;
                }
            }//(ScrollBar_H)
        }//(ScrollBar_H)
        /// <summary>
        /// step for the small scroll bar step (two arrows)
        /// </summary>
        /// <param name="dblStep"></param>
        public void Scroll_H(Double dblStep)
        {
            // Same clamping as Scroll_V, on the horizontal bar.
            var dblTempValue = cScrollBarH.Value + dblStep;
            if (dblTempValue < cScrollBarH.Min)
                dblTempValue = cScrollBarH.Min;
            if (dblTempValue > cScrollBarH.Max)
                dblTempValue = cScrollBarH.Max;
            cScrollBarH.Value = dblTempValue;
        }//(Scroll)



    }
}
