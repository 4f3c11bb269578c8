/*
 * A Button variant that paints itself into a bitmap and stores the result as MyImage. The bitmap
 * holds its text on the left and a 10-pixel square near the right edge, crossed with an X when
 * Checked, with any child elements' images drawn on top. Changing Checked or Enabled only flags
 * cEle for redraw; Draw then repaints and clears that flag. A change to Checked also raises
 * CheckedChanged.
 */
using System;

using System.Drawing;
using System.Windows.Forms;

namespace IxnoBex
{
    public class CheckBox : Button
    {
        private EventHandler eventCheckedChanged = null;
        private bool bolChecked = false;
        private bool bolEnabled = true;

        /// <summary>
        /// Marks the element as a CheckBox on both cEle and this object and points cEle.obj back at
        /// the control; colors default to black on light gray.
        /// </summary>
        public CheckBox(ref SPContainer SPContainer) : base(ref SPContainer)
        {
            this.SPContainer = SPContainer;
            enuSweepPrune_ObjectType eSP_ObjectType = enuSweepPrune_ObjectType.CheckBox;
            cEle.eSP_ObjectType = eSP_ObjectType;
            this.eSP_ObjectType = eSP_ObjectType;
            cEle.obj = this;
            cEle.Name = "CheckBox";
            System.Windows.Forms.CheckBox chk = new System.Windows.Forms.CheckBox();
            BackColor = Color.LightGray;
            ForeColor = Color.Black;
        }

        public EventHandler CheckedChanged
        {
            get { return eventCheckedChanged; }
            set { eventCheckedChanged = value; }
        }

        public bool Checked
        {
            get
            {
                return bolChecked;
            }
            set
            {
                // Setting the same value does nothing; a real change flags the redraw and then
                // raises CheckedChanged, if set, with this control as sender.
                if (bolChecked != value)
                {
                    bolChecked = value;
                    cEle.NeedsToBeRedrawn = true;
                    if (eventCheckedChanged != null) { eventCheckedChanged(this, new EventArgs()); }
                }
            }
        }

        public bool Enabled
        {
            get
            {
                return bolEnabled;
            }

            set
            {
                if (bolEnabled != value)
                {
                    bolEnabled = value;
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }

        public override void Draw()
        {
            // Skips painting when nothing was flagged or the container is still being built,
            // leaving the previous MyImage in place.
            if (!cEle.NeedsToBeRedrawn || this.SPContainer.BuildingInProgress) { return; }

            Bitmap B = new Bitmap(recSP.Width, recSP.Height);
            using (Graphics G = Graphics.FromImage(B))
            {
                if (BackgroundImage != null) { G.DrawImage(BackgroundImage, new Point(0, 0)); }
                else { G.FillRectangle(sbrBackColor, new RectangleF(0, 0, B.Width, B.Height)); }

                // Draw the text
                Size txtSize = TextRenderer.MeasureText(Text, Font);
                // Text is placed one pixel in from the left and centred vertically: Height 20 with
                // a 16-pixel text height puts it at Y 2.
                G.DrawString(Text, Font, sbrForeColor, new Point(1, (Height - txtSize.Height) / 2));

                // Draw the check rectangle
                int rectSize = 10;
                Pen p = new Pen(ForeColor, 2);
                // The square sits one pixel in from the right edge and is centred vertically:
                // Width 100 and Height 20 place it at X 89, Y 5.
                Rectangle rec = new Rectangle(Width - rectSize - 1, (Height - rectSize) / 2, rectSize, rectSize);
                G.DrawRectangle(p, rec);
                if (Checked)
                {
                    // Draw a line through the rectangle
                    G.DrawLine(p, new Point(rec.Left + 1, rec.Top + 1), new Point(rec.Right - 1, rec.Bottom - 1));
                    G.DrawLine(p, new Point(rec.Right - 1, rec.Top + 1), new Point(rec.Left + 1, rec.Bottom - 1));
                }

                // Draw each child element that is valid
                for(int i=0; i < cEle.lstEle.Count; i++)
                {
                    classSweepAndPrune_Element SP = cEle.lstEle.lst[i];
                    Bitmap CHB = SP.MyImage;
                    if(CHB != null)
                    {
                        G.DrawImage(CHB, SP.rec);
                        // Each child image that is drawn clears that child's flag; children
                        // without an image are skipped and keep their flag.
                        SP.NeedsToBeRedrawn = false;
                    }
                }
            }
            // With BackTransSPContainer set, every pixel equal to BackColor becomes transparent
            // before the bitmap is stored.
            if (BackTransSPContainer) { B.MakeTransparent(BackColor); }
            cEle.NeedsToBeRedrawn = false;
            MyImage = B;
        }
    }
}
