/*
 * Implements a drop-down selector built from a Button and a ListBox that share one SPContainer. A
 * click on the button toggles the Expanded property. Expanding opens the list on whichever side of
 * the button has more visible room, and placeObjects then positions it. Picking an in-range item
 * copies its text onto the button, passes the change to the SelectedIndexChanged delegate and
 * collapses the list; moving the pointer off the list also collapses it. The button's two face
 * bitmaps are drawn lazily at the control's current size and colours, and are rebuilt whenever
 * size or colour changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxnoBex
{
    public class ComboBox : Button
    {
        //***********************************************************************************************
        //Variables
        ListBox lbx = null;

        /// <summary>
        /// Cached button face with a BackColor fill and a ForeColor chevron; null means the
        /// DropDownImage getter redraws it on its next read.
        /// </summary>
        Bitmap _bmpDropDownImage = null;
        /// <summary>
        /// Cached highlighted face with the colours swapped; it is nulled and rebuilt in the same
        /// way as the plain face.
        /// </summary>
        Bitmap _bmpDropDownImage_Highlight = null;

        /// <summary>
        /// Set by Expand and read by placeObjects to decide whether the list hangs above or below
        /// the button; Collapse resets it to false.
        /// </summary>
        bool bolDrawLbxAboveBtn = false;

        //control the expansion of the drop-down list box
        bool bolExpanded = false;
        /// <summary>
        /// Holds a single delegate; assigning through SelectedIndexChanged replaces it rather than
        /// adding to it.
        /// </summary>
        EventHandler event_SelectedIndexChanged = null;

        //***********************************************************************************************
        //Constructors
        public ComboBox(ref SPContainer SPContainer) : base( ref SPContainer)
        {
            this.SPContainer = SPContainer;
            this.cEle.obj = this;
            this.cEle.eSP_ObjectType = this.eSP_ObjectType = enuSweepPrune_ObjectType.ComboBox;
            this.cEle.Name = "ComboBox";
            
            this.Backcolor_Change = new EventHandler(this.pnlBackcolorChanged);
            this.Forecolor_Change = new EventHandler(this.pnlForecolorChanged);

            // The faces are sized from Width and Height as they are at this point; a later size
            // setter reaches pnlSizeChanged, which rebuilds them at the new size.
            this.bmpDull = DropDownImage;
            this.bmpHighlight = DropDownImage_Highlight;
            this.MouseClick = new MouseEventHandler(this.btn_MouseClick);
            this.TextAlignment = ContentAlignment.TopLeft;

            // The list is not added to this control's element list; it lives in the same
            // container, and Expand and placeObjects position it relative to the button.
            this.lbx = new ListBox(ref SPContainer);
            this.lbx.DrawBorder = true;
            this.lbx.SelectedIndexChanged = new EventHandler(this.lbxSelectedIndexChanged);
            this.lbx.MouseLeave = new MouseEventHandler(this.lbxMouseLeave);
            
            // The list starts hidden. The size and location handlers are attached only after the
            // list exists, because both of them call placeObjects, which uses lbx.
            this.Collapse();
            this.Sizechanged = new EventHandler(this.pnlSizeChanged);
            this.LocationChanged = new EventHandler(this.pnlLocationChanged);
        }

        //***********************************************************************************************
        //Properties
        public ItemsHandler Items { get { return lbx.Items; } }

        /// <summary>
        /// Built on first read: a Width×Height bitmap is filled with BackColor, then a 2-pixel
        /// ForeColor chevron is drawn with its point 12 pixels from the right edge at half height
        /// and arms reaching 6 pixels up-left and up-right. For a 100×20 control the point is
        /// (88,10) and the arms start at (82,4) and (94,4). A bitmap assigned through the setter
        /// lasts only until drawBackgroundImages clears the cache.
        /// </summary>
        public Bitmap DropDownImage
        {
            get
            {
                if (_bmpDropDownImage == null)
                {
                    _bmpDropDownImage = new Bitmap(Width, Height);
                    using (Graphics g = Graphics.FromImage(_bmpDropDownImage))
                    {
                        g.FillRectangle(new SolidBrush(BackColor), new RectangleF(0,
                            0, _bmpDropDownImage.Width, _bmpDropDownImage.Height));

                        Point center = new Point(_bmpDropDownImage.Width - 12, _bmpDropDownImage.Height / 2);
                        int offset = 6;


                        Pen pen = new Pen(ForeColor, 2);
                        g.DrawLine(pen,
                            new Point(center.X - offset, center.Y - offset), center);

                        g.DrawLine(pen,
                            new Point(center.X + offset, center.Y - offset), center);

                    }
                }
                return _bmpDropDownImage;
            }
            set { _bmpDropDownImage = value; }
        }
        /// <summary>
        /// Same shape as DropDownImage with the colours swapped: a ForeColor fill and a BackColor
        /// chevron.
        /// </summary>
        public Bitmap DropDownImage_Highlight
        {
            get
            {
                if (_bmpDropDownImage_Highlight == null)
                {
                    _bmpDropDownImage_Highlight = new Bitmap(Width, Height);
                    using (Graphics g = Graphics.FromImage(_bmpDropDownImage_Highlight))
                    {
                        g.FillRectangle(new SolidBrush(ForeColor), new RectangleF(0,
                            0, _bmpDropDownImage_Highlight.Width, _bmpDropDownImage_Highlight.Height));

                        Point center = new Point(_bmpDropDownImage_Highlight.Width - 12, _bmpDropDownImage_Highlight.Height / 2);
                        int offset = 6;


                        Pen pen = new Pen(BackColor, 2);
                        g.DrawLine(pen,
                            new Point(center.X - offset, center.Y - offset), center);

                        g.DrawLine(pen,
                            new Point(center.X + offset, center.Y - offset), center);
                    }
                }
                return _bmpDropDownImage_Highlight;

            }
            set { _bmpDropDownImage_Highlight = value; }
        }

        /// <summary>
        /// Stored only in the list; this control keeps no index of its own.
        /// </summary>
        public int SelectedIndex
        {
            get { return lbx.SelectedIndex; }
            set { lbx.SelectedIndex = value; }
        }
        public string SelectedItem
        {
            get { return lbx.SelectedItem; }
        }
        public bool DrawLbxAboveBtn { get { return bolDrawLbxAboveBtn; } set { bolDrawLbxAboveBtn = value; } }
        /// <summary>
        /// Expand or Collapse must run before placeObjects, because they set DrawLbxAboveBtn, which
        /// placeObjects reads to put the list above or below the button.
        /// </summary>
        bool Expanded
        {
            get { return bolExpanded; }
            set
            {
                if (value)
                    Expand();
                else
                    Collapse();

                bolExpanded = value;
                this.placeObjects();
            }
        }
        public EventHandler SelectedIndexChanged
        {
            get { return event_SelectedIndexChanged; }
            set { event_SelectedIndexChanged = value; }
        }

        //***********************************************************************************************
        //Event Handlers
        void btn_MouseClick(object sender, EventArgs e)
        {
            this.Expanded = !this.Expanded;
        }
        /// <summary>
        /// Only an index in 0..Count-1 counts as a pick. For -1 or a stale index nothing changes,
        /// no event is raised and the list stays open. A null item gives an empty button text. The
        /// outside handler runs before the list collapses and receives this control as sender.
        /// </summary>
        void lbxSelectedIndexChanged(object sender, EventArgs e)
        {
            if (lbx.SelectedIndex >= 0 && lbx.SelectedIndex < lbx.Items.Count)
            {
                classItem itm = lbx.Items.Get(lbx.SelectedIndex);
                this.Text = itm != null ? itm.Text : "";

                if (this.event_SelectedIndexChanged != null)
                    event_SelectedIndexChanged(this, e);
                Expanded = false;
            }
        }
        /// <summary>
        /// Moving the pointer off the list closes it without making a selection.
        /// </summary>
        void lbxMouseLeave(object sender, EventArgs e)
        {
            this.Expanded = false;
        }
        /// <summary>
        /// The face bitmaps are sized to the control, so they are rebuilt before the list is
        /// repositioned.
        /// </summary>
        void pnlSizeChanged(object sender, EventArgs e)
        {
            this.drawBackgroundImages();

            this.placeObjects();
            this.cEle.NeedsToBeRedrawn = true;
        }
        void pnlLocationChanged(object sender, EventArgs e)
        {
            this.placeObjects();
            this.cEle.NeedsToBeRedrawn = true;
        }
        /// <summary>
        /// Colour changes are passed to the list and also to the cached faces, which have the old
        /// colours baked in.
        /// </summary>
        void pnlForecolorChanged(object sender, EventArgs e)
        {
            this.lbx.ForeColor = this.ForeColor;
            this.drawBackgroundImages();
        }
        void pnlBackcolorChanged(object sender, EventArgs e)
        {
            this.lbx.BackColor = this.BackColor;
            this.drawBackgroundImages();
        }
        //***********************************************************************************************
        //Includes Height, Width, and Size
        public override int Width
        {
            get
            {
                return this.cEle.rec.Width;
            }
            // Each size setter keeps the location, repositions the list and raises Sizechanged,
            // which rebuilds the faces and calls placeObjects a second time. It then flags a
            // redraw and resets the container.
            set
            {
                this.cEle.rec = new Rectangle(this.cEle.rec.Location, new Size(value, this.cEle.rec.Height));
                this.placeObjects();

                if (this.Sizechanged != null)
                    this.Sizechanged(this, new EventArgs());
                this.cEle.NeedsToBeRedrawn = true;
                this.cEle.SPContainer.Reset();
            }
        }
        public override int Height
        {
            get { return this.cEle.rec.Height; }
            set
            {
                this.cEle.rec = new Rectangle(this.cEle.rec.Location, new Size(this.cEle.rec.Width, value));
                this.placeObjects();

                if (this.Sizechanged != null)
                    this.Sizechanged(this, new EventArgs());
                this.cEle.NeedsToBeRedrawn = true;
                this.cEle.SPContainer.Reset();
            }
        }
        public override Size Size
        {
            get { return this.cEle.rec.Size; }
            set
            {
                this.cEle.rec = new Rectangle(this.cEle.rec.Location, value);
                this.placeObjects();

                if (this.Sizechanged != null)
                    this.Sizechanged(this, new EventArgs());
                this.cEle.NeedsToBeRedrawn = true;
                this.cEle.SPContainer.Reset();
            }
        }

        //***********************************************************************************************
        //Private Subroutines

        void drawBackgroundImages()
        {
            // Clearing both caches forces the getters to redraw at the current size and colours;
            // any image set earlier through a setter is lost here.
            _bmpDropDownImage = null;
            _bmpDropDownImage_Highlight = null;

            bmpDull = DropDownImage;
            bmpHighlight = DropDownImage_Highlight;

        }
        /// <summary>
        /// Space above the button is recDraw.Top; space below is the visible height minus
        /// recDraw.Bottom. The list asks for Count × ItemHeight, capped at 200, and opens on the
        /// roomier side, shrunk to fit that side; a tie opens below. Example: Top 300, Bottom 320
        /// and visible height 400 give 300 above and 80 below; 12 items of height 20 ask for 240,
        /// capped to 200, so the list opens above at height 200.
        /// </summary>
        void Expand()
        {
            // Remembers whether a build was already open, so this call completes only a build it
            // started itself; Collapse and placeObjects follow the same pattern.
            bool bolPrintDebug = this.SPContainer.BuildingInProgress;
            this.SPContainer.Building_Start();

            int top = this.recDraw.Top;
            int bottom = this.SPContainer.recVisible.Height - this.recDraw.Bottom;

            int height = lbx.Items.Count * lbx.ItemHeight;
            
            int heightMax = 200;
            if (height > heightMax)
                height = heightMax;

            if (top > bottom)
            {
                if (top < height)
                    height = top;

                // This Location uses the list's previous height; the Expanded setter calls
                // placeObjects right afterwards, which sets Top from the new height.
                this.lbx.Location = new Point(this.recDraw.Left, this.recDraw.Bottom - this.lbx.Height);
                this.lbx.Height = height;
                this.DrawLbxAboveBtn = true;
            }
            else
            {
                if (bottom < height)
                    height = bottom;

                this.lbx.Location = new Point(this.Left, this.Bottom);
                this.lbx.Height = height;
                this.DrawLbxAboveBtn = false;
            }
            this.lbx.BringToFront();
            this.lbx.Show();

            if (!bolPrintDebug) this.SPContainer.Building_Complete();

        }
        void Collapse()
        {
            bool bolPrintDebug = this.SPContainer.BuildingInProgress;
            this.SPContainer.Building_Start();
            this.lbx.Visible = false;
            
            if(!bolPrintDebug) this.SPContainer.Building_Complete();
            // Reset after the build completes, so the next placeObjects puts the list below the
            // button.
            this.DrawLbxAboveBtn = false;
        }

        /// <summary>
        /// Keeps the list as wide as the button and aligned with its left edge. When the list is
        /// above, its bottom meets recDraw.Top; when below, its top meets the button's Bottom.
        /// </summary>
        void placeObjects()
        {
            bool bolPrintDebug = this.SPContainer.BuildingInProgress;
            this.SPContainer.Building_Start();
            this.lbx.Width = this.Width;
            this.lbx.Left = this.Left;
            this.lbx.Top = DrawLbxAboveBtn ? this.recDraw.Top - this.lbx.Height : this.Bottom;
            if (!bolPrintDebug) this.SPContainer.Building_Complete();
        }
    }
}
