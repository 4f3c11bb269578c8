/*
 * Provides a framed group that edits a Size through two numericUpDown boxes labelled Width and
 * Height. The labels and boxes are created in the same container and added to this group's element
 * list, so GroupBox.Draw paints them into the group's image. A change in either box is passed on
 * to one ValueChanged delegate with the group as sender. Every size or location change runs
 * placeObjects, which lays out the two rows from intGap, stretches the boxes to the group's right
 * edge, rebuilds the draw order and resets the container.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxnoBex
{
    public class getSize : GroupBox
    {
        //***********************************************************************************************
        //Variables
        private Label lblWidth = null;
        private Label lblHeight = null;

        private numericUpDown nudWidth = null;
        private numericUpDown nudHeight = null;

        /// <summary>
        /// Holds a single delegate; assigning through ValueChanged replaces any earlier handler.
        /// </summary>
        EventHandler _ValueChanged = null;

        //***********************************************************************************************
        //Constructors
        public getSize(ref SPContainer SPContainer) : base(ref SPContainer)
        {

            this.SPContainer = SPContainer;
            cEle.obj = this;
            this.cEle.eSP_ObjectType = this.eSP_ObjectType = enuSweepPrune_ObjectType.getSize;
            this.cEle.Name = "getSize";

            this.Backcolor_Change = new EventHandler(this.GrbBackcolorChanged);
            this.Forecolor_Change = new EventHandler(this.GrbForecolorChanged);

            this.lblWidth = new Label(ref SPContainer);
            this.lblWidth.cEle.Name = "lblWidth";
            this.lblHeight = new Label(ref SPContainer);
            this.lblHeight.cEle.Name = "lblHeight";
            this.lblWidth.AutoSize = this.lblHeight.AutoSize = true;
            this.lblWidth.Text = "Width";
            this.lblHeight.Text = "Height";

            this.nudWidth = new numericUpDown(ref SPContainer);
            // Both boxes start at a minimum of 1 and a value of 10, so a new group reports 10×10.
            this.nudWidth.Min = 1;
            this.nudWidth.cEle.Name = "nudWidth";
            this.nudHeight = new numericUpDown(ref SPContainer);
            this.nudHeight.Min = 1;
            this.nudHeight.cEle.Name = "nudHeight";
            this.nudWidth.Value = this.nudHeight.Value = 10;
            // Both boxes use the same handler, and it passes the group as sender, so the outside
            // listener cannot tell from the sender which box changed.
            this.nudWidth.ValueChanged += new EventHandler(this.grbValueChanged);
            this.nudHeight.ValueChanged += new EventHandler(this.grbValueChanged);

            // Registering the child elements lets GroupBox.Draw composite their images into this
            // group.
            this.cEle.lstEle.Add(ref this.nudHeight.cEle);
            this.cEle.lstEle.Add(ref this.nudWidth.cEle);
            this.cEle.lstEle.Add(ref this.lblHeight.cEle);
            this.cEle.lstEle.Add(ref this.lblWidth.cEle);

            // Height comes from the laid-out rows, with a bottom margin equal to lblWidth's top
            // offset. With intGap 4, lblWidth sits at y=16, so if nudHeight ends at 56 the height
            // becomes 72.
            this.placeObjects();
            this.Height = this.nudHeight.Bottom + lblWidth.Top;
            // Attached after Height is set, so that assignment does not go through GrbSizeChanged.
            this.Sizechanged = new EventHandler(this.GrbSizeChanged);
            this.LocationChanged = new EventHandler(this.GrbLocationChanged);

        }

        //***********************************************************************************************
        //Properties
        public Size Value
        {
            get
            {
                // The boxes are null only before the constructor creates them; in that case an
                // empty Size is returned.
                if (this.nudHeight != null && this.nudWidth != null)
                    return new Size(this.nudWidth.Value, this.nudHeight.Value);
                else
                    return new Size();
            }
            // Writes only when a dimension differs. Width is written before height, then this
            // group and its parent are flagged for redraw.
            set
            {
                if (this.nudHeight != null && this.nudWidth != null)
                {
                    if (this.nudWidth.Value != value.Width || this.nudHeight.Value != value.Height)
                    {
                        this.nudWidth.Value = value.Width;
                        this.nudHeight.Value = value.Height;
                        this.cEle.NeedsToBeRedrawn = true;
                        if (cEle.Parent != null)
                            this.cEle.Parent.NeedsToBeRedrawn = true;
                    }
                }
            }
        }
        public Size Min
        {
            get
            {
                if (this.nudHeight != null && this.nudWidth != null)
                    return new Size(this.nudWidth.Min, this.nudHeight.Min);
                else
                    return new Size();
            }
            // Passes the limits straight to the boxes, so both boxes must already exist.
            set
            {
                this.nudWidth.Min = value.Width;
                this.nudHeight.Min = value.Height;
            }
        }
        public Size Max
        {
            get
            {
                if (this.nudHeight != null && this.nudWidth != null)
                    return new Size(this.nudWidth.Max, this.nudHeight.Max);
                else
                    return new Size();
            }
            set
            {
                this.nudWidth.Max = value.Width;
                this.nudHeight.Max = value.Height;
            }
        }

        /// <summary>
        /// Each single-axis limit mirrors Min or Max for one box; the getters return 0 when that
        /// box is missing.
        /// </summary>
        public int Width_Min
        {
            get
            {
                if (this.nudWidth != null)
                    return this.nudWidth.Min;
                else
                    return 0;
            }
            set
            {
                this.nudWidth.Min = value;
            }
        }
        public int Width_Max
        {
            get
            {
                if (this.nudWidth != null)
                    return this.nudWidth.Max;
                else
                    return 0;
            }
            set
            {
                this.nudWidth.Max = value;
            }
        }
        public int Height_Min
        {
            get
            {
                if (this.nudHeight != null)
                    return this.nudHeight.Min;
                else
                    return 0;
            }
            set
            {
                this.nudHeight.Min = value;
            }
        }
        public int Height_Max
        {
            get
            {
                if (this.nudHeight != null)
                    return this.nudHeight.Max;
                else
                    return 0;
            }
            set
            {
                this.nudHeight.Max = value;
            }
        }
        public EventHandler ValueChanged
        {
            get { return _ValueChanged; }
            set { _ValueChanged = value; }
        }

        //***********************************************************************************************
        //Event Handlers
        void grbValueChanged(object sender, EventArgs e)
        {
            // Re-raised with the group as sender and the box's own event args.
            if (ValueChanged != null)
                ValueChanged(this, e);
        }
        void GrbSizeChanged(object sender, EventArgs e)
        {
            this.placeObjects();
            this.cEle.NeedsToBeRedrawn = true;
        }
        void GrbLocationChanged(object sender, EventArgs e)
        {
            this.placeObjects();
            this.cEle.NeedsToBeRedrawn = true;
        }
        /// <summary>
        /// Colour changes are pushed to all four children so they match the group.
        /// </summary>
        void GrbForecolorChanged(object sender, EventArgs e)
        {
            this.lblWidth.ForeColor = this.lblHeight.ForeColor = this.nudWidth.ForeColor = this.nudHeight.ForeColor = this.ForeColor;
        }
        void GrbBackcolorChanged(object sender, EventArgs e)
        {
            this.lblWidth.BackColor = this.lblHeight.BackColor = this.nudWidth.BackColor = this.nudHeight.BackColor = this.BackColor;
        }

        //***********************************************************************************************
        //Includes Height, Width, Size, and NudWidth_Max()
        public override int Width
        {
            get
            {
                return this.cEle.rec.Width;
            }
            // Each size setter keeps the location, lays out the children and raises Sizechanged,
            // which runs placeObjects again through GrbSizeChanged. It then flags a redraw and
            // resets the container.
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
        /// <summary>
        /// Returns the larger of two pixel sizes: nudWidth's place count times its character width,
        /// and nudHeight's place count times its character height. With 4 places and a 7×12
        /// character this compares 28 with 48 and returns 48.
        /// </summary>
        public int NudWidth_Max()
        {
            int intA = this.nudWidth.intNumPlaces * this.nudWidth.szChar.Width;
            int intB = this.nudHeight.intNumPlaces * this.nudHeight.szChar.Height;

            return intA > intB ? intA : intB;
        }




        //***********************************************************************************************
        //Subroutines
        public void placeObjects()
        {
            #region place objects
            // The rows start at (2·intGap, 4·intGap), which is (8,16) by default. Each box sits to
            // the right of its label, and the height row sits directly under the width row.
            this.lblWidth.Location = new Point(2 * intGap, 4 * intGap);
            this.nudWidth.Location = new Point(lblWidth.Right, lblWidth.Top);

            this.lblHeight.Location = new Point(lblWidth.Left, lblWidth.Bottom);
            this.nudHeight.Location = new Point(lblHeight.Right, lblHeight.Top);

            // Each box stretches to 2·intGap short of the right edge, so its width shrinks by
            // however far its label pushes it right. With Width 120 and a box at x=40 the box is
            // 72 wide.
            this.nudWidth.Size = new Size(this.Width - this.nudWidth.Left - 2 * intGap, lblWidth.Height);
            this.nudHeight.Size = new Size(this.Width - this.nudHeight.Left - 2 * intGap, lblHeight.Height);

            // The group and all its children are flagged so the next Draw repaints them; then the
            // draw order is rebuilt and the container reset.
            this.lblWidth.cEle.NeedsToBeRedrawn = this.lblHeight.cEle.NeedsToBeRedrawn = this.nudWidth.cEle.NeedsToBeRedrawn = this.nudHeight.cEle.NeedsToBeRedrawn = this.cEle.NeedsToBeRedrawn = true;
            this.cEle.DrawSequence_Set();
            this.SPContainer.Reset();
            #endregion
        }




    }
}
