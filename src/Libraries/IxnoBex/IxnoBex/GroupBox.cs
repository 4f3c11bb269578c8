/*
 * Provides the base for framed groups. It registers itself with its container, and its Draw
 * renders a caption, a rounded frame and the images of its child elements into one bitmap stored
 * as MyImage. The frame lies 2·intGap inside the bounds with corners of radius intGap, and leaves
 * a gap on the top edge for the caption when TextIsDrawn is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace IxnoBex
{
    public class GroupBox : SweepPrune_Object
    {
        //***********************************************************************************************
        //Variables
        public int intGap = 4;

        private bool bolFrameIsDrawn = true;
        private bool bolTextIsDrawn = true;

        //***********************************************************************************************
        //Constructors
        public GroupBox(ref SPContainer SPContainer) : base(ref  SPContainer)
        {
            this.SPContainer = SPContainer;
            GroupBox groupBox = this;
            // Registration happens here, so every derived group is in the container before its own
            // constructor body runs.
            SPContainer.Add(ref groupBox);
        }

        //***********************************************************************************************
        //Properties
        public virtual bool FrameIsDrawn
        {
            get { return bolFrameIsDrawn; } set { bolFrameIsDrawn = value; }
        }
        public bool TextIsDrawn
        {
            get { return bolTextIsDrawn; } set { bolTextIsDrawn = value; }
        }

        //***********************************************************************************************
        //Subroutines
        public void DrawFrame(ref Graphics g)
        {
            #region draw frame...
            Pen pen = new Pen(this.ForeColor_Dull, 2);

            Size szeText = TextRenderer.MeasureText(this.Text, this.Font);
            Rectangle recText = new Rectangle(new Point(2 * this.intGap, 0), szeText);

            Point point = new Point();

            // Corner centres in drawing order: top-right, bottom-right, bottom-left, top-left,
            // each 2·intGap in from the edges.
            List<Point> lstPoint = new List<Point>();
            lstPoint.Add(new Point(this.Width - 2 * this.intGap, 2 * this.intGap));
            lstPoint.Add(new Point(this.Width - 2 * this.intGap, this.Height - 2 * this.intGap));
            lstPoint.Add(new Point(2 * this.intGap, this.Height - 2 * this.intGap));
            lstPoint.Add(new Point(2 * this.intGap, 2 * this.intGap));
            // The frame starts on the top edge at y = intGap, just right of the caption when the
            // caption is drawn, so the line leaves room for it.
            Point p = this.TextIsDrawn ? new Point(2 * this.intGap + recText.Right, this.intGap) : new Point(2 * this.intGap, this.intGap);
            // Four quarter turns. For each corner, a line runs from p to the arc's start, a 90°
            // arc is drawn, and p moves to the arc's end for the next side. The arc's start angle
            // is a − π/2 in degrees, so the first corner starts at −90°; with intGap 4 and Width
            // 100 its arc box is (88,4,8,8).
            for (double a = 0; a < 2*Math.PI; a += Math.PI / 2)
            {
                Point pCenter = lstPoint[0];
                lstPoint.RemoveAt(0);

                point = classSPMath.AddTwoPoints(pCenter, new classRadialCoordinate(a - Math.PI / 2, this.intGap).toPoint());
                g.DrawLine(pen, p.X, p.Y, point.X, point.Y);
                g.DrawArc(pen, new RectangleF(pCenter.X - this.intGap, pCenter.Y - this.intGap, 2 * this.intGap, 2 * this.intGap), (float)((a - Math.PI / 2) * 360 / (2 * Math.PI)), 90f);

                p = classSPMath.AddTwoPoints(pCenter, new classRadialCoordinate(a, this.intGap).toPoint());
            }
            #endregion

        }
        public void DrawText(ref Graphics g)
        {
            Size szeText = TextRenderer.MeasureText(this.Text, this.Font);
            Rectangle recText = new Rectangle(new Point(2 * this.intGap, 0), szeText);

            g.DrawString(this.Text, this.Font, new SolidBrush(ForeColor_Dull), recText.Location);
        }

        public override void Draw()
        {
            // Drawing is skipped when nothing needs redrawing or while a build is open.
            if (!this.cEle.NeedsToBeRedrawn || this.SPContainer.BuildingInProgress)
                return;

            Bitmap bmp = new Bitmap(this.recSP.Width, this.recSP.Height);
            Graphics g = Graphics.FromImage(bmp);
            if (this.BackgroundImage != null)
                g.DrawImage(this.BackgroundImage, new Point(0, 0));
            else
                g.FillRectangle(sbrBackColor, new RectangleF(0, 0, bmp.Width, bmp.Height));

            Size szeText = TextRenderer.MeasureText(this.Text, this.Font);
            Rectangle recText = new Rectangle(new Point(2 * this.intGap, 0), szeText);

            if (this.TextIsDrawn)
                this.DrawText(ref g);
            if (this.FrameIsDrawn)
                this.DrawFrame(ref g);

            // Each child image is drawn at the child's rec and that child's redraw flag is
            // cleared; a child with no image yet keeps its flag.
            for (int i = 0; i < this.cEle.lstEle.Count; i++)
            {
                classSweepAndPrune_Element sp = this.cEle.lstEle.lst[i];
                Bitmap bmpObj = sp.MyImage;
                if (bmpObj != null)
                {
                    g.DrawImage(bmpObj, sp.rec);
                    sp.NeedsToBeRedrawn = false;
                }
            }
            g.Dispose();

            // When BackTransSPContainer is set, the back colour becomes transparent in the final
            // image.
            if (this.BackTransSPContainer)
                bmp.MakeTransparent(this.BackColor);
            MyImage = bmp;
        }
    }
}
