/*
 * Provides a framed group that edits a Point through two numericUpDown boxes labelled X and Y. The
 * children share the container and are added to the group's element list, so GroupBox.Draw
 * composites them. A change in either box is passed on to one ValueChanged delegate with the group
 * as sender. Size and location changes rerun placeObjects, which lays out the rows from intGap,
 * gives both boxes one shared size and rebuilds the draw order.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxnoBex
{
    public class getPoint : GroupBox
    {
        //***********************************************************************************************
        //Variables
        private Label lblX = null;
        private Label lblY = null;

        /// <summary>
        /// Public, so callers can reach the boxes directly; the X and Y properties read them
        /// without a null check.
        /// </summary>
        public numericUpDown nudX = null;
        public numericUpDown nudY = null;

        /// <summary>
        /// Holds a single delegate; assigning through ValueChanged replaces any earlier handler.
        /// </summary>
        EventHandler _ValueChanged = null;

        //***********************************************************************************************
        //Constructors
        public getPoint(ref SPContainer SPContainer) : base(ref SPContainer)
        {
            this.SPContainer = SPContainer;
            cEle.obj = this;
            this.cEle.eSP_ObjectType = this.eSP_ObjectType = enuSweepPrune_ObjectType.getPoint;
            this.cEle.Name = "getPoint";

            this.Backcolor_Change = new EventHandler(this.GrbBackcolorChanged);
            this.Forecolor_Change = new EventHandler(this.GrbForecolorChanged);

            this.lblX = new Label(ref SPContainer);
            this.lblX.cEle.Name = "lblX";
            this.lblY = new Label(ref SPContainer);
            this.lblY.cEle.Name = "lblY";
            this.lblX.AutoSize = this.lblY.AutoSize = true;
            this.lblX.Text = "X";
            this.lblY.Text = "Y";

            this.nudX = new numericUpDown(ref SPContainer);
            this.nudX.cEle.Name = "nudX";
            this.nudY = new numericUpDown(ref SPContainer);
            this.nudY.cEle.Name = "nudY";
            // Both boxes start at 10; no minimum is set here, so each box keeps its own default
            // lower limit.
            this.nudX.Value = this.nudY.Value = 10;
            this.nudX.ValueChanged += new EventHandler(this.grbValueChanged);
            this.nudY.ValueChanged += new EventHandler(this.grbValueChanged);

            // Registering the children lets GroupBox.Draw paint them into this group.
            this.cEle.lstEle.Add(ref this.nudY.cEle);
            this.cEle.lstEle.Add(ref this.nudX.cEle);
            this.cEle.lstEle.Add(ref this.lblY.cEle);
            this.cEle.lstEle.Add(ref this.lblX.cEle);

            this.placeObjects();
            // The bottom margin equals lblX's top offset of 4·intGap.
            this.Height = this.nudY.Bottom + lblX.Top;
            // Attached after Height is set, so that assignment does not go through GrbSizeChanged.
            this.Sizechanged = new EventHandler(this.GrbSizeChanged);
            this.LocationChanged = new EventHandler(this.GrbLocationChanged);

        }

        //***********************************************************************************************
        //Properties
        public Point Value
        {
            get
            {
                if (this.nudX != null && this.nudY != null)
                    return new Point(this.nudX.Value, this.nudY.Value);
                else
                    return new Point(0, 0);
            }
            // Writes both coordinates every time, even when they are unchanged, then flags the
            // parent and this group for redraw.
            set
            {
                this.nudX.Value = value.X;
                this.nudY.Value = value.Y;
                if (this.cEle.Parent != null)
                    this.cEle.Parent.NeedsToBeRedrawn = true;
                this.cEle.NeedsToBeRedrawn = true;
            }
        }
        /// <summary>
        /// Min and Max pass straight through to the boxes; their getters fall back to (0,0) when a
        /// box is missing.
        /// </summary>
        public Point Min
        {
            get
            {
                if (this.nudX != null && this.nudY != null)
                    return new Point(this.nudX.Min, this.nudY.Min);
                else
                    return new Point(0, 0);
            }
            set
            {
                this.nudX.Min = value.X;
                this.nudY.Min = value.Y;
            }
        }
        public Point Max
        {
            get
            {
                if (this.nudX != null && this.nudY != null)
                    return new Point(this.nudX.Max, this.nudY.Max);
                else
                    return new Point(0, 0);
            }
            set
            {
                this.nudX.Max = value.X;
                this.nudY.Max = value.Y;
            }
        }

        public int X_Min
        {
            get
            {
                if (this.nudX != null)
                    return this.nudX.Min;
                else
                    return 0;
            }
            set
            {
                this.nudX.Min = value;
            }
        }
        public int X_Max
        {
            get
            {
                // With no box the fallback is X_Min + 1; X_Min also falls back to 0 in that case,
                // so this returns 1.
                if (this.nudX != null)
                    return this.nudX.Max;
                else
                    return X_Min + 1;
            }
            set
            {
                this.nudX.Max = value;
            }
        }
        public int Y_Min
        {
            get
            {
                if (this.nudY != null)
                    return this.nudY.Min;
                else
                    return 0;
            }
            set
            {
                this.nudY.Min = value;
            }
        }
        public int Y_Max
        {
            get
            {
                // With no box, Y_Min falls back to 0, so this returns 1.
                if (this.nudY != null)
                    return this.nudY.Max;
                else
                    return Y_Min + 1;
            }
            set
            {
                this.nudY.Max = value;
            }
        }
        /// <summary>
        /// X and Y read and write one box's value directly and need that box to exist.
        /// </summary>
        public int X
        {
            get { return nudX.Value; }
            set { nudX.Value = value; }
        }
        public int Y
        {
            get { return nudY.Value; }
            set { nudY.Value = value; }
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
            this.lblX.ForeColor = this.lblY.ForeColor = this.nudX.ForeColor = this.nudY.ForeColor = this.ForeColor;
        }
        void GrbBackcolorChanged(object sender, EventArgs e)
        {
            this.lblX.BackColor = this.lblY.BackColor = this.nudX.BackColor = this.nudY.BackColor = this.BackColor;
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
        /// Returns the larger of nudX's place count times its character width and nudY's place
        /// count times its character height. With 3 places and an 8×14 character this compares 24
        /// with 42 and returns 42.
        /// </summary>
        public int NudWidth_Max()
        {
            int intA = this.nudX.intNumPlaces * this.nudX.szChar.Width;
            int intB = this.nudY.intNumPlaces * this.nudY.szChar.Height;

            return intA > intB ? intA : intB;
        }

        //***********************************************************************************************
        //Subroutines
        public void placeObjects()
        {
            #region place objects
            // The rows start at (2·intGap, 4·intGap). Each box sits to the right of its label, and
            // the Y row sits directly under the X row.
            this.lblX.Location = new Point(2 * this.intGap, 4 * this.intGap);
            this.nudX.Location = new Point(this.lblX.Right, this.lblX.Top);

            this.lblY.Location = new Point(this.lblX.Left, this.lblX.Bottom);
            this.nudY.Location = new Point(this.lblY.Right, this.lblY.Top);

            // Both boxes get the size computed from nudX's left edge and lblX's height. With Width
            // 100 and nudX at x=20, both boxes are 72 wide.
            this.nudX.Size = this.nudY.Size = new Size(this.Width - this.nudX.Left - 2 * this.intGap, this.lblX.Height);

            // Rebuilds the draw order and resets the container; the children's redraw flags are
            // left as they are.
            this.cEle.DrawSequence_Set();
            this.SPContainer.Reset();
            #endregion
        }


    }
}
